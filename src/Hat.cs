using System;
using UnityEngine;

/// <summary>
/// One hat the character can wear: its type, its picture and the localisation key of its name.
/// </summary>
[Serializable]
public class Hat
{
    public enum eHatType
    {
        INVALID = -1,
        TOP_HAT,
        CROWN,
        PARTY_HAT,
        COWBOY_HAT,
        PIRATE_HAT,
        CHEF_HAT,
        WIZARD_HAT,
        BEANIE,
    }

    [SerializeField] private eHatType _hatType = eHatType.INVALID;
    [SerializeField] private string _nameNode;
    [SerializeField] private Sprite _sprite;

    public eHatType _pHatType { get { return _hatType; } }
    public string _pNameNode { get { return _nameNode; } }
    public Sprite _pSprite { get { return _sprite; } }
}

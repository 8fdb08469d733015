using System;
using UnityEngine;

/// <summary>
/// The gem packs that can be bought inside the game (GameData._gemShop, filled from Data/GemShop.json).
/// </summary>
[Serializable]
public class GemShop
{
    public enum eGemBundleType
    {
        SMALL,
        MEDIUM,
        LARGE,
        GIANT,
        SUPER,
        MEGA,
    }

    [SerializeField] private GemShopItem[] _gemShopItemsInGame;

    public GemShopItem[] _pGemShopItemsInGame { get { return _gemShopItemsInGame; } }

    #region Public_Methods

    /// <summary>
    /// The pack sold under productId, or null when no pack has that id.
    /// </summary>
    public GemShopItem FindItem(string productId)
    {
        if (_gemShopItemsInGame == null || string.IsNullOrEmpty(productId))
        {
            return null;
        }

        for (int i = 0; i < _gemShopItemsInGame.Length; i++)
        {
            if (_gemShopItemsInGame[i] != null && _gemShopItemsInGame[i]._pProductId == productId)
            {
                return _gemShopItemsInGame[i];
            }
        }

        return null;
    }

    #endregion
}

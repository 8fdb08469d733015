using System;
using UnityEngine;

/// <summary>
/// One move an enemy's movement system can play: a straight move by _offset over _duration
/// seconds, known by the hash of its name.
/// </summary>
[Serializable]
public class EnemyMove
{
    [SerializeField] private string _name;
    [SerializeField] private long _nameHash;
    [SerializeField] private Vector3 _offset;
    [SerializeField] private float _duration;

    public string _pName { get { return _name; } }
    public uint _pNameHash { get { return (uint)_nameHash; } }
    public Vector3 _pOffset { get { return _offset; } }
    public float _pDuration { get { return _duration; } }
}

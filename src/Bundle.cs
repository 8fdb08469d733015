using System;
using UnityEngine;

/// <summary>
/// A paid offer: the store product, the items it holds, how many times its price it is worth, and
/// for level bundles the forest level from which it is offered.
/// </summary>
[Serializable]
public class Bundle
{
    [SerializeField] private int _forestLevel;
    [SerializeField] private string _productId;
    [SerializeField] private BundleReward[] _rewards;
    [SerializeField] private float _timesValue;

    public int _pForestLevel { get { return _forestLevel; } }
    public string _pProductId { get { return _productId; } }
    public BundleReward[] _pRewards { get { return _rewards; } }
    /// <summary>
    /// How many times the price the contents are worth: 3 shows "3x" and a "was" price of four times
    /// the price.
    /// </summary>
    public float _pTimesValue { get { return _timesValue; } }
}

using System;
using UnityEngine;

/// <summary>
/// One gem pack of the store: how many gems it grants (already rounded for display), its store
/// product id, the bonus percentage it shows and its size class.
/// </summary>
[Serializable]
public class GemShopItem
{
    [SerializeField] private int _roundedGems;
    [SerializeField] private string _productId;
    [SerializeField] private float _bonus;
    [SerializeField] private GemShop.eGemBundleType _bundleType;

    public int _pRoundedGems { get { return _roundedGems; } }
    public string _pProductId { get { return _productId; } }
    /// <summary>
    /// Extra gems over the base pack as a percentage (e.g. 20 means "+20%"); 0 means no bonus label.
    /// </summary>
    public float _pBonus { get { return _bonus; } }
    public GemShop.eGemBundleType _pBundleType { get { return _bundleType; } }
}

using System;
using UnityEngine;

/// <summary>
/// One item of a bundle: what it is and how much of it (gems, gifts, hours of earnings; 1 for no-ads).
/// </summary>
[Serializable]
public class BundleReward
{
    [SerializeField] private ControllerBundles.eBundleItem _bundleItem;
    [SerializeField] private int _value;

    public ControllerBundles.eBundleItem _pBundleItem { get { return _bundleItem; } }
    public int _pValue { get { return _value; } }
}

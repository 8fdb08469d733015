using System;
using TMPro;
using UnityEngine;

/// <summary>
/// One reward slot of a bundle offer's layout: which bundle item it shows, its object (with the
/// Animation that makes it bounce) and the text that shows the item's amount.
/// </summary>
[Serializable]
public class LevelBundleUIElement
{
    [SerializeField] private ControllerBundles.eBundleItem _bundleItem;
    [SerializeField] private GameObject _elementObj;
    [SerializeField] private TMP_Text _elementText;

    public ControllerBundles.eBundleItem _pBundleItem { get { return _bundleItem; } }
    public GameObject _pElementObj { get { return _elementObj; } }
    public TMP_Text _pElementText { get { return _elementText; } }

    public LevelBundleUIElement()
    {
    }

    public LevelBundleUIElement(ControllerBundles.eBundleItem bundleItem, GameObject elementObj, TMP_Text elementText)
    {
        _bundleItem = bundleItem;
        _elementObj = elementObj;
        _elementText = elementText;
    }
}

using System;
using UnityEngine;

/// <summary>
/// The bundle offers of the game (GameData._bundles, filled from Data/Bundles.json): the level
/// bundles, the two welcome bundles, the super bundle, the golden statue products and how long the
/// timed offers last.
/// </summary>
[Serializable]
public class BundleData
{
    [SerializeField] private Bundle[] _levelBundlesInGame;
    [SerializeField] private float _levelBundleDurationHours;

    [SerializeField] private Bundle _welcomeBundle1InGame;
    [SerializeField] private Bundle _welcomeBundle2InGame;
    [SerializeField] private float _welcomeBundleDurationHours;

    [SerializeField] private Bundle _superBundleInGame;

    [SerializeField] private string _goldStatueBundleProductId;
    [SerializeField] private string _goldStatueBundle1ProductId;
    [SerializeField] private string _goldStatueBundle2ProductId;
    [SerializeField] private string _goldStatueBundle3ProductId;

    public Bundle[] _pLevelBundlesInGame { get { return _levelBundlesInGame; } }
    public float _pLevelBundleDurationHours { get { return _levelBundleDurationHours; } }

    public Bundle _pWelcomeBundle1InGame { get { return _welcomeBundle1InGame; } }
    /// <summary>
    /// The "even better" welcome offer that follows when the first one runs out unbought.
    /// </summary>
    public Bundle _pWelcomeBundle2InGame { get { return _welcomeBundle2InGame; } }
    public float _pWelcomeBundleDurationHours { get { return _welcomeBundleDurationHours; } }

    public Bundle _pSuperBundleInGame { get { return _superBundleInGame; } }

    /// <summary>
    /// The golden statue offer as a whole (for analytics); the three below are the products sold.
    /// </summary>
    public string _pGoldStatueBundleProductId { get { return _goldStatueBundleProductId; } }
    public string _pGoldStatueBundle1ProductId { get { return _goldStatueBundle1ProductId; } }
    public string _pGoldStatueBundle2ProductId { get { return _goldStatueBundle2ProductId; } }
    public string _pGoldStatueBundle3ProductId { get { return _goldStatueBundle3ProductId; } }

    #region Public_Methods

    /// <summary>
    /// The level, welcome or super bundle sold under productId, or null.
    /// </summary>
    public Bundle FindBundle(string productId)
    {
        if (string.IsNullOrEmpty(productId))
        {
            return null;
        }

        if (_levelBundlesInGame != null)
        {
            for (int i = 0; i < _levelBundlesInGame.Length; i++)
            {
                if (_levelBundlesInGame[i] != null && _levelBundlesInGame[i]._pProductId == productId)
                {
                    return _levelBundlesInGame[i];
                }
            }
        }

        if (_welcomeBundle1InGame != null && _welcomeBundle1InGame._pProductId == productId)
        {
            return _welcomeBundle1InGame;
        }

        if (_welcomeBundle2InGame != null && _welcomeBundle2InGame._pProductId == productId)
        {
            return _welcomeBundle2InGame;
        }

        if (_superBundleInGame != null && _superBundleInGame._pProductId == productId)
        {
            return _superBundleInGame;
        }

        return null;
    }

    /// <summary>
    /// True for the three golden statue products.
    /// </summary>
    public bool IsGoldStatueProduct(string productId)
    {
        if (string.IsNullOrEmpty(productId))
        {
            return false;
        }

        return productId == _goldStatueBundle1ProductId || productId == _goldStatueBundle2ProductId || productId == _goldStatueBundle3ProductId;
    }

    #endregion
}

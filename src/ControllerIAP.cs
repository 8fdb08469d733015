using System;
using MirevexEngine.Purchasing;
using UnityEngine;

/// <summary>
/// The game's side of in-app purchases: checks that the store can be reached, hands a purchase on
/// to the store (PurchaseFacade) and, only when the store reports it paid, grants what the product
/// holds: a gem pack's gems, or a bundle's items (gems, gift nommies on the merge board, hours of
/// earnings in coins, no ads).
/// </summary>
public class ControllerIAP : MonoBehaviour
{
    #region Constants

    private const string DEBUG_LOG_PREFIX = "[ControllerIAP] ";

    private const float SECONDS_PER_HOUR = 3600f;

    #endregion

    #region Fields

    private static ControllerIAP _instance;

    private bool _purchaseInProgress;

    #endregion

    #region Properties

    public static ControllerIAP _pInstance { get { return _instance; } }

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _instance = this;
        _purchaseInProgress = false;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    #endregion

    #region Public_Methods

    /// <summary>
    /// True when a purchase can be made now: the store is there, the network is verified and no
    /// other purchase is waiting for the store. Otherwise the reason is reported and false returned.
    /// </summary>
    public bool CheckCanMakePurchasesAndShowPopUp()
    {
        if (PurchaseFacade._pInstance == null)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "Purchases unavailable: no store");
            return false;
        }

        if (InternetReachabilityVerifier.Instance == null || InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "Purchases unavailable: no internet connection");
            return false;
        }

        if (_purchaseInProgress)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "Purchases unavailable: a purchase is already in progress");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Asks the store for productId. When the store answers paid, the product's contents are granted
    /// before onDone(true); when it answers unpaid nothing is granted and onDone(false) is called.
    /// </summary>
    public void MakePurchase(string productId, Action<bool> onDone)
    {
        if (string.IsNullOrEmpty(productId) || PurchaseFacade._pInstance == null)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "Purchase refused: " + (string.IsNullOrEmpty(productId) ? "no product id" : "no store"));
            if (onDone != null)
            {
                onDone(false);
            }
            return;
        }

        Debug.Log(DEBUG_LOG_PREFIX + "Purchasing " + productId);
        _purchaseInProgress = true;

        PurchaseFacade._pInstance.Purchase(productId, (bool paid) =>
        {
            _purchaseInProgress = false;

            if (paid)
            {
                Debug.Log(DEBUG_LOG_PREFIX + "Paid: " + productId);
                GrantProduct(productId);
            }
            else
            {
                Debug.Log(DEBUG_LOG_PREFIX + "Not paid, nothing granted: " + productId);
            }

            if (onDone != null)
            {
                onDone(paid);
            }
        });
    }

    #endregion

    #region Private_Methods

    /// <summary>
    /// Runs only from the store's paid answer.
    /// </summary>
    private void GrantProduct(string productId)
    {
        GameData gameData = GameData._pInstance;
        if (gameData == null)
        {
            Debug.LogError(DEBUG_LOG_PREFIX + "No game data to grant " + productId);
            return;
        }

        GemShopItem gemPack = gameData._gemShop != null ? gameData._gemShop.FindItem(productId) : null;
        if (gemPack != null)
        {
            GrantGems(gemPack._pRoundedGems);
            return;
        }

        Bundle bundle = gameData._bundles != null ? gameData._bundles.FindBundle(productId) : null;
        if (bundle != null)
        {
            GrantBundle(bundle);
            return;
        }

        if (gameData._bundles != null && gameData._bundles.IsGoldStatueProduct(productId))
        {
            // the golden statue is the purchase itself
            Debug.Log(DEBUG_LOG_PREFIX + "Golden statue bought: " + productId);
            return;
        }

        Debug.LogError(DEBUG_LOG_PREFIX + "Paid product is unknown to the game: " + productId);
    }

    private void GrantBundle(Bundle bundle)
    {
        if (bundle._pRewards == null)
        {
            return;
        }

        // earnings are what the board made before the bundle's gift nommies join it
        for (int i = 0; i < bundle._pRewards.Length; i++)
        {
            if (bundle._pRewards[i] != null && bundle._pRewards[i]._pBundleItem == ControllerBundles.eBundleItem.EARNINGS)
            {
                GrantEarnings(bundle._pRewards[i]._pValue);
            }
        }

        for (int i = 0; i < bundle._pRewards.Length; i++)
        {
            BundleReward reward = bundle._pRewards[i];
            if (reward == null)
            {
                continue;
            }

            switch (reward._pBundleItem)
            {
                case ControllerBundles.eBundleItem.GEMS:
                    GrantGems(reward._pValue);
                    break;

                case ControllerBundles.eBundleItem.REGULAR_GIFT:
                    GrantGiftNommies(reward._pValue, GameData._pInstance._storeLevelFromHighestDiscoveredForGold);
                    break;

                case ControllerBundles.eBundleItem.PREMIUM_GIFT:
                    GrantGiftNommies(reward._pValue, GameData._pInstance._storeLevelFromHighestDiscoveredForGems);
                    break;

                case ControllerBundles.eBundleItem.DAILY_GIFT:
                    GrantGiftNommies(reward._pValue, GameData._pInstance._storeLevelFromHighestDiscoveredForAds);
                    break;

                case ControllerBundles.eBundleItem.NO_ADS:
                    if (ProjectAdFacade._pInstance != null)
                    {
                        ProjectAdFacade._pInstance.RemoveAds();
                    }
                    break;
            }
        }
    }

    private void GrantGems(int gems)
    {
        if (gems <= 0)
        {
            return;
        }

        Debug.Log(DEBUG_LOG_PREFIX + "Granting " + gems + " gems");
        ControllerCurrency.GemsAdd((ulong)gems, eEventCurrencyType.PAID);
    }

    /// <summary>
    /// Gifts are nommies placed on the merge board, of the level the shop sells at the given offset
    /// from the highest level seen; gifts that find no free slot are reported.
    /// </summary>
    private void GrantGiftNommies(int count, int levelOffsetFromHighestSeen)
    {
        if (MergeManager._pInstance == null)
        {
            Debug.LogError(DEBUG_LOG_PREFIX + "No merge board for " + count + " gifts");
            return;
        }

        int level = Mathf.Max(0, ControllerLevel._pHighestMonsterIndexSeen + levelOffsetFromHighestSeen);
        int placed = MergeManager._pInstance.RewardNoms(level, count);

        Debug.Log(DEBUG_LOG_PREFIX + "Gift nommies of level " + level + " placed: " + placed + "/" + count);
        if (placed < count)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + (count - placed) + " gifts found no free slot");
        }
    }

    /// <summary>
    /// Hours of earnings: what the nommies on the board make per second, for that many hours.
    /// </summary>
    private void GrantEarnings(int hours)
    {
        double goldPerSecond = 0.0;
        MergeSlot[] slots = FindObjectsOfType<MergeSlot>();
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i]._state == MergeSlot.eMergeSlotState.OCCUPIED)
            {
                goldPerSecond += GameData._pInstance.GetMonsterGoldPerSecond(slots[i]._pLevel);
            }
        }

        double coins = goldPerSecond * SECONDS_PER_HOUR * hours;
        Debug.Log(DEBUG_LOG_PREFIX + "Granting " + hours + " hours of earnings: " + coins + " coins");

        if (coins > 0.0)
        {
            ControllerCurrency.CoinsAdd(coins, eEventReasonCurrencySoftGain.PURCHASE, eEventCurrencyType.PAID);
        }
    }

    #endregion
}

using System.Collections.Generic;
using MirevexAnalytics;

/// <summary>
/// The game's analytics events. Each method names its event and parameters and sends them to the
/// analytics service (MirevexAnalyticsService.LogEvent).
/// </summary>
public static class AnalyticsManager
{
	private const string DEBUG_LOG_PREFIX = "[AnalyticsManager] ";

	#region Event_Names
	private const string EVENT_AD_POPUP_SHOWN = "ad_popup_shown";
	private const string EVENT_AD_POPUP_CLICKED = "ad_popup_clicked";
	private const string EVENT_INTERSTITIAL_WATCHED = "interstitial_watched";
	private const string EVENT_BUNDLE_OFFER_SHOWN = "bundle_offer_shown";
	private const string EVENT_OFFER_SHOWN = "offer_shown";
	private const string EVENT_PREMIUM_SHOP_PURCHASE_ADDED = "premium_shop_purchase_added";
	private const string EVENT_COINS_LACKING = "currency_lacking_soft";
	private const string EVENT_GEMS_LACKING = "currency_lacking_hard";
	#endregion

	#region Public_Methods
	/// <param name="placement">where the popup is, e.g. "chest_bonus"</param>
	/// <param name="reward">what it offers, e.g. a chest reward type</param>
	public static void OnAdPopupShown(string placement, string reward)
	{
		Send(EVENT_AD_POPUP_SHOWN, new Dictionary<string, object>
		{
			{ "placement", placement },
			{ "reward", reward }
		});
	}

	/// <param name="action">the button, e.g. "watch_ad", "hard_currency", "close"</param>
	public static void OnAdPopupClicked(string placement, string action, string reward)
	{
		Send(EVENT_AD_POPUP_CLICKED, new Dictionary<string, object>
		{
			{ "placement", placement },
			{ "action", action },
			{ "reward", reward }
		});
	}

	/// <param name="trigger">what led to the advert, e.g. "stage_complete", "popup_closed"</param>
	/// <param name="location">where, e.g. "ingame", "monster_unlock"</param>
	public static void OnInterstitialWatched(string trigger, string location)
	{
		Send(EVENT_INTERSTITIAL_WATCHED, new Dictionary<string, object>
		{
			{ "trigger", trigger },
			{ "location", location }
		});
	}

	public static void OnBundleOfferShown(Bundle bundle)
	{
		if (bundle == null)
		{
			UnityEngine.Debug.LogWarning(DEBUG_LOG_PREFIX + "OnBundleOfferShown without a bundle");
			return;
		}

		Send(EVENT_BUNDLE_OFFER_SHOWN, new Dictionary<string, object>
		{
			{ "product_id", bundle._pProductId },
			{ "forest_level", bundle._pForestLevel }
		});
	}

	public static void OnOfferShown(string productId)
	{
		Send(EVENT_OFFER_SHOWN, new Dictionary<string, object>
		{
			{ "product_id", productId }
		});
	}

	/// <summary>
	/// A premium-shop product was put to the purchase (the store flow starts).
	/// </summary>
	public static void OnPremiumShopPurchaseAdded(string productId)
	{
		Send(EVENT_PREMIUM_SHOP_PURCHASE_ADDED, new Dictionary<string, object>
		{
			{ "product_id", productId }
		});
	}

	/// <summary>
	/// The player tried to spend more coins than they have.
	/// </summary>
	public static void OnCoinsLacking(double cost, eEventReasonCurrencySoftSpend reason)
	{
		Send(EVENT_COINS_LACKING, new Dictionary<string, object>
		{
			{ "currency", "coins" },
			{ "cost", cost },
			{ "balance", ControllerCurrency._pCoins },
			{ "reason", reason.ToString() }
		});
	}

	/// <summary>
	/// The player tried to spend more gems than they have.
	/// </summary>
	public static void OnGemsLacking(int cost, eEventReasonCurrencyHardSpend reason)
	{
		Send(EVENT_GEMS_LACKING, new Dictionary<string, object>
		{
			{ "currency", "gems" },
			{ "cost", cost },
			{ "balance", ControllerCurrency._pGems },
			{ "reason", reason.ToString() }
		});
	}
	#endregion

	#region Private_Methods
	private static void Send(string eventName, IDictionary<string, object> parameters)
	{
		MirevexAnalyticsService.LogEvent(eventName, parameters);
	}
	#endregion
}

using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's coins, gems and dust. The amounts are static (read anywhere through _pCoins, _pGems,
/// _pDusts), kept in PlayerPrefs, and loaded when the scene's ControllerCurrency wakes; a first run
/// starts with the starting amounts of its data. Gems are held as two balances, free and bought
/// (PAID), so that a spend can report how it was paid for.
/// </summary>
public class ControllerCurrency : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[ControllerCurrency] ";

	private const string PREFS_PREFIX = "ControllerCurrency_";
	private const string PREFS_KEY_COINS = PREFS_PREFIX + "Coins";
	private const string PREFS_KEY_GEMS_FREE = PREFS_PREFIX + "GemsFree";
	private const string PREFS_KEY_GEMS_PAID = PREFS_PREFIX + "GemsPaid";
	private const string PREFS_KEY_DUSTS = PREFS_PREFIX + "Dusts";

	#region Inspector
	[SerializeField] private double _startingCoins;
	[SerializeField] private int _startingGems;
	[SerializeField] private int _startingDusts;
	#endregion

	#region Private_Variables
	private static double _coins;
	private static ulong _gemsFree;
	private static ulong _gemsPaid;
	private static ulong _dusts;
	#endregion

	#region Accessors
	public static double _pCoins { get { return _coins; } }
	public static ulong _pGems { get { return _gemsFree + _gemsPaid; } }
	public static ulong _pDusts { get { return _dusts; } }
	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		Load();
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			PlayerPrefs.Save();
		}
	}
	#endregion

	#region Public_Methods
	public static void CoinsAdd(double amount, eEventReasonCurrencySoftGain reason, eEventCurrencyType currencyType)
	{
		if (!IsValidAmount(amount))
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX + "CoinsAdd ignored an invalid amount: " + amount);
			return;
		}

		_coins += amount;
		StoreCoins();
		Debug.Log(DEBUG_LOG_PREFIX + "coins +" + amount.ToString(CultureInfo.InvariantCulture) + " (" + reason + ", " + currencyType + ") = " + _coins.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Takes coins if there are enough; returns false and takes nothing otherwise.
	/// </summary>
	public static bool CoinsRemove(double amount, eEventReasonCurrencySoftSpend reason)
	{
		if (!IsValidAmount(amount))
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX + "CoinsRemove ignored an invalid amount: " + amount);
			return false;
		}

		if (amount > _coins)
		{
			Debug.Log(DEBUG_LOG_PREFIX + "coins -" + amount.ToString(CultureInfo.InvariantCulture) + " (" + reason + ") refused: only " + _coins.ToString(CultureInfo.InvariantCulture));
			return false;
		}

		_coins -= amount;
		StoreCoins();
		Debug.Log(DEBUG_LOG_PREFIX + "coins -" + amount.ToString(CultureInfo.InvariantCulture) + " (" + reason + ") = " + _coins.ToString(CultureInfo.InvariantCulture));
		return true;
	}

	public static void DustsAdd(ulong amount, eEventReasonCurrencySoftGain reason, eEventCurrencyType currencyType)
	{
		_dusts += amount;
		StoreUlong(PREFS_KEY_DUSTS, _dusts);
		Debug.Log(DEBUG_LOG_PREFIX + "dust +" + amount + " (" + reason + ", " + currencyType + ") = " + _dusts);
	}

	/// <summary>
	/// Takes dust if there is enough; returns false and takes nothing otherwise.
	/// </summary>
	public static bool DustsRemove(ulong amount, eEventReasonCurrencySoftSpend reason)
	{
		if (amount > _dusts)
		{
			Debug.Log(DEBUG_LOG_PREFIX + "dust -" + amount + " (" + reason + ") refused: only " + _dusts);
			return false;
		}

		_dusts -= amount;
		StoreUlong(PREFS_KEY_DUSTS, _dusts);
		Debug.Log(DEBUG_LOG_PREFIX + "dust -" + amount + " (" + reason + ") = " + _dusts);
		return true;
	}

	/// <summary>
	/// Adds gems; PAID gems (bought with money) go to the bought balance, any other kind to the free one.
	/// </summary>
	public static void GemsAdd(ulong amount, eEventCurrencyType currencyType)
	{
		if (currencyType == eEventCurrencyType.PAID)
		{
			_gemsPaid += amount;
			StoreUlong(PREFS_KEY_GEMS_PAID, _gemsPaid);
		}
		else
		{
			_gemsFree += amount;
			StoreUlong(PREFS_KEY_GEMS_FREE, _gemsFree);
		}
		Debug.Log(DEBUG_LOG_PREFIX + "gems +" + amount + " (" + currencyType + ") = " + _pGems + " (free " + _gemsFree + ", paid " + _gemsPaid + ")");
	}

	/// <summary>
	/// Takes gems if there are enough, free gems first, then bought ones; paidWith reports FREE, PAID or
	/// MIXED. Returns false and takes nothing when there are too few (paidWith is then FREE).
	/// </summary>
	public static bool GemsRemove(ulong amount, eEventReasonCurrencyHardSpend reason, out eEventCurrencyType paidWith)
	{
		paidWith = eEventCurrencyType.FREE;

		if (amount > _pGems)
		{
			Debug.Log(DEBUG_LOG_PREFIX + "gems -" + amount + " (" + reason + ") refused: only " + _pGems);
			return false;
		}

		ulong fromFree = Math.Min(amount, _gemsFree);
		ulong fromPaid = amount - fromFree;

		if (fromPaid == 0)
		{
			paidWith = eEventCurrencyType.FREE;
		}
		else if (fromFree == 0)
		{
			paidWith = eEventCurrencyType.PAID;
		}
		else
		{
			paidWith = eEventCurrencyType.MIXED;
		}

		_gemsFree -= fromFree;
		_gemsPaid -= fromPaid;
		StoreUlong(PREFS_KEY_GEMS_FREE, _gemsFree);
		StoreUlong(PREFS_KEY_GEMS_PAID, _gemsPaid);
		Debug.Log(DEBUG_LOG_PREFIX + "gems -" + amount + " (" + reason + ", " + paidWith + ") = " + _pGems + " (free " + _gemsFree + ", paid " + _gemsPaid + ")");
		return true;
	}
	#endregion

	#region Private_Methods
	private void Load()
	{
		if (PlayerPrefs.HasKey(PREFS_KEY_COINS))
		{
			_coins = ReadDouble(PREFS_KEY_COINS);
			_gemsFree = ReadUlong(PREFS_KEY_GEMS_FREE);
			_gemsPaid = ReadUlong(PREFS_KEY_GEMS_PAID);
			_dusts = ReadUlong(PREFS_KEY_DUSTS);
			Debug.Log(DEBUG_LOG_PREFIX + "loaded: coins " + _coins.ToString(CultureInfo.InvariantCulture) + ", gems " + _pGems + " (free " + _gemsFree + ", paid " + _gemsPaid + "), dust " + _dusts);
		}
		else
		{
			_coins = Math.Max(0.0, _startingCoins);
			_gemsFree = (ulong)Math.Max(0, _startingGems);
			_gemsPaid = 0;
			_dusts = (ulong)Math.Max(0, _startingDusts);
			StoreCoins();
			StoreUlong(PREFS_KEY_GEMS_FREE, _gemsFree);
			StoreUlong(PREFS_KEY_GEMS_PAID, _gemsPaid);
			StoreUlong(PREFS_KEY_DUSTS, _dusts);
			Debug.Log(DEBUG_LOG_PREFIX + "first run, starting amounts: coins " + _coins.ToString(CultureInfo.InvariantCulture) + ", gems " + _pGems + ", dust " + _dusts);
		}
	}

	private static bool IsValidAmount(double amount)
	{
		return amount >= 0.0 && !double.IsNaN(amount) && !double.IsInfinity(amount);
	}

	private static void StoreCoins()
	{
		PlayerPrefs.SetString(PREFS_KEY_COINS, _coins.ToString("R", CultureInfo.InvariantCulture));
	}

	private static void StoreUlong(string key, ulong value)
	{
		PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
	}

	private static double ReadDouble(string key)
	{
		double value;
		if (double.TryParse(PlayerPrefs.GetString(key, "0"), NumberStyles.Float, CultureInfo.InvariantCulture, out value) && IsValidAmount(value))
		{
			return value;
		}
		Debug.LogWarning(DEBUG_LOG_PREFIX + "unreadable saved value for " + key + ", using 0");
		return 0.0;
	}

	private static ulong ReadUlong(string key)
	{
		ulong value;
		if (ulong.TryParse(PlayerPrefs.GetString(key, "0"), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
		{
			return value;
		}
		Debug.LogWarning(DEBUG_LOG_PREFIX + "unreadable saved value for " + key + ", using 0");
		return 0;
	}
	#endregion
}

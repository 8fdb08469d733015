using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The merge board: its slots, what they hold, and the shop's way onto it. A nommie bought in the
/// shop (coins, dust or gems) or rewarded is placed in the first empty slot; every level placed
/// counts as seen. The board and the number of coin purchases of each level are saved, and each
/// coin purchase of a level raises that level's price by the monster's multiplier. Two nommies of a
/// level merge into one of the next level. It owns the merge reminder and updates it every frame.
/// </summary>
public class MergeManager : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[MergeManager] ";

	private const string PREFS_KEY_SLOT = "MergeManager_Slot_";
	private const string PREFS_KEY_PURCHASES = "MergeManager_Purchases_";

	#region Singleton

	private static MergeManager _instance;
	public static MergeManager _pInstance
	{
		get { return _instance; }
	}

	#endregion

	[SerializeField] private MergeSlot[] _mergeSlots = null;

	/// <summary>
	/// True while the double-reward-with-ads offer runs; the tutorial modules wait while it holds.
	/// </summary>
	public bool _rewardDoubleAds = false;

	private ControllerMergeReminder _mergeReminder;

	/// <summary>
	/// The actor in the play area of each slot's nommie, by slot index.
	/// </summary>
	private MirevexActor.ActorLogicBase[] _slotActors;

	/// <summary>
	/// Slot counts per level, reused by FindHighestIndexSlotsToMerge every frame.
	/// </summary>
	private readonly Dictionary<int, int> _levelCounts = new Dictionary<int, int>();

	#region MonoBehaviour

	private void Awake()
	{
		_instance = this;

		if (_mergeSlots == null || _mergeSlots.Length == 0)
		{
			_mergeSlots = GetComponentsInChildren<MergeSlot>(true);
		}

		_slotActors = new MirevexActor.ActorLogicBase[_mergeSlots.Length];
		_mergeReminder = new ControllerMergeReminder(this);
	}

	private void Start()
	{
		LoadBoard();
	}

	private void Update()
	{
		_mergeReminder.Update();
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

	public bool IsThereFreeMergeSlot()
	{
		return FindFreeMergeSlot() != null;
	}

	/// <summary>
	/// The coin price of a level: the monster's base cost times its multiplier once for every coin
	/// purchase of that level so far, in whole coins. For example base 100, multiplier 1.2 and two
	/// purchases cost 144. A level with no monster data cannot be bought.
	/// </summary>
	public double GetPurchaseCost(int level)
	{
		Monster monster = GetMonster(level);
		if (monster == null)
		{
			return double.MaxValue;
		}

		double multiplier = Math.Max(1.0, monster._pCurrencyMultiplier);
		return Math.Floor(monster._pBaseCost * Math.Pow(multiplier, GetPurchaseCount(level)));
	}

	public void ShopPurchaseWithCoins(int level)
	{
		if (!CheckCanPlace(level))
		{
			return;
		}

		double cost = GetPurchaseCost(level);
		if (!ControllerCurrency.CoinsRemove(cost, eEventReasonCurrencySoftSpend.NOMMIES))
		{
			Debug.Log(DEBUG_LOG_PREFIX + "Not enough coins for level " + level + " (cost " + cost + ")");
			return;
		}

		PlayerPrefs.SetInt(PREFS_KEY_PURCHASES + level, GetPurchaseCount(level) + 1);
		Debug.Log(DEBUG_LOG_PREFIX + "Bought level " + level + " for " + cost + " coins");
		PlaceNommie(level);
	}

	public void ShopPurchaseWithDust(int level)
	{
		if (!CheckCanPlace(level))
		{
			return;
		}

		long cost = GameData._pInstance.GetMonsterDustCost(level);
		if (!ControllerCurrency.DustsRemove((ulong)cost, eEventReasonCurrencySoftSpend.NOMMIES))
		{
			Debug.Log(DEBUG_LOG_PREFIX + "Not enough dust for level " + level + " (cost " + cost + ")");
			return;
		}

		Debug.Log(DEBUG_LOG_PREFIX + "Bought level " + level + " for " + cost + " dust");
		PlaceNommie(level);
	}

	public void ShopPurchaseWithGems(int level)
	{
		if (!CheckCanPlace(level))
		{
			return;
		}

		long cost = GameData._pInstance.GetMonsterGemCost(level);
		eEventCurrencyType paidWith;
		if (!ControllerCurrency.GemsRemove((ulong)cost, eEventReasonCurrencyHardSpend.NOMMIES, out paidWith))
		{
			Debug.Log(DEBUG_LOG_PREFIX + "Not enough gems for level " + level + " (cost " + cost + ")");
			return;
		}

		Debug.Log(DEBUG_LOG_PREFIX + "Bought level " + level + " for " + cost + " gems");
		PlaceNommie(level);
	}

	/// <summary>
	/// A nommie given for free (a watched video, a gift).
	/// </summary>
	public void ShopRewardNom(int level)
	{
		if (!CheckCanPlace(level))
		{
			return;
		}

		Debug.Log(DEBUG_LOG_PREFIX + "Rewarded level " + level);
		PlaceNommie(level);
	}

	/// <summary>
	/// Up to count free nommies of level (gifts, crates), while free slots last; returns how many
	/// were placed.
	/// </summary>
	public int RewardNoms(int level, int count)
	{
		int placed = 0;
		while (placed < count && IsThereFreeMergeSlot())
		{
			ShopRewardNom(level);
			placed++;
		}
		return placed;
	}

	/// <summary>
	/// Drops the nommie of slot from onto slot to: two different slots holding the same level below the
	/// top level merge into one nommie of the next level in slot to, and slot from empties; their two
	/// actors give way to one of the new level. A level never seen before opens the discovery screen.
	/// Anything else is refused and changes nothing.
	/// </summary>
	public void MergeNommies(int from, int to)
	{
		MergeSlot source = _mergeSlots[from];
		MergeSlot target = _mergeSlots[to];
		if (from == to || source._state != MergeSlot.eMergeSlotState.OCCUPIED || target._state != MergeSlot.eMergeSlotState.OCCUPIED
			|| source._pLevel != target._pLevel || source._pLevel >= MaxMonsterLevel())
		{
			Debug.Log(DEBUG_LOG_PREFIX + "Slots " + from + " and " + to + " cannot merge");
			return;
		}

		int level = source._pLevel + 1;
		bool isNewLevel = level > ControllerLevel._pHighestMonsterIndexSeen;
		source.Clear();
		target.SetNommie(level);
		_slotActors[from].ReturnActor();
		_slotActors[to].ReturnActor();
		ControllerLevel.SetHighestMonsterIndexSeen(level);
		_slotActors[to] = CreateMonsterActor(level);
		SaveBoard();
		Debug.Log(DEBUG_LOG_PREFIX + "Merged slots " + from + " and " + to + " into level " + level);

		if (isNewLevel)
		{
			ScreenNommieDiscovered._pInstance._pLevel = level;
			Facades<ScreenFacade>.Instance.ShowPopupOverlay(ScreenNommieDiscovered._pInstance);
		}
	}

	/// <summary>
	/// Fills the list with the slots holding the highest level that two or more slots hold, and
	/// returns that level; with no such pair the list is empty and the result is -1.
	/// </summary>
	public int FindHighestIndexSlotsToMerge(ref List<MergeSlot> slots)
	{
		if (slots == null)
		{
			slots = new List<MergeSlot>();
		}
		slots.Clear();

		if (_mergeSlots == null)
		{
			return -1;
		}

		_levelCounts.Clear();
		int highestPairLevel = -1;
		for (int i = 0; i < _mergeSlots.Length; i++)
		{
			MergeSlot slot = _mergeSlots[i];
			if (slot == null || slot._state != MergeSlot.eMergeSlotState.OCCUPIED)
			{
				continue;
			}

			int count;
			_levelCounts.TryGetValue(slot._pLevel, out count);
			count++;
			_levelCounts[slot._pLevel] = count;

			if (count >= 2 && slot._pLevel > highestPairLevel)
			{
				highestPairLevel = slot._pLevel;
			}
		}

		if (highestPairLevel < 0)
		{
			return -1;
		}

		for (int i = 0; i < _mergeSlots.Length; i++)
		{
			MergeSlot slot = _mergeSlots[i];
			if (slot != null && slot._state == MergeSlot.eMergeSlotState.OCCUPIED && slot._pLevel == highestPairLevel)
			{
				slots.Add(slot);
			}
		}

		return highestPairLevel;
	}

	/// <summary>
	/// The highest nommie level there is (levels count from 0), -1 without monster data.
	/// </summary>
	public int MaxMonsterLevel()
	{
		Monster[] monsters = GetMonsters();
		return (monsters != null) ? monsters.Length - 1 : -1;
	}

	#endregion

	#region Private_Methods

	private Monster[] GetMonsters()
	{
		if (GameData._pInstance == null || GameData._pInstance._monsterData == null)
		{
			return null;
		}
		return GameData._pInstance._monsterData._pMonsters;
	}

	private Monster GetMonster(int level)
	{
		Monster[] monsters = GetMonsters();
		if (monsters == null || level < 0 || level >= monsters.Length)
		{
			return null;
		}
		return monsters[level];
	}

	private int GetPurchaseCount(int level)
	{
		return PlayerPrefs.GetInt(PREFS_KEY_PURCHASES + level, 0);
	}

	private MergeSlot FindFreeMergeSlot()
	{
		if (_mergeSlots == null)
		{
			return null;
		}

		for (int i = 0; i < _mergeSlots.Length; i++)
		{
			if (_mergeSlots[i] != null && _mergeSlots[i]._state == MergeSlot.eMergeSlotState.EMPTY)
			{
				return _mergeSlots[i];
			}
		}
		return null;
	}

	/// <summary>
	/// A level can be placed when it exists and a slot is free; nothing is spent otherwise.
	/// </summary>
	private bool CheckCanPlace(int level)
	{
		if (GetMonster(level) == null)
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX + "No nommie of level " + level);
			return false;
		}
		if (!IsThereFreeMergeSlot())
		{
			Debug.Log(DEBUG_LOG_PREFIX + "No free merge slot for level " + level);
			return false;
		}
		return true;
	}

	private void PlaceNommie(int level)
	{
		MergeSlot slot = FindFreeMergeSlot();
		if (slot == null)
		{
			return;
		}

		slot.SetNommie(level);
		ControllerLevel.SetHighestMonsterIndexSeen(level);
		_slotActors[Array.IndexOf(_mergeSlots, slot)] = CreateMonsterActor(level);
		SaveBoard();
	}

	/// <summary>
	/// A nommie on the board also walks the play area: its actor joins the monster squad under ControllerWaves' "Nommers".
	/// </summary>
	private MirevexActor.ActorLogicBase CreateMonsterActor(int level)
	{
		Monster monster = GameData._pInstance.GetMonster(level);
		if (monster == null)
		{
			return null;
		}

		Vector3 position = new Vector3(UnityEngine.Random.Range(-3f, 3f), 0f, UnityEngine.Random.Range(-3f, 3f));
		return MirevexActor.ActorDataBase.CreateActor(monster._pPrefabName, position, Quaternion.identity, ControllerWaves._pMonstersParentTrans);
	}

	private void SaveBoard()
	{
		for (int i = 0; i < _mergeSlots.Length; i++)
		{
			MergeSlot slot = _mergeSlots[i];
			bool holdsNommie = slot != null && slot._state == MergeSlot.eMergeSlotState.OCCUPIED;
			PlayerPrefs.SetInt(PREFS_KEY_SLOT + i, holdsNommie ? slot._pLevel : -1);
		}
		PlayerPrefs.Save();
	}

	private void LoadBoard()
	{
		if (_mergeSlots == null)
		{
			return;
		}

		int maxLevel = MaxMonsterLevel();
		for (int i = 0; i < _mergeSlots.Length; i++)
		{
			MergeSlot slot = _mergeSlots[i];
			if (slot == null || slot._state != MergeSlot.eMergeSlotState.EMPTY)
			{
				continue;
			}

			int level = PlayerPrefs.GetInt(PREFS_KEY_SLOT + i, -1);
			if (level >= 0 && level <= maxLevel)
			{
				slot.SetNommie(level);
				ControllerLevel.SetHighestMonsterIndexSeen(level);
				_slotActors[i] = CreateMonsterActor(level);
			}
		}
	}

	#endregion
}

using System;
using System.Collections.Generic;
using GameDefines;
using LitJson;
using MirevexEngine.BaaS;
using UnityEngine;

/// <summary>
/// The game's data: the tuning values its inspector held (applied from Data/GameData.json) and the
/// data assets (fruit numbers, enemies, bosses, monsters, nomballs), with lookups over them. When it
/// wakes it asks remote config for its sections and hands each to its asset's Configure, so the
/// hosted values override the shipped ones before anything reads them.
/// </summary>
public class GameData : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[GameData] ";

	#region Remote_Config_Keys
	public const string REMOTE_CONFIG_KEY_FRUIT_NUMBERS = "FRUIT_NUMBERS";
	public const string REMOTE_CONFIG_KEY_ENEMY_DATA = "ENEMY_DATA";
	public const string REMOTE_CONFIG_KEY_BOSS_DATA = "BOSS_DATA";
	public const string REMOTE_CONFIG_KEY_NOMMIE_DATA = "NOMMIE_DATA";
	public const string REMOTE_CONFIG_KEY_NOMMIE_PURCHASE_LEVELS = "NOMMIE_PURCHASE_LEVELS";
	public const string REMOTE_CONFIG_KEY_NOMBALL_DATA = "NOMBALL_RARITY_DATA";
	public const string REMOTE_CONFIG_KEY_ENVIRO_THEME_DATA = "ENVIRO_THEME_DATA";
	/// <summary>
	/// The key inside each nommie entry that names its (one-based) monster level.
	/// </summary>
	public const string REMOTE_CONFIG_MONSTER_LEVEL_KEY = "Nommie_Level";
	#endregion

	/// <summary>
	/// One possible floating chest reward: how often it comes (weight against the others), how much it
	/// gives (small or large reward) and how much that grows per forest level (0.1 = 10% a level).
	/// </summary>
	[Serializable]
	public class ChestRewardEntry
	{
		public eChestRewards _reward;
		public int _weight;
		public double _valueSmall;
		public double _valueLarge;
		public float _growthPerLevel;
	}

	#region Data_Assets
	public FruitNumbers _fruitNumbers;
	public EnemyData _enemyData;
	public EnemyData _bossData;
	public MonsterData _monsterData;
	public NomballData _nomballData;
	#endregion

	#region Shop_And_Rewards
	public GemShop _gemShop = new GemShop();
	public BundleData _bundles = new BundleData();
	public Achievement[] _achievements;
	#endregion

	#region Inspector_Public
	[Header("Bosses")]
	public bool _bossesInUse = true;
	public int _bossesEveryXLevel = 5;
	public float _bossTimer = 30f;
	public float _bossTimerDelay = 3f;

	[Header("Store")]
	public int _storeLevelFromHighestDiscoveredForGold = -2;
	public int _storeLevelFromHighestDiscoveredForAds = -1;
	public int _storeLevelFromHighestDiscoveredForDust = 1;
	public int _storeLevelFromHighestDiscoveredForGems = 2;
	public int _storeLevelFromHighestDiscoveredForGiftAd = -3;
	public bool _storeVideoPurchase = true;
	public int _minimumShopVideoTime = 120;
	public bool _forceNoAdFoundProcedure = false;

	[Header("Features")]
	public int _nommieLevelToGainChests = 4;
	public int _nommieLevelToGainNursery = 6;
	public int _timedChestLevelStartNom = 3;
	public bool _omNomActive = true;
	public bool _showLevelCompleteMessage = true;
	public bool _useFamilyTree = true;
	public bool _useGoldPerSecond = true;
	#endregion

	#region Inspector_Private
	[SerializeField] private Color _currencyColour = new Color(1f, 0.84f, 0f, 1f);
	[SerializeField] private bool _customisationActive = true;
	[SerializeField] private bool _useDustCurrency = true;
	[SerializeField] private bool _usePlayerLevelFeature = false;
	[SerializeField] private bool _showIntroVideo = true;
	[SerializeField] private int _dustCostEggStandard = 25;

	[SerializeField] private float _reminderTimerBefore = 8f;
	[SerializeField] private float _reminderTimeBetween = 4f;

	[SerializeField] private int _chestGemCost = 10;
	[SerializeField] private bool _chestHasFreeReward = false;
	[SerializeField] private Vector3 _chestSpawnPosition;
	[SerializeField] private float _chestSpawnRate = 60f;
	[SerializeField] private ChestRewardEntry[] _chestRewards;

	[SerializeField] private double _bossRewardBase = 100.0;
	[SerializeField] private float _bossRewardGrowthPerLevel = 0.1f;

	[SerializeField] private int _goldStatueBundleToUse = 1;
	[SerializeField] private float _goldStatueBundleTimesValue = 2f;
	#endregion

	#region Private_Variables
	private static GameData _instance;
	private JsonData _enviroThemeData;
	#endregion

	#region Accessors
	public static GameData _pInstance { get { return _instance; } }

	public Color _pCurrencyColour { get { return _currencyColour; } }
	public bool _pCustomisationActive { get { return _customisationActive; } }
	public bool _pUseDustCurrency { get { return _useDustCurrency; } }
	public bool _pUsePlayerLevelFeature { get { return _usePlayerLevelFeature; } }
	public bool _pShowIntroVideo { get { return _showIntroVideo; } }
	public int _pDustCostEggStandard { get { return _dustCostEggStandard; } }

	public float _pReminderTimerBefore { get { return _reminderTimerBefore; } }
	public float _pReminderTimeBetween { get { return _reminderTimeBetween; } }

	public ulong _pChestGemCost { get { return (ulong)Mathf.Max(0, _chestGemCost); } }
	public bool _pChestHasFreeReward { get { return _chestHasFreeReward; } }
	public Vector3 _pChestSpawnPosition { get { return _chestSpawnPosition; } }
	public float _pChestSpawnRate { get { return _chestSpawnRate; } }

	public int _pGoldStatueBundleToUse { get { return _goldStatueBundleToUse; } }
	public float _pGoldStatueBundleTimesValue { get { return _goldStatueBundleTimesValue; } }

	/// <summary>
	/// The hosted environment theme array (remote config section ENVIRO_THEME_DATA), or null when the
	/// remote config has none.
	/// </summary>
	public JsonData _pEnviroThemeData { get { return _enviroThemeData; } }

	public int _pNumBossTypes
	{
		get { return (_bossData != null && _bossData._pEnemies != null) ? _bossData._pEnemies.Length : 0; }
	}

	/// <summary>
	/// Picks the reward of the next floating chest at random, each possible reward as likely as its
	/// weight in the data. COINS when there is no GameData or no reward with a weight.
	/// </summary>
	public static eChestRewards _pNextChestRewardType
	{
		get
		{
			if (_instance == null || _instance._chestRewards == null)
			{
				Debug.LogWarning(DEBUG_LOG_PREFIX + "no chest reward data, next chest gives COINS");
				return eChestRewards.COINS;
			}

			int totalWeight = 0;
			for (int i = 0; i < _instance._chestRewards.Length; i++)
			{
				if (_instance._chestRewards[i] != null && _instance._chestRewards[i]._weight > 0)
				{
					totalWeight += _instance._chestRewards[i]._weight;
				}
			}

			if (totalWeight <= 0)
			{
				Debug.LogWarning(DEBUG_LOG_PREFIX + "no chest reward has a weight, next chest gives COINS");
				return eChestRewards.COINS;
			}

			int pick = UnityEngine.Random.Range(0, totalWeight);
			for (int i = 0; i < _instance._chestRewards.Length; i++)
			{
				ChestRewardEntry entry = _instance._chestRewards[i];
				if (entry == null || entry._weight <= 0)
				{
					continue;
				}

				if (pick < entry._weight)
				{
					Debug.Log(DEBUG_LOG_PREFIX + "next chest reward: " + entry._reward);
					return entry._reward;
				}
				pick -= entry._weight;
			}

			return eChestRewards.COINS;
		}
	}
	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		_instance = this;
		ApplyRemoteConfig();
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
	#endregion

	#region Public_Methods_Enemies
	/// <summary>
	/// The enemy at index in the enemy table, or in the boss table when boss is true; null when there
	/// is none.
	/// </summary>
	public Enemy GetEnemy(int index, bool boss)
	{
		EnemyData data = boss ? _bossData : _enemyData;
		if (data == null || data._pEnemies == null || index < 0 || index >= data._pEnemies.Length)
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX + "no " + (boss ? "boss" : "enemy") + " at index " + index);
			return null;
		}
		return data._pEnemies[index];
	}

	public string GetEnemyPrefabName(int index, bool boss)
	{
		Enemy enemy = GetEnemy(index, boss);
		return (enemy != null) ? enemy._pPrefabName : string.Empty;
	}

	public string GetEnemyDisplayName(int index, bool boss)
	{
		Enemy enemy = GetEnemy(index, boss);
		return (enemy != null) ? enemy._pDisplayName : string.Empty;
	}

	public Sprite GetEnemySprite(int index, bool boss)
	{
		Enemy enemy = GetEnemy(index, boss);
		return (enemy != null) ? enemy._pSprite : null;
	}
	#endregion

	#region Public_Methods_Monsters
	/// <summary>
	/// The monster of a level; levels are zero-based (level 0 is the first monster, shown as "1").
	/// Null when there is none.
	/// </summary>
	public Monster GetMonster(int level)
	{
		if (_monsterData == null || _monsterData._pMonsters == null || level < 0 || level >= _monsterData._pMonsters.Length)
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX + "no monster at level " + level);
			return null;
		}
		return _monsterData._pMonsters[level];
	}

	public string GetMonsterDisplayName(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? monster._pDisplayName : string.Empty;
	}

	/// <summary>
	/// The monster's name from its localisation node; empty when it has no node or the string table
	/// has no text for it (callers then fall back to GetMonsterDisplayName).
	/// </summary>
	public string GetMonsterDisplayNameNode(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? Localise(monster._pDisplayNameNode) : string.Empty;
	}

	public string GetMonsterDescription(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? monster._pDescription : string.Empty;
	}

	/// <summary>
	/// The monster's description from its localisation node; empty when it has none.
	/// </summary>
	public string GetMonsterDescriptionNode(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? Localise(monster._pDescriptionNode) : string.Empty;
	}

	public string GetMonsterFamily(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? monster._pFamily : string.Empty;
	}

	/// <summary>
	/// The levels (zero-based, ascending) of every monster of that family; empty for no family.
	/// </summary>
	public List<int> GetAllMonstersInFamily(string family)
	{
		List<int> levels = new List<int>();
		if (string.IsNullOrEmpty(family) || _monsterData == null || _monsterData._pMonsters == null)
		{
			return levels;
		}

		Monster[] monsters = _monsterData._pMonsters;
		for (int i = 0; i < monsters.Length; i++)
		{
			if (monsters[i] != null && monsters[i]._pFamily == family)
			{
				levels.Add(i);
			}
		}
		return levels;
	}

	public int GetMonsterAttackStrength(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? monster._pAttackStrength : 0;
	}

	public float GetMonsterMoveSpeed(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? monster._pMoveSpeed : 0f;
	}

	/// <summary>
	/// The highest attack strength of all monsters (0 with none).
	/// </summary>
	public int GetMonsterMaxAttackStrength()
	{
		int max = 0;
		if (_monsterData != null && _monsterData._pMonsters != null)
		{
			foreach (Monster monster in _monsterData._pMonsters)
			{
				if (monster != null && monster._pAttackStrength > max)
				{
					max = monster._pAttackStrength;
				}
			}
		}
		return max;
	}

	/// <summary>
	/// The highest move speed of all monsters (0 with none).
	/// </summary>
	public float GetMonsterMaxMoveSpeed()
	{
		float max = 0f;
		if (_monsterData != null && _monsterData._pMonsters != null)
		{
			foreach (Monster monster in _monsterData._pMonsters)
			{
				if (monster != null && monster._pMoveSpeed > max)
				{
					max = monster._pMoveSpeed;
				}
			}
		}
		return max;
	}

	public int GetMonsterDustCost(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? monster._pDustCost : 0;
	}

	public int GetMonsterGemCost(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? monster._pGemCost : 0;
	}

	public double GetMonsterGoldPerSecond(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? monster._pGoldPerSecond : 0.0;
	}

	public Color GetMonsterColour(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? monster._pColour : Color.white;
	}

	public Color GetMonsterColourBG(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? monster._pColourBG : Color.white;
	}

	public Sprite GetMonsterIconSprite(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? monster._pIconSprite : null;
	}

	public Material GetMonsterTextMaterial(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? monster._pTextMaterial : null;
	}

	public string GetMonsterPrefabUIName(int level)
	{
		Monster monster = GetMonster(level);
		return (monster != null) ? monster._pPrefabUIName : string.Empty;
	}
	#endregion

	#region Public_Methods_Rewards
	/// <summary>
	/// What a floating chest of that reward gives: its small or large value from the data, grown by
	/// its growth per forest level for each level after the first. 0 for a reward not in the data.
	/// </summary>
	public double GetChestRewardValue(eChestRewards reward, bool largeReward)
	{
		if (_chestRewards != null)
		{
			foreach (ChestRewardEntry entry in _chestRewards)
			{
				if (entry != null && entry._reward == reward)
				{
					double value = largeReward ? entry._valueLarge : entry._valueSmall;
					return GrowWithLevel(value, entry._growthPerLevel);
				}
			}
		}

		Debug.LogWarning(DEBUG_LOG_PREFIX + "no chest reward value for " + reward);
		return 0.0;
	}

	/// <summary>
	/// The coins for defeating a boss: the base reward grown by the growth per forest level for each
	/// level after the first.
	/// </summary>
	public double GetBossRewardValue()
	{
		return GrowWithLevel(_bossRewardBase, _bossRewardGrowthPerLevel);
	}

	/// <summary>
	/// The achievement at index, or null when there is none.
	/// </summary>
	public Achievement GetAchievement(int index)
	{
		if (_achievements == null || index < 0 || index >= _achievements.Length)
		{
			return null;
		}
		return _achievements[index];
	}
	#endregion

	#region Private_Methods
	private void ApplyRemoteConfig()
	{
		JsonData section;

		section = GetRemoteSection(REMOTE_CONFIG_KEY_FRUIT_NUMBERS);
		if (section != null && _fruitNumbers != null)
		{
			_fruitNumbers.Configure(section);
			Debug.Log(DEBUG_LOG_PREFIX + "fruit numbers: base " + _fruitNumbers._pTotalFruitBase + ", min " + _fruitNumbers._pTotalFruitMin + ", max " + _fruitNumbers._pTotalFruitMax);
		}

		section = GetRemoteSection(REMOTE_CONFIG_KEY_ENEMY_DATA);
		if (section != null && _enemyData != null)
		{
			_enemyData.Configure(section);
		}

		section = GetRemoteSection(REMOTE_CONFIG_KEY_BOSS_DATA);
		if (section != null && _bossData != null)
		{
			_bossData.Configure(section);
		}

		section = GetRemoteSection(REMOTE_CONFIG_KEY_NOMMIE_DATA);
		if (section != null && _monsterData != null)
		{
			_monsterData.ConfigureDataNommie(section, REMOTE_CONFIG_MONSTER_LEVEL_KEY);
		}

		section = GetRemoteSection(REMOTE_CONFIG_KEY_NOMMIE_PURCHASE_LEVELS);
		if (section != null && _monsterData != null)
		{
			_monsterData.ConfigureDataPurchaseLevels(section, REMOTE_CONFIG_MONSTER_LEVEL_KEY);
		}

		section = GetRemoteSection(REMOTE_CONFIG_KEY_NOMBALL_DATA);
		if (section != null && _nomballData != null)
		{
			_nomballData.Configure(section);
			if (_nomballData._pNomballs != null)
			{
				foreach (Nomball nomball in _nomballData._pNomballs)
				{
					if (nomball != null)
					{
						Debug.Log(DEBUG_LOG_PREFIX + "nomball " + nomball._pItemName + " (" + nomball._pRewardRarity + "): " + nomball._pTimeAsBall + " s as ball, shards " + nomball._pShardUpgradeBase + " + " + nomball._pShardUpgradeMultiplier + " a level");
					}
				}
			}
		}

		_enviroThemeData = GetRemoteSection(REMOTE_CONFIG_KEY_ENVIRO_THEME_DATA);
	}

	private static JsonData GetRemoteSection(string key)
	{
		JsonData section = RemoteConfigFacade.GetSection(key);
		Debug.Log(DEBUG_LOG_PREFIX + "remote config section " + key + (section != null ? " found" : " not found, shipped values kept"));
		return section;
	}

	private static double GrowWithLevel(double value, float growthPerLevel)
	{
		int levelsAfterFirst = Mathf.Max(0, ControllerLevel._pLevelCurrent - 1);
		return Math.Floor(value * Math.Pow(1.0 + growthPerLevel, levelsAfterFirst));
	}

	private static string Localise(string node)
	{
		if (string.IsNullOrEmpty(node) || LocalisationFacade.Instance == null)
		{
			return string.Empty;
		}

		string text = LocalisationFacade.Instance.GetString(node);
		// A missing key must not show up as the node name itself.
		return (string.IsNullOrEmpty(text) || text == node) ? string.Empty : text;
	}
	#endregion
}

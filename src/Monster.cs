/*
 * Monster holds the per-monster data set in the inspector and exposes it through read-only
 * accessors; only _pGoldPerSecond is writable. Its two Configure methods overwrite chosen fields
 * from one remote JSON entry through RemoteConfigFacade helpers, and each reports whether any
 * field changed. MonsterData is a ScriptableObject that owns the Monster array. Its matching
 * Configure methods walk a JSON array and send each entry to one monster. The monster is picked
 * either by array position or by a 1-based level read from a named key.
 */
using UnityEngine;
using MirevexEngine.BaaS;
using MirevexAnalytics;
using LitJson;

/// <summary>
/// IMPORTANT! any changes made to the public variables in this class need 
/// to be mirrored to the corresponding SerialisableData class
/// </summary>


[System.Serializable]
public class Monster
{
	#region INSPECTORVISIBLEVARIABLES
	/// <summary>
	/// _name goes into every label passed to RemoteConfigFacade, so it tells apart the log and
	/// debug keys of each monster.
	/// </summary>
	[SerializeField]		private string 	_name;
	[SerializeField]		private string 	_displayName;
	[SerializeField]		private string 	_displayNameNode;
	[SerializeField]		private string 	_description;
	[SerializeField]		private string 	_descriptionNode;
	[SerializeField]		private string 	_family;
	[SerializeField]		private double 	_baseCost;
	[SerializeField]		private int 	_dustCost;
	[SerializeField]		private int 	_gemCost;
	[SerializeField]		private float	_moveSpeed;
	[SerializeField]		private float 	_currencyMultiplier;
	[SerializeField]		private double 	_offlineEarningsPerSecond;
	[SerializeField]		private int		_attackStrength;
	[SerializeField]		private int		_quickBuyLevel;
	[SerializeField]		private int		_freeGiftLevel;
	[SerializeField]		private int		_redAdGiftLevel;
	[SerializeField]		private Sprite 	_iconSprite;
	[SerializeField]		private string 	_prefabName;
	[SerializeField]		private string 	_prefabUIName;
	[SerializeField]		private Color 	_colour;
	[SerializeField]		private Color 	_colourBG;
	[SerializeField]		private Material _textMaterial;
	[SerializeField]        private double 	_goldPerSecond;
	#endregion

	#region ACCESSORS
	/// <summary>
	/// Gets the Name of the item
	/// </summary>
	public string _pItemName 			{ get { return _name; } }
	public string _pDisplayName			{ get { return _displayName; } }
	public string _pDisplayNameNode		{ get { return _displayNameNode; } }
	public string _pDescription			{ get { return _description; } }
	public string _pDescriptionNode		{ get { return _descriptionNode; } }
	public string _pFamily				{ get { return _family; } }
	public double _pBaseCost			{ get { return _baseCost; } }
	public int _pDustCost 				{ get { return _dustCost; } }
	public int _pGemCost				{ get { return _gemCost; } }
	public float _pMoveSpeed			{ get { return _moveSpeed; } }
	public float _pCurrencyMultiplier	{ get { return _currencyMultiplier; } }
	public double _pOfflineEarningsPerSecond  { get { return _offlineEarningsPerSecond; } }
	public int _pAttackStrength			{ get { return _attackStrength; } }
	public int _pQuickBuyLevel			{ get { return _quickBuyLevel; } }
	public int _pFreeGiftLevel			{ get { return _freeGiftLevel; } }
	public int _pRedAdGiftLevel			{ get { return _redAdGiftLevel; } }
	public Sprite _pIconSprite			{ get { return _iconSprite; } }
	public string _pPrefabName			{ get { return _prefabName; } }
	public string _pPrefabUIName		{ get { return _prefabUIName; } }
	public Color _pColour				{ get { return _colour; } }
	public Color _pColourBG				{ get { return _colourBG; } }
	public Material _pTextMaterial		{ get { return _textMaterial; } }

	/// <summary>
	/// This is the one accessor with a setter, so code outside the class can change gold per second
	/// after configuration.
	/// </summary>
	public double _pGoldPerSecond		{ get { return _goldPerSecond; } set { _goldPerSecond = value; } }
	#endregion

	// Ensures that non-Designer-tweakable data from Udata stays mirrored in this class
	public bool ConfigureDataNommie (JsonData configData)
	{
		// Each helper is combined with |= rather than ||, so every field is still processed after
		// an earlier one reports a change.
		bool changed = false;
		
		// Each call passes a label, the field by ref, the JSON entry, the key to read, and the
		// lowest and highest value allowed for that field.
		changed |= RemoteConfigFacade.SetFloatHelper("Monster[" + _name + "]._moveSpeed", 
		                                             ref _moveSpeed, configData, "Nommie_Speed", 0f, float.MaxValue);
		
		changed |= RemoteConfigFacade.SetIntHelper("Monster[" + _name + "]._attackStrength", 
		                                           ref _attackStrength, configData, "Nommie_Damage", 0, int.MaxValue);

		changed |= RemoteConfigFacade.SetDoubleHelper("Monster[" + _name + "]._baseCost", 
		                                            ref _baseCost, configData, "Nommie_Base_Cost", 0, double.MaxValue);

		changed |= RemoteConfigFacade.SetFloatHelper("Monster[" + _name + "]._currencyMultiplier", 
		                                           ref _currencyMultiplier, configData, "Nommie_Curency_Multiplier", 0f, float.MaxValue);
		
		changed |= RemoteConfigFacade.SetDoubleHelper("Monster[" + _name + "]._offlineEarningsPerSecond", 
		                                           ref _offlineEarningsPerSecond, configData, "Nommie_Offline_Earnings", 0, double.MaxValue);

		// Only gold per second passes double.MinValue as its lower bound; every other field here
		// has a floor of 0 or 1.
		changed |= RemoteConfigFacade.SetDoubleHelper("Monster[" + _name + "]._goldPerSecond", 
		                                              ref _goldPerSecond, configData, "Gold_Per_Second", double.MinValue, double.MaxValue);

		// Gem and dust costs have a floor of 1, while the speed, damage, cost, multiplier and
		// offline values have a floor of 0.
		changed |= RemoteConfigFacade.SetIntHelper("Monster[" + _name + "]._gemCost",
		                                           ref _gemCost, configData, "Gem_Cost", 1, int.MaxValue);

		changed |= RemoteConfigFacade.SetIntHelper("Monster[" + _name + "]._dustCost",
		                                           ref _dustCost, configData, "Dust_Cost", 1, int.MaxValue);

		return changed;
	}

	/// <summary>
	/// index is the zero-based slot of this monster in MonsterData._monsters; it is used only when
	/// the entry has no Red_Ad_Gift_Level key.
	/// </summary>
	public bool ConfigureDataPurchaseLevels (JsonData configData, int index)
	{
		bool changed = false;
		
		changed |= RemoteConfigFacade.SetIntHelper("Monster[" + _name + "]._quickBuyLevel",
		                                           ref _quickBuyLevel, configData, "Quick_Buy_Nommie_Level", 1, int.MaxValue);

		changed |= RemoteConfigFacade.SetIntHelper("Monster[" + _name + "]._freeGiftLevel",
		                                           ref _freeGiftLevel, configData, "Free_Gift_Nommie_Level", 1, int.MaxValue);

		// An explicit key takes priority. Otherwise the level is derived: with index 4 and a store
		// offset of 2 it becomes 4+2+1 = 7, and with an offset of -10 Mathf.Max clamps 4-10+1 = -5
		// to 0. The derived branch does not set changed.
		if(configData.Contains("Red_Ad_Gift_Level"))
		{
			changed |= RemoteConfigFacade.SetIntHelper("Monster[" + _name + "]._freeGiftLevel",
			                                           ref _redAdGiftLevel, configData, "Red_Ad_Gift_Level", 1, int.MaxValue);
		}
		else
		{
			// Allow red ad gifts on all monsters with index greater than (index of ? - the extra level needed) on the store
			_redAdGiftLevel = Mathf.Max (0, index + GameData._pInstance._storeLevelFromHighestDiscoveredForGiftAd + 1);
		}

		return changed;
	}
}

/// <summary>
/// Asset that lists every monster, where the array position serves as the zero-based monster level
/// used by the Configure methods below.
/// </summary>
public class MonsterData : ScriptableObject
{
	#region INSPECTORVISIBLEVARIABLES
	[SerializeField] private Monster[] _monsters;
	#endregion
	
	#region ACCESSORS
	// ARRAY
	public Monster[] _pMonsters			{ get { return _monsters; } }
	#endregion

	
	/// <summary>
	/// configData must be a JSON array; null input or input that is not an array returns without
	/// touching any monster.
	/// </summary>
	public void ConfigureDataNommie(JsonData configData, string monsterLevelKey = null)
	{
		if (configData == null)
		{
			return;
		}

		//' DATA SHOULD BE AN ARRAY
		if (!configData.IsArray)
		{
			return;
		}

		//' GET THE NUMBER OF THINGS IN THE ARRAY
		int DataCount = configData.Count;
		JsonData	entry;
		JsonData	monsterLevelValueObj;
		// When a key is given, each entry names its own target level, so entries may come in any
		// order or skip levels.
		bool		checkLevelKey = !string.IsNullOrEmpty(monsterLevelKey);
		int			monsterLevelValue;

		//' GO THROUGH THE RESULTS AND SET THE ARRAY ACCORDINGLY
		bool changed = false;

		for (int i = 0; i < DataCount; i++)
		{
			entry = configData [i];
			if(checkLevelKey)
			{
				// With a key, entries that are not JSON objects are skipped quietly, because
				// TryGet needs an object.
				if(entry == null || !entry.IsObject)
					continue;

				// Only an integer value under the key counts; an entry without one logs an error
				// and is skipped.
				monsterLevelValueObj = entry.TryGet(monsterLevelKey, JsonType.Int);
				if(monsterLevelValueObj == null)
				{
					Debug.LogError ("[MonsterData:Configure] Failed to find integer monsterLevelKey: " + monsterLevelKey);
					continue;
				}

				// Example: a key value of 3 targets _monsters[2]. A value of 0 or less gives a
				// negative index, which the range check drops.
				monsterLevelValue = ((int)monsterLevelValueObj) - 1; // All arrays are zero based and UData 1 based
			}
			else
			{
				// Without a key, the entry at position i configures the monster at position i.
				monsterLevelValue = i;
			}

			// Indices outside the array and null array slots are skipped without a log.
			if(monsterLevelValue >= 0 && monsterLevelValue < _monsters.Length)
			{
				Monster monster = _monsters[monsterLevelValue];
				if(monster != null)
				{
					changed |= monster.ConfigureDataNommie(entry);
				}
			}
		}
	}

	/// <summary>
	/// Uses the same array walk and level lookup as ConfigureDataNommie, but calls the
	/// purchase-level update instead.
	/// </summary>
	public void ConfigureDataPurchaseLevels(JsonData configData, string monsterLevelKey = null)
	{
		if (configData == null)
		{
			return;
		}
		
		//' DATA SHOULD BE AN ARRAY
		if (!configData.IsArray)
		{
			return;
		}
		
		//' GET THE NUMBER OF THINGS IN THE ARRAY
		int DataCount = configData.Count;
		JsonData entry;
		JsonData monsterLevelValueObj;
		bool checkLevelKey = !string.IsNullOrEmpty(monsterLevelKey);
		int monsterLevelValue;

		//' GO THROUGH THE RESULTS AND SET THE ARRAY ACCORDINGLY
		bool changed = false;

		for (int i = 0; i < DataCount; i++)
		{
			entry = configData [i];
			if (checkLevelKey)
			{
				if (entry == null || !entry.IsObject)
					continue;
				
				monsterLevelValueObj = entry.TryGet (monsterLevelKey, JsonType.Int);
				if (monsterLevelValueObj == null)
				{
					Debug.LogError ("[MonsterData:Configure] Failed to find integer monsterLevelKey: " + monsterLevelKey);
					continue;
				}
				
				monsterLevelValue = ((int)monsterLevelValueObj) - 1; // All arrays are zero based and UData 1 based
			}
			else
			{
				monsterLevelValue = i;
			}
			
			if (monsterLevelValue >= 0 && monsterLevelValue < _monsters.Length)
			{
				Monster monster = _monsters [monsterLevelValue];
				if (monster != null)
				{
					// Passes the resolved zero-based index, which Monster uses to derive the red
					// ad gift level.
					changed |= monster.ConfigureDataPurchaseLevels(entry, monsterLevelValue);
				}
			}
		}
	}
}

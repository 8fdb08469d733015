/*
 * Nomball holds inspector data for one nomball type: names, prefab names, colours, an icon sprite
 * for each state, and the shard and time tuning. NomballData is a ScriptableObject that owns the
 * Nomball array. Its Configure method reads a remote JSON array of rows keyed by rarity and builds
 * a dictionary from rarity to tuning values. Each nomball whose reward rarity has a row then
 * copies those values through Nomball.Configure. The result is that nomballs of the same rarity
 * share their shard costs and time as ball.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// IMPORTANT! any changes made to the public variables in this class need 
/// to be mirrored to the corresponding SerialisableData class
/// </summary>

[System.Serializable]
public class Nomball
{
	#region INSPECTORVISIBLEVARIABLES
	// Tweakable
	[SerializeField] private string _name;
	[SerializeField] private string _displayName;
	[SerializeField] private string _displayNameNode;
	[SerializeField] private string _description;
	[SerializeField] private string _descriptionNode;
	/// <summary>
	/// The sprites are indexed by the integer value of eNomballState; gaps and null entries are
	/// allowed, and GetSpriteForState falls back over them.
	/// </summary>
	[SerializeField] private Sprite[] _iconSprites;
	[SerializeField] private string _prefabName;
	[SerializeField] private string _nomballModelPrefabName;
	[SerializeField] private Color _colour;
	[SerializeField] private Color _colourBG;
	[SerializeField] private float _timeAsBall;
	/// <summary>
	/// These two values and _timeAsBall are the only fields that NomballData.Configure overwrites.
	/// </summary>
	[SerializeField] private int _shardBaseCost;
	[SerializeField] private int _shardPerLevelMultiplier;
	/// <summary>
	/// The rarity picks which remote rarity row configures this nomball.
	/// </summary>
	[SerializeField] private GameDefines.eRarity _rewardRarity;
	[SerializeField] private Hatchery.Egg.eShellTexture _eggShellTexture;

	// TEMPORARY
	[SerializeField] private string _upgradeNameNode_TEMP;
	[SerializeField] private string _upgradeDescNode_TEMP;
	[SerializeField] private Sprite _upgradeIcon_TEMP;	
	#endregion

	#region ACCESSORS
	public int _pShardUpgradeBase 			{ get { return _shardBaseCost; } }
	public int _pShardUpgradeMultiplier		{ get { return _shardPerLevelMultiplier; } }
	public Color _pColour 					{ get { return _colour; } }
	public Color _pColourBG 				{ get { return _colourBG; } }
	public float _pTimeAsBall				{ get { return _timeAsBall; } }
	/// <summary>
	/// Gets the Name of the item
	/// </summary>
	public string _pItemName 				{ get { return _name; } }
	public string _pDisplayName				{ get { return _displayName; } }
	public string _pDisplayNameNode			{ get { return _displayNameNode; } }
	public string _pDescription				{ get { return _description; } }
	public string _pDescriptionNode			{ get { return _descriptionNode; } }
	public string _pPrefabName				{ get { return _prefabName; } }
	public string _pNomballModelPrefabName	{ get { return _nomballModelPrefabName; } }
	public string _pUpgradeNameNode_TEMP	{ get { return _upgradeNameNode_TEMP; } }
	public string _pUpgradeDescNode_TEMP	{ get { return _upgradeDescNode_TEMP; } }
	public Sprite _pUpgradeIcon_TEMP		{ get { return _upgradeIcon_TEMP; } }
	public GameDefines.eRarity _pRewardRarity{ get { return _rewardRarity; } }
	public Hatchery.Egg.eShellTexture _pEggShellTexture	{ get { return _eggShellTexture; } }
	/// <summary>
	/// The analytics ID is the same value as _name, so renaming an item changes its analytics ID
	/// too.
	/// </summary>
	public string _pAnalyticsID				{ get { return _name; } }
	#endregion


	/// <summary>
	/// Copies the three tuning values from the rarity row and returns true if at least one
	/// differed. The int time from the row is converted to float for _timeAsBall.
	/// </summary>
	public bool Configure (NomballData.NomballRarityData rarityData)
	{
		bool changed = false;
		
		if(_shardBaseCost != rarityData._shardsLevelUpBase)
		{
			_shardBaseCost = rarityData._shardsLevelUpBase;
			changed = true;
		}
		
		if (_shardPerLevelMultiplier != rarityData._shardLevelUpMultiplier)
		{
			_shardPerLevelMultiplier = rarityData._shardLevelUpMultiplier;
			changed = true;
		}

		if (_timeAsBall != rarityData._timeAsBall)
		{
			_timeAsBall = rarityData._timeAsBall;
			changed = true;
		}

		return changed;
	}

	/// <summary>
	/// Returns the sprite at the state's index, or else the highest non-null sprite below it, or
	/// else null. Example: with sprites [A, null, C] and state 1, i=0 records A and i=1 is null, so
	/// A is returned. With state 3 the loop stops at the end of the array, and C is returned.
	/// </summary>
	public Sprite GetSpriteForState(GameDefines.eNomballState state)
	{
		int stateInt = ((int)state);

		// Use the closest lower sprite of what we have
		int bestSpriteIndex = -1;
		if(_iconSprites == null)
			return null;

		// The i <= stateInt condition stops the search at the requested state, so a sprite at a
		// higher index is never chosen.
		for(int i = 0; i < _iconSprites.Length && i <= stateInt; i++)
		{
			if(_iconSprites[i] == null)
				continue;
			
			if(i == stateInt)
			{
				return _iconSprites[i];
			}
			else
			{
				bestSpriteIndex = i;
			}
		}

		if(bestSpriteIndex >= 0)
		{
			return _iconSprites [bestSpriteIndex];
		}
		
		return null;
	}
}

public class NomballData : ScriptableObject
{
	#region INSPECTORVISIBLEVARIABLES
	[SerializeField] Nomball[] _nomballs;
	#endregion

	#region PRIVATEVARIABLES
	//Array for the each nomall rarity with their setter Data
	private Dictionary<GameDefines.eRarity, NomballRarityData> _rarityData;
	#endregion

	#region ACCESSORS
	public Nomball[] _pNomballs					{ get { return _nomballs; } }
	#endregion
	
	/// <summary>
	/// One remote row of tuning values for a single rarity; any key missing from the row leaves its
	/// field at 0.
	/// </summary>
	public struct NomballRarityData
	{
		public int _timeAsBall;
		public int _shardsLevelUpBase;
		public int _shardLevelUpMultiplier;
	}

	/// <summary>
	/// Configure the specified nomball data with RDM data
	/// </summary>
	public void Configure (JsonData configData)
	{
		if(configData == null)
		{
			return;
		}

		//' DATA SHOULD BE AN ARRAY
		if (!configData.IsArray)
		{
			return;
		}

		//' GET THE NUMBER OF THINGS IN THE ARRAY
		int dataCount = configData.Count;
		bool changed = false;

		// The dictionary is rebuilt from scratch on every call, so rarities left out of the latest
		// data no longer configure anything.
		_rarityData = new Dictionary<GameDefines.eRarity, NomballRarityData>();

		////' GO THROUGH THE RESULTS AND SET THE ARRAY ACCORDINGLY
		for(int i = 0; i < configData.Count; i++)
		{
			if(configData[i] == null)
			{
				return;
			}
			
			GameDefines.eRarity rarity;

			// Convert strings to enums: Rarity
			if(configData[i].Contains("Rarity") && System.Enum.TryParse((string)configData[i]["Rarity"], out rarity))
			{
				// Rows without a Rarity string that parses to eRarity are skipped. A second row
				// with the same rarity makes Dictionary.Add throw.
				NomballRarityData nomballRarityRDM = new NomballRarityData();
				
				if(configData[i].Contains("Time_As_Ball_s"))
					nomballRarityRDM._timeAsBall = (int)configData[i]["Time_As_Ball_s"];
				
				if(configData[i].Contains("Shards_To_Level_Up"))
					nomballRarityRDM._shardsLevelUpBase = (int)configData[i]["Shards_To_Level_Up"];

				if(configData[i].Contains("Shard_Add_Per_Level"))
					nomballRarityRDM._shardLevelUpMultiplier = (int)configData[i]["Shard_Add_Per_Level"];

				// Store the rairty levels from RDM
				_rarityData.Add(rarity, nomballRarityRDM);
			}
		}
	
		if(_nomballs != null)
		{
			for(int i = 0; i < _nomballs.Length; i++)
			{
				// Nomballs whose rarity has no row keep their current values.
				if(_nomballs[i] != null && _rarityData.ContainsKey(_nomballs[i]._pRewardRarity) )
				{
					changed |= _nomballs[i].Configure(_rarityData[_nomballs[i]._pRewardRarity]);
				}
			}
		}
	}
}

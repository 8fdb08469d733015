// The game's data as the Unity scene held it: the GameData object with its inspector values (Data/GameData.json),
// its gem shop, bundles and achievements, and its data assets (fruit numbers, enemies, bosses, monsters, nomballs,
// each a ScriptableObject filled from its Data/*.json) with the engine references the data held (sprites, the
// monsters' level text materials); the currency controller with its starting amounts and the feature permissions
// with the features allowed at start.
// AppVersionFacade is a static class (nothing to build); DeviceInfoFacade is a start-up step placed by BuildScreens.
using GameDefines;
using UnityEngine;

public partial class SceneBuilder
{
	public void BuildData()
	{
		GameObject dataObject = Make("GameData");
		GameData gameData = Add<GameData>(dataObject);
		ApplyData(gameData, "GameData");
		ApplyData(gameData._gemShop, "GemShop");
		ApplyData(gameData._bundles, "Bundles");
		ApplyData(gameData, "Achievements");
		Data = gameData;

		gameData._fruitNumbers = CreateDataAsset<FruitNumbers>("FruitNumbers");
		gameData._enemyData = CreateDataAsset<EnemyData>("EnemyData");
		gameData._bossData = CreateDataAsset<EnemyData>("BossData");
		gameData._monsterData = CreateDataAsset<MonsterData>("MonsterData");
		gameData._nomballData = CreateDataAsset<NomballData>("NomballData");

		WireEnemyReferences(gameData._enemyData);
		WireEnemyReferences(gameData._bossData);
		WireMonsterReferences(gameData._monsterData);
		WireNomballReferences(gameData._nomballData);

		ControllerCurrency currency = Add<ControllerCurrency>(Make("ControllerCurrency"));
		ApplyData(currency, "ControllerCurrency");

		GameFeaturePermissions permissions = Add<GameFeaturePermissions>(Make("GameFeaturePermissions"));
		ApplyData(permissions, "Permissions");
	}

	/// <summary>A data asset as Unity loads it: a new instance with the values of its Data/&lt;dataFile&gt;.json.</summary>
	T CreateDataAsset<T>(string dataFile) where T : ScriptableObject
	{
		T asset = ScriptableObject.CreateInstance<T>();
		asset.name = dataFile;
		ApplyData(asset, dataFile);
		return asset;
	}

	void WireEnemyReferences(EnemyData data)
	{
		if (data == null || data._pEnemies == null)
		{
			return;
		}

		foreach (Enemy enemy in data._pEnemies)
		{
			if (enemy != null)
			{
				SerializedFields.Set(enemy, "_sprite", NamedSprite("Sprite_" + enemy._pPrefabName));
			}
		}
	}

	void WireMonsterReferences(MonsterData data)
	{
		if (data == null || data._pMonsters == null)
		{
			return;
		}

		foreach (Monster monster in data._pMonsters)
		{
			if (monster == null)
			{
				continue;
			}

			SerializedFields.Set(monster, "_iconSprite", NamedSprite("Icon_" + monster._pPrefabName));

			Material textMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"));
			textMaterial.name = "LevelText_" + monster._pPrefabName;
			SerializedFields.Set(monster, "_textMaterial", textMaterial);
		}
	}

	/// <summary>Each nomball has a sprite for every state it can be in (eNomballState order).</summary>
	void WireNomballReferences(NomballData data)
	{
		if (data == null || data._pNomballs == null)
		{
			return;
		}

		foreach (Nomball nomball in data._pNomballs)
		{
			if (nomball == null)
			{
				continue;
			}

			eNomballState[] states = (eNomballState[])System.Enum.GetValues(typeof(eNomballState));
			Sprite[] sprites = new Sprite[states.Length];
			for (int i = 0; i < states.Length; i++)
			{
				sprites[(int)states[i]] = NamedSprite("Icon_" + nomball._pPrefabName + "_" + states[i]);
			}
			SerializedFields.Set(nomball, "_iconSprites", sprites);
			SerializedFields.Set(nomball, "_upgradeIcon_TEMP", NamedSprite("Upgrade_" + nomball._pPrefabName));
		}
	}
}

// Levels, fruit waves and bosses as the Unity scene held them: ControllerLevel, SquadController,
// GameBoard, ControllerWaves with its pre-placed spawn points, the fruit-boss hint module, the
// "Nommers" and "Nommees" parents, and the prefabs that Resources.Load and CreateActor ask for:
// "SpawnBush" (its grow animation calls StartSpawn, its leave animation disposes it), "BossPortal",
// and one actor per enemy and boss prefab name in GameData's tables.
// ControllerBoss is not placed: the game makes it itself the first time it is asked for.
using System.Collections.Generic;
using UnityEngine;

public partial class SceneBuilder
{
	const int LEVELS_SPAWN_POINT_COUNT = 8;
	const float LEVELS_SPAWN_POINT_RADIUS = 2.5f;

	const string LEVELS_BUSH_STATE_GROW = "Grow";
	const string LEVELS_BUSH_STATE_LEAVE = "Leave";
	const float LEVELS_BUSH_GROW_LENGTH = 1.0f;
	const float LEVELS_BUSH_GROW_SPAWN_TIME = 0.5f;
	const float LEVELS_BUSH_LEAVE_LENGTH = 0.5f;

	public void BuildLevels()
	{
		// Found by name in ControllerWaves.Awake, so they are made (and activated) before it.
		Make("Nommers");
		Make("Nommees");

		ControllerLevel level = Add<ControllerLevel>(Make("ControllerLevel"));
		ApplyData(level, "Levels");

		Facades.SquadController squads = Add<Facades.SquadController>(Make("SquadController"));
		ApplyData(squads, "Squads");

		Add<GameBoard>(Make("GameBoard"));
		Add<FtueModFruitBoss>(Make("FtueModFruitBoss"));

		BuildWaves();
		BuildSpawnBushPrefab();
		BuildBossPortalPrefab();
		BuildEnemyPrefabs();
	}

	/// <summary>
	/// ControllerWaves with its pre-placed fruit points on a ring around the middle of the board.
	/// </summary>
	void BuildWaves()
	{
		GameObject wavesObject = Make("ControllerWaves");
		Transform[] spawnPoints = new Transform[LEVELS_SPAWN_POINT_COUNT];
		for (int i = 0; i < LEVELS_SPAWN_POINT_COUNT; i++)
		{
			float angle = i * (360f / LEVELS_SPAWN_POINT_COUNT) * Mathf.Deg2Rad;
			GameObject point = Make("SpawnPoint" + i, wavesObject.transform);
			point.transform.localPosition = new Vector3(Mathf.Cos(angle) * LEVELS_SPAWN_POINT_RADIUS, 0f, Mathf.Sin(angle) * LEVELS_SPAWN_POINT_RADIUS);
			spawnPoints[i] = point.transform;
		}

		ControllerWaves waves = Add<ControllerWaves>(wavesObject);
		waves._spawnPointsPreCanned = spawnPoints;
	}

	/// <summary>
	/// The bush with its six theme variants; its Animator starts in the grow state, whose event calls
	/// StartSpawn, and goes to the leave state when "Leaving" is set, whose event at its end disposes it.
	/// </summary>
	void BuildSpawnBushPrefab()
	{
		GameObject prefab = MakePrefab("SpawnBush");
		Animator animator = prefab.AddComponent<Animator>();
		animator.AddStateClip(LEVELS_BUSH_STATE_GROW, NamedClip("SpawnBush_Grow", LEVELS_BUSH_GROW_LENGTH, "StartSpawn", LEVELS_BUSH_GROW_SPAWN_TIME));
		animator.AddStateClip(LEVELS_BUSH_STATE_LEAVE, NamedClip("SpawnBush_Leave", LEVELS_BUSH_LEAVE_LENGTH, "Dispose", LEVELS_BUSH_LEAVE_LENGTH));
		animator.AddBoolTransition(SpawnBush.ANIMBOOL_LEAVING, true, LEVELS_BUSH_STATE_LEAVE);
		Add<SpawnBush>(prefab);
		Resources.Register("SpawnBush", prefab);
	}

	void BuildBossPortalPrefab()
	{
		GameObject prefab = MakePrefab("BossPortal");
		BossPortal portal = Add<BossPortal>(prefab);
		ApplyData(portal, "BossPortal");
		Resources.Register("BossPortal", prefab);
	}

	/// <summary>
	/// One actor prefab per prefab name in the enemy and boss tables, knowing its table entry; bosses
	/// also get their moves.
	/// </summary>
	void BuildEnemyPrefabs()
	{
		HashSet<string> registered = new HashSet<string>();
		BuildEnemyPrefabs(Data._enemyData, false, registered);
		BuildEnemyPrefabs(Data._bossData, true, registered);
	}

	void BuildEnemyPrefabs(EnemyData table, bool boss, HashSet<string> registered)
	{
		if (table == null || table._pEnemies == null)
		{
			Debug.LogWarning("[SceneLevels] No " + (boss ? "boss" : "enemy") + " table; none of its prefabs are made.");
			return;
		}

		for (int i = 0; i < table._pEnemies.Length; i++)
		{
			Enemy enemy = table._pEnemies[i];
			if (enemy == null || string.IsNullOrEmpty(enemy._pPrefabName) || !registered.Add(enemy._pPrefabName))
			{
				continue;
			}

			GameObject prefab = MakePrefab(enemy._pPrefabName);
			if (boss)
			{
				EnemyMovementSystem movement = Add<EnemyMovementSystem>(prefab);
				ApplyData(movement, "BossMoves");
			}
			ActorLogicEnemy actor = Add<ActorLogicEnemy>(prefab);
			SerializedFields.Set(actor, "_enemyIndex", i);
			SerializedFields.Set(actor, "_isBoss", boss);
			ApplyData(actor, "EnemyActor");
			Resources.Register(enemy._pPrefabName, prefab);
		}
	}
}

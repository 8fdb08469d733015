/*
 * Holds per-enemy stats as serialized data and lets remote config JSON overwrite them. Enemy
 * stores the names, speed, sprite, prefab name and base/multiplier pairs. Its hit point and gold
 * values scale with the current set number. EnemyData is an asset holding the array of Enemy
 * entries. Its Configure matches JSON array elements to entries by position and passes each
 * element to that entry's Configure.
 */
using MirevexEngine.BaaS;
using LitJson;
using System;
using UnityEngine;

[Serializable]
public class Enemy
{
    [SerializeField] private string _name;
    [SerializeField] private string _displayName;
    [SerializeField] private string _description;

    [SerializeField] private float _moveSpeed;

    [SerializeField] private float _hpBase;
    [SerializeField] private float _hpMultiplier;

    [SerializeField] private float _goldPerHpBase;
    [SerializeField] private float _goldPerHpMultiplier;

    [SerializeField] private float _goldOnDeathBase;
    [SerializeField] private float _goldOnDeathMultiplier;

    [SerializeField] private Sprite _sprite;
    [SerializeField] private string _prefabName;

    public string _pName { get { return _name; } }
    public string _pDisplayName { get { return _displayName; } }
    public string _pDescription { get { return _description; } }

    public float _pMoveSpeed { get { return _moveSpeed; } }

    public float _pHitPointsBase { get { return _hpBase; } }
    public float _pHitPointsMultiplier { get { return _hpMultiplier; } }
    /// <summary>
    /// Each derived value is set × multiplier × base. Set 3, multiplier 1.5 and base 100 give 450,
    /// and set 0 gives 0.
    /// </summary>
    public float _pHitPoints { get { return ControllerLevel._pSetCurrent * _hpMultiplier * _hpBase; } }

    public float _pGoldPerHpBase { get { return _goldPerHpBase; } }
    public float _pGoldPerHpMultiplier { get { return _goldPerHpMultiplier; } }
    public float _pGoldPerHp { get { return ControllerLevel._pSetCurrent * _goldPerHpMultiplier * _goldPerHpBase; } }

    public float _pGoldOnDeathBase { get { return _goldOnDeathBase; } }
    public float _pGoldOnDeathMultiplier { get { return _goldOnDeathMultiplier; } }
    public float _pGoldOnDeath { get { return ControllerLevel._pSetCurrent * _goldOnDeathMultiplier * _goldOnDeathBase; } }

    public Sprite _pSprite { get { return _sprite; } }
    public string _pPrefabName { get { return _prefabName; } }

    /// <summary>
    /// Overwrites the six economy numbers from their keys, bounded to 0..float.MaxValue, and
    /// reports whether any changed. The |= operator, unlike ||, lets every helper run after one
    /// reports a change. Names, speed, sprite and prefab are not remotely set.
    /// </summary>
    public bool Configure(JsonData configData)
    {
        bool changed = false;

        changed |= RemoteConfigFacade.SetFloatHelper("Enemy[" + _name + "]._hpBase", ref _hpBase, configData, "BASE HP", 0, float.MaxValue);
        changed |= RemoteConfigFacade.SetFloatHelper("Enemy[" + _name + "]._hpMultiplier", ref _hpMultiplier, configData, "HP_MULTIPLIER", 0, float.MaxValue);
        changed |= RemoteConfigFacade.SetFloatHelper("Enemy[" + _name + "]._goldPerHpBase", ref _goldPerHpBase, configData, "BASE HP GOLD", 0, float.MaxValue);
        changed |= RemoteConfigFacade.SetFloatHelper("Enemy[" + _name + "]._goldPerHpMultiplier", ref _goldPerHpMultiplier, configData, "GOLD_HP_LOSS_MULTIPLIER", 0, float.MaxValue);
        changed |= RemoteConfigFacade.SetFloatHelper("Enemy[" + _name + "]._goldOnDeathBase", ref _goldOnDeathBase, configData, "BASE EATEN GOLD", 0, float.MaxValue);
        changed |= RemoteConfigFacade.SetFloatHelper("Enemy[" + _name + "]._goldOnDeathMultiplier", ref _goldOnDeathMultiplier, configData, "ON_EATEN_GOLD_MULTIPLIER", 0, float.MaxValue);

        return changed;
    }
}


public class EnemyData : ScriptableObject
{
    [SerializeField]
    private Enemy[] _enemies;
    public Enemy[] _pEnemies { get { return _enemies; } }

    public void Configure(JsonData configData)
    {
        // A null or non-array config leaves every entry untouched.
        if (configData == null) { return; }
        if (!configData.IsArray) { return; }
        int count = configData.Count;
        // Element i configures _enemies[i]. Extra JSON elements are ignored, and entries past the
        // JSON length keep their values.
        if (count > _enemies.Length)
        {
            count = _enemies.Length;
        }

        bool changed = false;

        for (int i = 0; i < count; i++)
        {
            // Null slots are skipped but still use up their index.
            if (_enemies[i] == null) { continue; }
            changed |= _enemies[i].Configure(configData[i]);
        }
    }
}

/*
 * Holds tuning numbers for fruit totals as a ScriptableObject asset, each exposed through a
 * read-only property. Configure lets remote config JSON overwrite every field. Integer fields are
 * bounded to 0..int.MaxValue and float fields to 0..float.MaxValue. Missing keys are left to
 * RemoteConfigFacade's helpers.
 */
using MirevexEngine.BaaS;
using LitJson;
using UnityEngine;

public class FruitNumbers : ScriptableObject
{
    private const string LOG_TAG = "[FruitNumbers] ";

    [SerializeField]
    private int _totalFruitBase;
    public int _pTotalFruitBase { get { return _totalFruitBase; } }

    [SerializeField]
    private float _totalFruitZoneMultiplier;
    public float _pTotalFruitZoneMultiplier { get { return _totalFruitZoneMultiplier; } }

    [SerializeField]
    private float _totalFruitSetMultiplier;
    public float _pTotalFruitSetMultiplier { get { return _totalFruitSetMultiplier; } }

    [SerializeField]
    private int _totalFruitMin;
    public int _pTotalFruitMin { get { return _totalFruitMin; } }

    [SerializeField]
    private int _totalFruitMax;
    public int _pTotalFruitMax { get { return _totalFruitMax; } }

    /// <summary>
    /// The range applied in Configure has no upper limit below float.MaxValue, so this ratio is not
    /// held at or below 1 here.
    /// </summary>
    [SerializeField]
    private float _totalBigFruitRatio;
    public float _pTotalBigFruitRatio { get { return _totalBigFruitRatio; } }

    [SerializeField]
    private float _subTotalSmallFruitMaxSetMultiplier;
    public float _pSubTotalSmallFruitMaxSetMultiplier { get { return _subTotalSmallFruitMaxSetMultiplier; } }

    [SerializeField]
    private int _subTotalBigFruitMax;
    public int _pSubTotalBigFruitMax { get { return _subTotalBigFruitMax; } }
    
    /// <summary>
    /// Each field is paired with one config key. The |= operator lets all eight helpers run even
    /// after one reports a change. The combined result is not returned.
    /// </summary>
    public void Configure(JsonData configData)
    {
        bool changed = false;

        changed |= RemoteConfigFacade.SetIntHelper("FruitNumbers._totalFruitBase", ref _totalFruitBase, configData, "TOTAL_FRUIT_BASE", 0, int.MaxValue);
        changed |= RemoteConfigFacade.SetFloatHelper("FruitNumbers._totalFruitZoneMultiplier", ref _totalFruitZoneMultiplier, configData, "TOTAL_FRUIT_ZONE_MULTIPLIER", 0, float.MaxValue);
        changed |= RemoteConfigFacade.SetFloatHelper("FruitNumbers._totalFruitSetMultiplier", ref _totalFruitSetMultiplier, configData, "TOTAL_FRUIT_SET_MULTIPLIER", 0, float.MaxValue);
        changed |= RemoteConfigFacade.SetIntHelper("FruitNumbers._totalFruitMin", ref _totalFruitMin, configData, "TOTAL_FRUIT_MIN", 0, int.MaxValue);
        changed |= RemoteConfigFacade.SetIntHelper("FruitNumbers._totalFruitMax", ref _totalFruitMax, configData, "TOTAL_FRUIT_MAX", 0, int.MaxValue);
        changed |= RemoteConfigFacade.SetFloatHelper("FruitNumbers._totalBigFruitRatio", ref _totalBigFruitRatio, configData, "TOTAL_BIG_RATIO", 0, float.MaxValue);
        changed |= RemoteConfigFacade.SetFloatHelper("FruitNumbers._subTotalSmallFruitMaxSetMultiplier", ref _subTotalSmallFruitMaxSetMultiplier, configData, "SUB_SMALL_MAX_SET_MULTIPLIER", 0, float.MaxValue);
        changed |= RemoteConfigFacade.SetIntHelper("FruitNumbers._subTotalBigFruitMax", ref _subTotalBigFruitMax, configData, "SUB_BIG_MAX", 0, int.MaxValue);
    }
}

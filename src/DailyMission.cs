using System;
using UnityEngine;

/// <summary>
/// One daily mission (ControllerDailyMissions._missions, one per mission type in type order, filled
/// from Data/DailyMissions.json): the count to reach each day, the localisation key of its text and
/// the coins its claim pays.
/// </summary>
[Serializable]
public class DailyMission
{
    [SerializeField] private int _count;
    [SerializeField] private string _textKey;
    [SerializeField] private double _rewardCoins;

    public int _pCount { get { return _count; } }
    /// <summary>
    /// The count to reach, at least 1.
    /// </summary>
    public int _pTarget { get { return Mathf.Max(1, _count); } }
    /// <summary>
    /// The localisation key of its text; "(X)" in that text stands for the count.
    /// </summary>
    public string _pTextKey { get { return _textKey; } }
    public double _pRewardCoins { get { return _rewardCoins; } }
}

using System;
using UnityEngine;

/// <summary>
/// One achievement (GameData._achievements, filled from Data/Achievements.json): what it counts, the
/// count to reach (0 for a one-off), the one-based id of the achievement that must be complete
/// first (0 for none), the localisation key of its text and the coins its claim pays.
/// </summary>
[Serializable]
public class Achievement
{
    [SerializeField] private ControllerAchievements.eAchievementType _achievementType;
    [SerializeField] private int _count;
    [SerializeField] private int _dependencyId;
    [SerializeField] private string _textKey;
    [SerializeField] private double _rewardCoins;

    public ControllerAchievements.eAchievementType _pAchievementType { get { return _achievementType; } }
    public int _pCount { get { return _count; } }
    /// <summary>
    /// The count to reach, at least 1 (a one-off counts to 1).
    /// </summary>
    public int _pTarget { get { return Mathf.Max(1, _count); } }
    public int _pDependencyId { get { return _dependencyId; } }
    /// <summary>
    /// The localisation key of its text; "(X)" in that text stands for the count.
    /// </summary>
    public string _pTextKey { get { return _textKey; } }
    public double _pRewardCoins { get { return _rewardCoins; } }
}

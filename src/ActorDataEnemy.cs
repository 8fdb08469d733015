using System.Collections.Generic;

/// <summary>
/// The enemies in the scene: each ActorLogicEnemy adds itself when enabled and removes itself when
/// destroyed.
/// </summary>
public static class ActorDataEnemy
{
    private static readonly List<ActorLogicEnemy> _listEnemys = new List<ActorLogicEnemy>();

    #region Properties
    public static List<ActorLogicEnemy> _pListEnemys { get { return _listEnemys; } }
    #endregion Properties

    #region Public_Methods
    public static void Register(ActorLogicEnemy enemy)
    {
        // Entries destroyed without reaching Unregister (a scene torn down at once) are dropped here.
        _listEnemys.RemoveAll(listed => listed == null);

        if (enemy != null && !_listEnemys.Contains(enemy))
        {
            _listEnemys.Add(enemy);
        }
    }

    public static void Unregister(ActorLogicEnemy enemy)
    {
        _listEnemys.Remove(enemy);
    }

    /// <summary>
    /// Finds the first live boss; returns false and leaves boss as it was when there is none.
    /// </summary>
    public static bool FindBoss(ref ActorLogicEnemy boss)
    {
        for (int i = 0; i < _listEnemys.Count; i++)
        {
            ActorLogicEnemy enemy = _listEnemys[i];
            if (enemy != null && enemy._pIsBoss && enemy._pIsAlive)
            {
                boss = enemy;
                return true;
            }
        }
        return false;
    }
    #endregion Public_Methods
}

using UnityEngine;

/// <summary>
/// A nommie in the play area (MergeManager makes one under "Nommers" for each nommie on the board).
/// While the level or its boss is on it walks at its monster's move speed to the nearest live fruit or boss
/// in play and, once beside it, bites it every BITE_INTERVAL seconds with its attack strength. A
/// bite pays the health it took times the enemy's gold per hit point, a kill adds the enemy's gold
/// on death, both times the nommie's currency multiplier.
/// </summary>
public class ActorLogicMonster : MirevexActor.ActorLogicBase
{
    private const string DEBUG_LOG_PREFIX = "[ActorLogicMonster] ";

    private const float BITE_RANGE = 0.5f;
    private const float BITE_INTERVAL = 0.5f;

    [SerializeField]
    private int _monsterLevel;

    private ActorLogicEnemy _target;
    private float _timerBite;

    #region MonoBehaviour
    private void Update()
    {
        Monster monster = GameData._pInstance.GetMonster(_monsterLevel);
        if (monster == null || ControllerWaves._pInstance == null || !(ControllerWaves._pInstance._pLevelActive || ControllerBoss._pIsBossActive))
        {
            return;
        }

        if (_target == null || !_target._pIsAlive || !_target._pIsInPlay)
        {
            _target = FindNearestEnemy();
            if (_target == null)
            {
                return;
            }
        }

        Vector3 targetPos = new Vector3(_target._pPosition.x, transform.position.y, _target._pPosition.z);
        if (Vector3.Distance(transform.position, targetPos) > BITE_RANGE)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, monster._pMoveSpeed * Time.deltaTime);
            return;
        }

        _timerBite -= Time.deltaTime;
        if (_timerBite <= 0f)
        {
            _timerBite = BITE_INTERVAL;
            Bite(_target, monster);
        }
    }
    #endregion MonoBehaviour

    #region Private_Methods
    private ActorLogicEnemy FindNearestEnemy()
    {
        ActorLogicEnemy nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (ActorLogicEnemy enemy in ActorDataEnemy._pListEnemys)
        {
            if (enemy == null || !enemy._pIsAlive || !enemy._pIsInPlay)
            {
                continue;
            }

            float distance = Vector3.Distance(transform.position, enemy._pPosition);
            if (distance < nearestDistance)
            {
                nearest = enemy;
                nearestDistance = distance;
            }
        }
        return nearest;
    }

    private void Bite(ActorLogicEnemy target, Monster monster)
    {
        Enemy enemy = GameData._pInstance.GetEnemy(target._pEnemyIndex, target._pIsBoss);
        float healthBefore = target._pHealth;
        target.TakeDamage(monster._pAttackStrength, target._pPosition, target._pPosition - transform.position, _pActorId, false);
        if (enemy == null)
        {
            return;
        }

        double gold = (healthBefore - target._pHealth) * enemy._pGoldPerHp;
        if (!target._pIsAlive)
        {
            Debug.Log(DEBUG_LOG_PREFIX + gameObject.name + " ate " + target.gameObject.name);
            gold += enemy._pGoldOnDeath;
        }
        ControllerCurrency.CoinsAdd(gold * monster._pCurrencyMultiplier, eEventReasonCurrencySoftGain.GAMEPLAY, eEventCurrencyType.FREE);
    }
    #endregion Private_Methods
}

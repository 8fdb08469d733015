using UnityEngine;

namespace _Scripts._Screens
{
    /// <summary>
    /// The monsters (nommies) on the board: the active objects under ControllerWaves' "Nommers".
    /// </summary>
    public static class ActorDataMonster
    {
        #region Public_Methods
        /// <summary>
        /// How many monsters are on the board: every active object directly under "Nommers".
        /// </summary>
        public static int CountMonsters()
        {
            Transform monstersTransform = ControllerWaves._pMonstersParentTrans;
            if (monstersTransform == null)
            {
                return 0;
            }

            int count = 0;
            foreach (Transform child in monstersTransform)
            {
                if (child.gameObject.activeSelf)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The mean position of the active monsters; Vector3.zero when there are none.
        /// </summary>
        public static Vector3 GetAverageMonsterPosition()
        {
            Transform monstersTransform = ControllerWaves._pMonstersParentTrans;
            if (monstersTransform == null)
            {
                return Vector3.zero;
            }

            Vector3 sum = Vector3.zero;
            int count = 0;
            foreach (Transform child in monstersTransform)
            {
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }
                sum += child.position;
                count++;
            }

            if (count == 0)
            {
                return Vector3.zero;
            }
            return sum / count;
        }
        #endregion Public_Methods
    }
}

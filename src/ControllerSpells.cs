using System.Collections.Generic;
using UnityEngine;

namespace DataBlueprints
{
    /// <summary>
    /// Spells are timed buffs: a spell is active while its end time (in game time) lies in the
    /// future. No spell has been cast until an end time is recorded, so all start inactive.
    /// </summary>
    public static class ControllerSpells
    {
        public enum eSpells
        {
            SPAWN_RATE = 0,
            HARVEST_TIME,
        }

        private static readonly Dictionary<eSpells, float> _spellEndTimes = new Dictionary<eSpells, float>();

        #region Public_Methods
        public static bool IsSpellActive(eSpells spell)
        {
            float endTime;
            if (!_spellEndTimes.TryGetValue(spell, out endTime))
            {
                return false;
            }

            return endTime > Time.time;
        }
        #endregion Public_Methods
    }
}

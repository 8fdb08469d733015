namespace DataBlueprints
{
    /// <summary>
    /// The timed spell buffs the fruit spawning asks about.
    /// </summary>
    public static class ControllerSpells
    {
        public enum eSpells
        {
            SPAWN_RATE = 0,
            HARVEST_TIME,
        }

        #region Public_Methods
        public static bool IsSpellActive(eSpells spell)
        {
            return false; // no spell is ever active: nothing in the game casts one
        }
        #endregion Public_Methods
    }
}

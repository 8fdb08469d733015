// Stand-in for the haptics plugin's HapticManager: logs each vibration asked for.
using UnityEngine;

public static class HapticManager
{
    const string DEBUG_LOG_PREFIX = "[HapticManager] ";

    public static void DoHaptic(eHapticType type)
    {
        Debug.Log(DEBUG_LOG_PREFIX + "Haptic " + type);
    }
}

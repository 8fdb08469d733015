// Stand-in for the haptics plugin's eHapticType: the kinds of vibration.
public enum eHapticType
{
    LIGHT_IMPACT
}

// Stand-in for the maker's debug menu button: a label and the action a press runs.
using System;

public class MirevexDebugMenuButton
{
    readonly string _label;
    readonly Action _onPress;

    public string _pLabel { get { return _label; } }

    public MirevexDebugMenuButton(MirevexDebugMenu menu, string label, Action onPress)
    {
        _label = label;
        _onPress = onPress;
    }

    #region Public_Methods

    public void Press()
    {
        if (_onPress != null)
            _onPress();
    }

    #endregion
}

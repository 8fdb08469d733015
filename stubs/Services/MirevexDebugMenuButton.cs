// Stand-in for the maker's debug menu button: a label and the action a press runs.
using System;

public class MirevexDebugMenuButton
{
    readonly MirevexDebugMenu _menu;
    readonly string _label;
    readonly Action _onPress;

    public MirevexDebugMenu _pMenu { get { return _menu; } }
    public string _pLabel { get { return _label; } }

    public MirevexDebugMenuButton(MirevexDebugMenu menu, string label, Action onPress)
    {
        _menu = menu;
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

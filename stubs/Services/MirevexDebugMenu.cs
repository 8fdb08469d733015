// Stand-in for the maker's debug menu: a named list of buttons.
using System.Collections.Generic;

public class MirevexDebugMenu
{
    readonly string _name;
    readonly List<MirevexDebugMenuButton> _buttons = new List<MirevexDebugMenuButton>();

    public string _pName { get { return _name; } }
    public IList<MirevexDebugMenuButton> _pButtons { get { return _buttons.AsReadOnly(); } }

    public MirevexDebugMenu(string name)
    {
        _name = name;
    }

    #region Public_Methods

    public void AddButton(MirevexDebugMenuButton button)
    {
        if (button != null)
            _buttons.Add(button);
    }

    #endregion
}

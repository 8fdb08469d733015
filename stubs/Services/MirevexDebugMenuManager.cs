// Stand-in for the maker's debug menu manager: keeps the registered root menus; the stand-in-only Press runs a button by name, as a tester's tap would.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MirevexDebugMenuManager
{
    const string DEBUG_LOG_PREFIX = "[MirevexDebugMenuManager] ";

    static readonly List<MirevexDebugMenu> _rootMenus = new List<MirevexDebugMenu>();

    #region Public_Methods

    /// <summary>
    /// A menu registered under the name of one already there replaces it.
    /// </summary>
    public static void RegisterRootDebugMenu(MirevexDebugMenu menu)
    {
        if (menu == null)
            return;

        MirevexDebugMenu old = FindMenu(menu._pName);
        if (old != null)
            _rootMenus.Remove(old);

        _rootMenus.Add(menu);
        Debug.Log(DEBUG_LOG_PREFIX + "Registered menu " + menu._pName + " (" + menu._pButtons.Count + " buttons)");
    }

    /// <summary>
    /// Stand-in only: presses the button of that label in the menu of that name (case and '_' for
    /// ' ' do not matter). Returns false when there is no such button.
    /// </summary>
    public static bool Press(string menuName, string buttonLabel)
    {
        MirevexDebugMenu menu = FindMenu(menuName);
        if (menu == null)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "No menu " + menuName + "; menus: " + string.Join(", ", _rootMenus.ConvertAll(m => m._pName)));
            return false;
        }

        foreach (MirevexDebugMenuButton button in menu._pButtons)
        {
            if (SameName(button._pLabel, buttonLabel))
            {
                Debug.Log(DEBUG_LOG_PREFIX + "Pressing " + menu._pName + " / " + button._pLabel);
                button.Press();
                return true;
            }
        }

        List<string> labels = new List<string>();
        foreach (MirevexDebugMenuButton button in menu._pButtons)
            labels.Add(button._pLabel);
        Debug.LogWarning(DEBUG_LOG_PREFIX + "No button " + buttonLabel + " in " + menu._pName + "; buttons: " + string.Join(", ", labels));
        return false;
    }

    #endregion

    #region Private_Methods

    static MirevexDebugMenu FindMenu(string name)
    {
        return _rootMenus.Find(m => SameName(m._pName, name));
    }

    static bool SameName(string a, string b)
    {
        return a != null && b != null && string.Equals(a.Replace('_', ' '), b.Replace('_', ' '), StringComparison.OrdinalIgnoreCase);
    }

    #endregion
}

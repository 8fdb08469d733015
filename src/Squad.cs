using System;

/// <summary>
/// A squad of actors: how many members it has now (counted live by its owner) against the most it
/// may hold.
/// </summary>
public class Squad
{
    private readonly string _name;
    private readonly Func<int> _countMembers;
    private readonly int _maxMembers;

    public Squad(string name, Func<int> countMembers, int maxMembers)
    {
        _name = name;
        _countMembers = countMembers;
        _maxMembers = maxMembers;
    }

    #region Properties
    public string _pName { get { return _name; } }
    public int _pNumMembers { get { return _countMembers(); } }
    public int _pMaxMembers { get { return _maxMembers; } }
    public bool _pIsFull { get { return _pNumMembers >= _maxMembers; } }
    #endregion Properties
}

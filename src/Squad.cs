using System;

/// <summary>
/// A squad of actors: how many members it has now (counted live by its owner) against the most it
/// may hold.
/// </summary>
public class Squad
{
    private readonly Func<int> _countMembers;
    private readonly int _maxMembers;

    public Squad(Func<int> countMembers, int maxMembers)
    {
        _countMembers = countMembers;
        _maxMembers = maxMembers;
    }

    #region Properties
    public int _pNumMembers { get { return _countMembers(); } }
    public bool _pIsFull { get { return _pNumMembers >= _maxMembers; } }
    #endregion Properties
}

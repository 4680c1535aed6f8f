/*
 * Serializable account record holding a guest flag, a user id and a list of ord user ids.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AccountData
{
    public bool _isGuest;
    public string _userId;
    public List<string> _ordUserIds;
}

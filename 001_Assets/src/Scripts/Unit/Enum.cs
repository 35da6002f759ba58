using System;
using UnityEngine;

[System.Serializable]
public enum UnitDataBranchType
{

    Unit,
    Tower,
    Magic,
    Any,
    Terrain,

}

/// <summary>
/// Village Type Enum (int)
/// </summary>
[System.Serializable]
public enum VillageType
{

    Village,
    Castle

}

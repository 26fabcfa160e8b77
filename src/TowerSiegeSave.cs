/*
 * Serializable save record tying a siege of a given type to a tower id.
 */
using System;

[Serializable]
public class TowerSiegeSave
{
    public int id;
    public SiegeType type;
    public int towerId;
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A fixed army: its lines of enemies, each with its type and count.
/// </summary>
public class EnemyArmyData : ScriptableObject
{
    public List<EnemyLineData> lines = new List<EnemyLineData>();
}

/*
 * Asset describing one enemy squad: its type, total agent count, and agents per line.
 */
using UnityEngine;

public class EnemyLineData : ScriptableObject
{
    public AgentType enemyType;
    public float distBetweenAgents = 1f;
    public int agentsInLine = 4;
    public int agentsCount = 4;
}

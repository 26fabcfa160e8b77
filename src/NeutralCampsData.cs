/*
 * Serializable save records for agents. The three ids default to -1 when there is no wall position
 * or picked enemy, and neutral agents also store their spawn, cell and boss leave timer.
 */
using System;
using UnityEngine;

[Serializable]
public class NeutralSave : AgentSave
{
    public int spawnID;
    public int cellID;
    public float currentBossLeaveTime;
}
[Serializable]
public class AgentSave
{
    public int id;
    public AgentType type;
    public Vector3Ser position;
    public float rotation;
    public bool dead;
    public float health;
    public bool needMoveToTarget;
    public Vector3Ser destination;
    public int finalTargetWallPositionId = -1;
    public int onWallPositionId = -1;
    public int userPickEnemyId = -1;
    public bool attackEnemyFromUserPick;
    public Vector3Ser userPickEnemyLasyPos;
}

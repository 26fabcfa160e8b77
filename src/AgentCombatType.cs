public enum AgentCombatType
{
    MELEE_COMBAT,
    RANGED_COMBAT
}

public enum AgentType
{
    ANCIENT_ARCHER,
    ARCHER,
    CATAPULT,
    KNIGHT,
    KNIGTS2H,
    LADDER,
    RAM,
    SIEGE_TOWER,
    SPEARMAN
}

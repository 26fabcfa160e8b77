/// <summary>
/// Kinds of spot around a building, matched against a spot's type.
/// </summary>
public enum NearBuildingPositionType
{
    LADDER,
    RAM,
    SIEGE_TOWER,
    AGENT
}

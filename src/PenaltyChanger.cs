/// <summary>
/// Placeholder for the path penalty settings a ladder carries; no member of it is used.
/// </summary>
public class PenaltyChanger
{
}

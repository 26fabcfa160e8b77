/// <summary>
/// Placeholder for the icon a unit or siege shows in the GUI; no art is drawn here.
/// </summary>
public class IconRendererObject
{
}

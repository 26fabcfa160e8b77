/// <summary>
/// Serializable gold, stone and wood amounts, edited through PriceHolder in the inspector.
/// </summary>
[System.Serializable]
public class PriceData
{
    public float gold;
    public float stone;
    public float wood;
}

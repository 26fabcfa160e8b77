/// <summary>
/// A serializable holder of three floats named x, y and z.
/// </summary>
[System.Serializable]
public class Vector3Ser
{
    public float x;
    public float y;
    public float z;
}

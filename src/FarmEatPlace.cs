using UnityEngine;

/// <summary>
/// A trough of a farm where one animal eats at a time.
/// </summary>
public class FarmEatPlace : MonoBehaviour
{
    public bool isFree { get; set; } = true;
    public Vector3 position { get { return transform.position; } }
}

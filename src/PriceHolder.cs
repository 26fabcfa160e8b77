/*
 * Lets a game object carry a price set in the inspector.
 */
using UnityEngine;

public class PriceHolder : MonoBehaviour
{
    [SerializeField]
    PriceData m_price = new PriceData();

    public PriceData price { get { return m_price; } }
}

/*
 * Holds the siege type, icon and price of an unbuilt siege, and shows or hides its selection
 * outline. OnEnable caches the price and the selectable component, so it must run before
 * buildingTime, Select or Deselect are used.
 */
using UnityEngine;

public class NotBuildedSiege : MonoBehaviour
{
    [SerializeField] SiegeType m_type;

    [SerializeField] IconRendererObject m_icon = null;

    PriceData m_price;

    SelectableObject m_selectableObj;

    void OnEnable()
    {
        m_price = GetComponent<PriceHolder>().price;

        m_selectableObj = GetComponent<SelectableObject>();
    }
    /// <summary>
    /// Stone counts four times as heavily as gold or wood: gold 100, wood 40 and stone 10 give 5 +
    /// 2 + 2 = 9.
    /// </summary>
    public float buildingTime { get { return m_price.gold / 20f + m_price.wood / 20f + m_price.stone / 5f; } }

    public void Select()
    {
        m_selectableObj.ShowOutline(true);
    }
    public void Deselect()
    {
        m_selectableObj.ShowOutline(false);
    }

    public SiegeType type { get { return m_type; } }

    public IconRendererObject icon { get { return m_icon; } }
}

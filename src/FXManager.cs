using UnityEngine;

public class FXManager : MonoBehaviour
{
    static FXManager s_instance;

    [SerializeField]
    GameObject m_fxPrefab;

    public static FXManager instance { get { return s_instance; } }

    void OnEnable()
    {
        s_instance = this;
    }

    public GameObject CreateFX(FX_TYPE type, Vector3 position)
    {
        GameObject fx = Instantiate(m_fxPrefab, position, Quaternion.identity);
        fx.name = type.ToString();
        Debug.Log("FX " + type + " at " + position);
        return fx;
    }
}

/*
 * Scene singleton that spawns effects; every FX_TYPE uses the same prefab, named after the type
 * and placed unrotated at the given position.
 */
using UnityEngine;

public class FXManager : MonoBehaviour
{
    private static FXManager m_instance;

    [SerializeField]
    GameObject m_fxPrefab;

    public static FXManager instance => m_instance;

    void OnEnable()
    {
        // The most recently enabled instance becomes the one used.
        m_instance = this;
    }

    public GameObject CreateFX(FX_TYPE type, Vector3 position)
    {
        GameObject fx = Instantiate(m_fxPrefab, position, Quaternion.identity);
        fx.name = type.ToString();
        Debug.Log("FX " + type + " at " + position);
        return fx;
    }
}

using UnityEngine;

/// <summary>
/// The body left where a unit died: it takes the pose of the model and is thrown by the last blow.
/// </summary>
public class Ragdoll : MonoBehaviour
{
    [SerializeField]
    float m_lifeTime = 10f;
    [SerializeField]
    float m_hitForce = 200f;

    public void Init(DamageData damageData, string clipName, float animationTime, float scale)
    {
        transform.localScale = Vector3.one * scale;
        Debug.Log("Ragdoll at " + transform.position + " posed from " + clipName + " at " + animationTime.ToString("0.00") + " s");

        if (damageData != null && damageData.direction != Vector3.zero)
            GetComponent<Rigidbody>().AddForceAtPosition(damageData.direction * m_hitForce, damageData.position);
        Destroy(gameObject, m_lifeTime);
    }
}

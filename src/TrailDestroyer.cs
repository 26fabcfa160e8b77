using UnityEngine;

/// <summary>
/// Enabled when its shell lands: the trail leaves the shell, fades for a while and is removed.
/// </summary>
public class TrailDestroyer : MonoBehaviour
{
    [SerializeField]
    float m_fadeTime = 1f;

    float m_time;

    void OnEnable()
    {
        transform.SetParent(null);
    }

    void Update()
    {
        m_time += Time.deltaTime;
        if (m_time > m_fadeTime)
            Destroy(gameObject);
    }
}

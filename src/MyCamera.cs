/*
 * Hands out the serialized camera through a static instance, which is set by the last enabled one.
 */
using UnityEngine;

public class MyCamera : MonoBehaviour
{
    private static MyCamera m_instance;

    [SerializeField]
    Camera m_camera;

    public static MyCamera instance => m_instance;
    public Camera camera { get { return m_camera; } }

    void OnEnable()
    {
        m_instance = this;
    }
}

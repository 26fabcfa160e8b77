using UnityEngine;

public class MyCamera : MonoBehaviour
{
    static MyCamera s_instance;

    [SerializeField]
    Camera m_camera;

    public static MyCamera instance { get { return s_instance; } }
    public Camera camera { get { return m_camera; } }

    void OnEnable()
    {
        s_instance = this;
    }
}

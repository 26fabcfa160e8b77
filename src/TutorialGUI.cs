using UnityEngine;

public class TutorialGUI : MonoBehaviour
{
    static TutorialGUI s_instance;

    TutorialStage m_stage;

    public static TutorialGUI instance { get { return s_instance; } }
    public TutorialStage stage { get { return m_stage; } }

    void OnEnable()
    {
        s_instance = this;
    }

    public void SetStage(TutorialStage stage)
    {
        m_stage = stage;
        m_stage.Begin();
    }
}

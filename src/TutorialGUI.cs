/*
 * A scene singleton holding the current tutorial stage and beginning each stage as it is set; a
 * null stage throws.
 */
using UnityEngine;

public class TutorialGUI : MonoBehaviour
{
    private static TutorialGUI m_instance;

    TutorialStage m_stage;

    public static TutorialGUI instance => m_instance;
    public TutorialStage stage { get { return m_stage; } }

    void OnEnable()
    {
        m_instance = this;
    }

    public void SetStage(TutorialStage stage)
    {
        m_stage = stage;
        m_stage.Begin();
    }
}

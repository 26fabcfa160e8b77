/*
 * Base tutorial stage whose Begin logs the runtime type's name.
 */
using UnityEngine;

public class TutorialStage
{
    public virtual void Begin()
    {
        Debug.Log("Tutorial stage: " + GetType().Name);
    }
}

/*
 * A walk task for wild animals: it clears the base move's run-on-enter flag, plays the walk clip,
 * and sends the animal to a point from GetRandomPoint.
 */
using UnityEngine;

/// <summary>
/// Walks an animal to a random point of its spawner.
/// </summary>
public class AnimalWalk : Move
{
    public static new AnimalWalk Instance()
    {
        return new AnimalWalk();
    }

    public AnimalWalk()
    {
        m_playRunAnimOnEnter = false;
    }

    public override void Enter(BaseAgent baseAgent)
    {
        base.Enter(baseAgent);
        baseAgent.PlayWalkAnim();
        baseAgent.SetTargetPos(ChooseTarget((WildAnimal)baseAgent), true);
    }

    /// <summary>
    /// Virtual so subclasses can pick another target; this one logs visibility and takes a random
    /// point.
    /// </summary>
    protected virtual Vector3 ChooseTarget(WildAnimal animal)
    {
        Debug.Log(animal.name + " walks" + (animal.HaveCondition(Conditions.ANIMAL_VISIBLE) ? "" : " out of view"));
        return animal.GetRandomPoint();
    }
}

/*
 * Hands a pushed-back agent over to physics. Enter adds a rigid body, applies the push force, and
 * stops navigation from moving or turning the agent. Update waits until the agent is on the
 * ground. Exit returns control to navigation, stops the agent in place, removes the body and
 * clears PUSHED_BACK.
 */
using UnityEngine;

public class InPhysicsSimulation : BaseTask
{
    float m_time;
    Vector3 m_force;

    float m_explotionForce;
    Vector3 m_explotionPos;
    float m_explotionRadius;

    public static InPhysicsSimulation Instance()
    {
        return new InPhysicsSimulation();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        Agent agent = (Agent)baseAgent;
        agent.CreateRigidBody();
        agent.rigidBody.AddForce(agent.pushBackForce);

        agent.navAI.updatePosition = false;
        agent.navAI.updateRotation = false;
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        if (((Agent)baseAgent).OnTheGround())
            return TaskStatus.COMPLETED;

        return TaskStatus.NOT_COMPLETED;
    }

    public override void Exit(BaseAgent baseAgent)
    {
        Agent agent = (Agent)baseAgent;
        agent.navAI.updatePosition = true;
        agent.navAI.updateRotation = true;
        agent.StopInPosition();

        agent.DestroyRigidBody();
        agent.RemoveCondition(Conditions.PUSHED_BACK);
    }
}

/*
 * Links an agent to a siege formation in a single step. An instantSiege, when set, is used and
 * then reset. Otherwise the siege in radius that has a formation and the fewest linked agents is
 * chosen, and ties go to the earlier one in the list. If no siege qualifies nothing is linked, yet
 * Update still completes.
 */
using UnityEngine;

public class PickSiegeFormation : BaseTask
{
    public static PickSiegeFormation Instance()
    {
        return new PickSiegeFormation();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        var agent = baseAgent as Agent;
        if (agent.instantSiege != null)
        {
            agent.instantSiege.AddLinkedAgent(agent);
            agent.ResetInstantSiege();
        }
        else
        {
            SiegeBase siegeToUse = null;
            foreach(var siege in agent.siegesInRadius)
            {
                if (siege.linkedAgentFormation == null)
                {
                    continue;
                }
                if(siegeToUse == null || siege.linkedAgentCount < siegeToUse.linkedAgentCount)
                {
                    siegeToUse = siege;
                }
            }
            if(siegeToUse != null)
            {
                siegeToUse.AddLinkedAgent(agent);
            }
        }
        
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        return TaskStatus.COMPLETED;
	}

}

/*
 * Hunter variant of the ranged-attack wait that adds no behaviour.
 */
using UnityEngine;

public class HunterWaitRangedAttack : WaitRangedAttack
{

    public static HunterWaitRangedAttack Instance()
    {
        return new HunterWaitRangedAttack();
    }
}

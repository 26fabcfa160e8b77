/*
 * Hunter variant of the ranged attack that adds no behaviour.
 */
using UnityEngine;

public class HunterRangedAttack : RangedAttack
{
    public static HunterRangedAttack Instance()
    {
        return new HunterRangedAttack();
    }
}

using UnityEngine;

/// <summary>
/// The town's catapult: its attack throws a shell that lands on its enemy.
/// </summary>
public class Catapult : Agent
{
    [SerializeField]
    float m_damageRadius = 4f;

    public float damageRadius { get { return m_damageRadius; } }

    public void AttackAnim()
    {
        m_unityAnimator.SetTrigger("attack");
        CatapultaShell shell = Instantiate(m_arrowPrefab, arrowStartPosition, transform.rotation).GetComponent<CatapultaShell>();
        shell.SetCatapult(this);
        shell.Launch(this, GetArrowShotForce(true, 0f));
        Debug.Log(name + " throws a shell at " + enemy.name);
    }

    /// <summary>
    /// The shell is already on its way; the end of the throw only ends the attack.
    /// </summary>
    public override void EndRangedAttack()
    {
        AddCondition(Conditions.ATTACK_ENDED);
    }
}

/*
 * Wandering animal agent owned by a WildAnimalSpawner. It registers with Game while enabled and
 * runs an AnimalBehavior. Each Think marks whether it is inside the camera view before the base
 * schedule logic runs. Any hit kills it and removes it from its spawner.
 */
using UnityEngine;
using Pathfinding;
using Pathfinding.RVO;
using System;
using Drawing;

public class WildAnimal : BaseAgent
{
    public enum AnimalStateType
    {
        WALK,
        EAT,
        STAND,
        SLEEP
    }

    [SerializeField]
    private bool m_canSleep = false;
    [SerializeField]
    protected AnimalType m_animalType;

    public override Vector3 speed { get { return m_navAI.velocity; } }
    public NavAI richAI { get => m_navAI; }
    public MapCell cell { get => m_spawner.cell; }
    public AnimalType animalType { get => m_animalType; }
    public bool canSleep { get => m_canSleep; }

    bool m_needUpdate = true;
    bool m_needCheckPath = false;

    WildAnimalSpawner m_spawner = null;




    public override void OnEnable()
    {
        m_needHealthbar = false;
        base.OnEnable();
        // Set on the field directly, so NavAI's auto-repath flag, which the base enable turned
        // off, changes only when UpdateUseAutoRepath or the needAutoRepath setter runs.
        m_needAutoRepath = true;

        m_aiBehavior = new AnimalBehavior();
        m_aiBehavior.Init(this);
        Think();
        if(GetComponent<RVOController>() != null)
        {
            // A random RVO priority between 0.1 and 1 varies which animal yields when two meet.
            GetComponent<RVOController>().priority = UnityEngine.Random.Range(0.1f, 1f);
        }
        // Paired with RemoveAnimal in OnDisable.
        Game.instance.AddAnimal(this);
    }

    private void OnDisable()
    {
        Game.instance.RemoveAnimal(this);
    }

    protected override void Think()
    {
        // Visible means both viewport x and y lie in 0 to 1; an x of 1.2 marks the animal as not
        // visible.
        Vector3 animalViewPort = MyCamera.instance.camera.WorldToViewportPoint(transform.position);
        if (animalViewPort.x >= 0 && animalViewPort.x <= 1 && animalViewPort.y >= 0 && animalViewPort.y <= 1)
        {
            RemoveCondition(Conditions.ANIMAL_NOT_VISIBLE);
            AddCondition(Conditions.ANIMAL_VISIBLE);
        }
        else
        {
            RemoveCondition(Conditions.ANIMAL_VISIBLE);
            AddCondition(Conditions.ANIMAL_NOT_VISIBLE);
        }

        base.Think();
    }
    


    protected override void Update()
    {
        // With m_needUpdate false, both thinking and behaviour updates stop.
        if (!m_needUpdate)
            return;

        base.Update();
    }

    public override void TakeDamage(DamageData damageData)
    {
        // The damage amount is ignored and the first hit kills. The dead check keeps later hits
        // from removing the animal from its spawner a second time.
        if (dead)
        {
            return;
        }
        Die();
        m_spawner.RemoveAnimal(this);
    }


    ///////////////////////////////////////////////////////////////////////////
    /// WildAnimal
    ///////////////////////////////////////////////////////////////////////////
    public void SetSpawner(WildAnimalSpawner spawner)
    {
        m_spawner = spawner;
    }
    
    public void PlayWalkAnim(bool val)
    {
    }

    public void PlayEatAnim()
    {
        m_animator.PlayAnim(AgentAnimationType.EAT, 0f, 1f, 0.25f);
    }

    public void PlayGoToSleepAnim()
    {
        m_animator.PlayAnim(AgentAnimationType.GO_TO_SLEEP, 0f, 1f, 0.25f);
    }

    public void PlaySleepAnim()
    {
        m_animator.PlayAnim(AgentAnimationType.SLEEP, 0f, 1f, 0.25f);
    }

    public virtual Vector3 GetRandomPoint()
    {
        return m_spawner.GetRandomPoint();
    }

    /// <summary>
    /// Turns about the world up axis by angle * deltaTime * 10 degrees (30 at deltaTime 0.02 gives
    /// 6) and returns the angle to the aim.
    /// </summary>
    public float RotateTowardsAim(Vector3 aim)
    {
        Vector3 v = transform.TransformVector(Vector3.forward);
        var angle = HandyFunctions.AngleBetweenVector3(aim, v);
        transform.Rotate(new Vector3(0f, 1f, 0f), angle * Time.deltaTime * 10f);

        return angle;
    }
}

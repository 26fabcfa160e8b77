/*
 * Farm animal logic on top of the wild-animal agent. Condition flags record whether the animal has
 * a farm, stands inside it and may eat, and Think updates them before the base schedule logic
 * runs. Eat places are claimed and released by toggling their isFree flag.
 */
using UnityEngine;
using Pathfinding.RVO;

public class Animal : WildAnimal
{
    private FarmEatPlace m_eatPlace = null;
    private float m_eatTime; 

    private Farm m_farm = null;
    public Farm farm { get { return m_farm;}  }

    public FarmEatPlace eatPlace { get { return m_eatPlace; } }
    
    

    public override void OnEnable()
    {
        base.OnEnable();
        ResetEatTime();
     
    }

    public void SetFarm(Farm farm)
    {
        m_farm = farm;
        // Assigning null also clears ANIMAL_INSIDE_FARM, so Think never treats a farmless animal
        // as inside a farm.
        if (m_farm != null)
        {
            AddCondition(Conditions.ANIMAL_HAVE_FARM);
        }
        else
        {
            RemoveCondition(Conditions.ANIMAL_HAVE_FARM);
            RemoveCondition(Conditions.ANIMAL_INSIDE_FARM);
        }
    }

    protected override void Think()
    {
        // Coming within 3 units of the farm sets the inside flag once and lets the farm check
        // whether its whole herd has arrived.
        if (m_farm != null && !HaveCondition(Conditions.ANIMAL_INSIDE_FARM) && Vector3.Distance(position, m_farm.position) < 3f)
        {
            AddCondition(Conditions.ANIMAL_INSIDE_FARM);
            m_farm.CheckIfAllAnimalsInsideFarm();
        }

        m_eatTime -= Time.deltaTime;
        if (m_eatTime < 0f)
        {
            // Outside a farm, eating is allowed as soon as the timer runs out; inside, only while
            // a free eat place exists.
            if (!HaveCondition(Conditions.ANIMAL_INSIDE_FARM))
            {
                AddCondition(Conditions.ANIMAL_CAN_EAT);
            }
            else
            {
                if (m_farm.GetFreeEatPlace() != null)
                {
                    AddCondition(Conditions.ANIMAL_CAN_EAT);
                }
            }

        }
        else
        {
            RemoveCondition(Conditions.ANIMAL_CAN_EAT);
        }

        base.Think();
    }

    public void SetEatPlace(FarmEatPlace place)
    {
        FreeEatPlace();
        m_eatPlace = m_farm.GetFreeEatPlace();
        if (m_eatPlace != null)
        {
            m_eatPlace.isFree = false;
        }
    }
    public void FreeEatPlace()
    {
        if (m_eatPlace != null)
        {

            m_eatPlace.isFree = true;
            m_eatPlace = null;
        }
    }
    public void ResetEatTime()
    {
        // The integer overload excludes its maximum, so the timer is a whole 12 to 16 seconds.
        m_eatTime = Random.Range(12, 17);
        RemoveCondition(Conditions.ANIMAL_CAN_EAT);
    }

}

public class Sheep : Animal { }

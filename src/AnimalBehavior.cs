/// <summary>
/// The animal's schedules. A farm animal walks in, then roams around the farm and eats at a free
/// eat place when its timer allows; a wild animal sleeps at night if it can, walks to random points
/// of its spawner, eats and stands.
/// </summary>
public class AnimalBehavior : BaseAIBehavior
{
    static readonly Conditions[] NONE = new Conditions[0];
    static readonly Conditions[] HURT = { Conditions.DEAD };

    public AnimalBehavior()
    {
        AddMainInterruption(ScheduleId.DEAD, new[] { Conditions.DEAD }, NONE, AnimalDead.Instance());
        AddSchedule(ScheduleId.ANIMAL_FARM_EAT, new[] { Conditions.ANIMAL_INSIDE_FARM, Conditions.ANIMAL_CAN_EAT }, HURT, AnimalGoToEatPlace.Instance(), AnimalEat.Instance());
        AddSchedule(ScheduleId.ANIMAL_FARM_WANDER, new[] { Conditions.ANIMAL_INSIDE_FARM }, new[] { Conditions.DEAD, Conditions.ANIMAL_CAN_EAT }, AnimalWalk.Instance(), AnimalStand.Instance());
        AddSchedule(ScheduleId.ANIMAL_GO_TO_FARM, new[] { Conditions.ANIMAL_HAVE_FARM }, new[] { Conditions.DEAD, Conditions.ANIMAL_INSIDE_FARM }, AnimalGoToFarm.Instance());
        AddSchedule(ScheduleId.ANIMAL_WANDER, NONE, HURT, AnimalSleep.Instance(), AnimalWalk.Instance(), AnimalEat.Instance(), AnimalStand.Instance());
    }
}

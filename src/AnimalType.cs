public enum AnimalType
{
    NONE
}

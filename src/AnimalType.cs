public enum AnimalType
{
    DEER,
    SHEEP
}

public enum AnimalType
{
    DEER,
    BOAR,
    SHEEP
}

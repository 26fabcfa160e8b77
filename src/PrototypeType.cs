public enum PrototypeType
{
    PEON,
    ORC,
    ARCHER,
    ANIMAL
}

public enum PrototypeType
{
    PEON
}

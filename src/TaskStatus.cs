/// <summary>
/// One task update's result: still running, completed or failed.
/// </summary>
public enum TaskStatus
{
    NOT_COMPLETED,
    COMPLETED,
    FAILED
}

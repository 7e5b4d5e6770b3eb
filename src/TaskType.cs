/// <summary>
/// Daily task ids, the keys of TaskData.
/// </summary>
public class TaskType
{
    public const int WIN_LEVEL = 2;
    public const int USE_PROP = 3;
    public const int KILL_MONSTER = 4;
}

/// <summary>
/// Once-a-day offer to try a locked hero in the next level.
/// </summary>
public class RoleTrialWindow : UIWindowBase
{
    public override void OnOpen()
    {
        throw new System.NotImplementedException("issue D");
    }
}

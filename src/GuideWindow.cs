/// <summary>
/// The tutorial's mask, finger and tips.
/// </summary>
public class GuideWindow : FrameWork.GuideSystem.GuideWindowBase
{
    public void ShowMask(bool show)
    {
        throw new System.NotImplementedException("issue E");
    }

    public void ClearTips()
    {
        throw new System.NotImplementedException("issue E");
    }
}

/// <summary>
/// The tutorial's mask, finger and tips.
/// </summary>
public class GuideWindow : FrameWork.GuideSystem.GuideWindowBase
{
    /// <summary>
    /// The dark layer over the screen; only objects raised by SetGuideMode stay above it.
    /// </summary>
    public void ShowMask(bool show)
    {
        SetActive("mask", show);
    }

    /// <summary>
    /// Hides the finger, the slide hint and the tap sign.
    /// </summary>
    public void ClearTips()
    {
        SetActive("finger", false);
        SetActive("EFX_ui_shoushi", false);
        SetActive("click", false);
    }
}

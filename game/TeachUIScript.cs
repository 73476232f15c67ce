using UIFrame;

/// <summary>
/// Prototype tutorial form, shown as UIDefine.TeachUI by TeachingCheckPoint. Its pages are prefab
/// content, so there is nothing to switch here.
/// </summary>
public class TeachUIScript : BaseUIForm
{
    public void ShowTeaching(int step)
    {
    }
}

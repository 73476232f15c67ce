using UIFrame;

/// <summary>
/// Prototype title form, shown as UIDefine.TitleUI; UIMoveImage asks it every frame to follow the
/// character. Its slider is prefab content, so there is nothing to move here.
/// </summary>
public class TitleUIScript : BaseUIForm
{
    public void UpdateSlider()
    {
    }
}

/// <summary>
/// Constants of the prototype scripts (tags and PlayerPrefs keys), beside ProjectDefine.
/// </summary>
public static class GameConst
{
    /// <summary>
    /// Tag of hero objects.
    /// </summary>
    public static readonly string TagHero = "Hero";

    /// <summary>
    /// PlayerPrefs key set to 1 once the tutorial checkpoint has run.
    /// </summary>
    public static readonly string TeachingKey = "TeachingKey";
}

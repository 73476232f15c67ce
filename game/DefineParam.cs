/// <summary>
/// Names of the Language.xml sets and ids of the texts looked up through LanguageMgr.Get.
/// </summary>
public static class DefineParam
{
    /// <summary>
    /// Set keys in Language.xml (the name is a leftover: no CSV is read).
    /// </summary>
    public static class E_LANGUAGE_CSV
    {
        public const string tip = "tip";
        public const string ui = "ui";
    }

    /// <summary>
    /// Element ids in the "ui" set.
    /// </summary>
    public enum E_UI_LANGUAGE
    {
        新游戏 = 1,
        选择存档 = 2,
    }

    /// <summary>
    /// Element ids in the "tip" set.
    /// </summary>
    public enum E_TIP_LANGUAGE
    {
        建筑不足 = 2,
    }
}

namespace UIFrame
{
    /// <summary>
    /// 窗体透明度类型
    /// </summary>
    public enum UIFormLucenyType
    {
        /// <summary>
        /// 完全透明，不能穿透
        /// </summary>
        Lucency,
        /// <summary>
        /// 半透明，不能穿透
        /// </summary>
        TransLucency,
        /// <summary>
        /// 低透明度，不能穿透
        /// </summary>
        ImPentrable,
        /// <summary>
        /// 可以穿透
        /// </summary>
        Pentrate
    }
}

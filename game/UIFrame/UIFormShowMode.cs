namespace UIFrame
{
    /// <summary>
    /// UI窗体(位置)显示类型
    /// </summary>
    public enum UIFormShowMode
    {
        /// <summary>
        /// 普通
        /// </summary>
        Normal,
        /// <summary>
        /// 反向切换
        /// </summary>
        ReverseChange,
        /// <summary>
        /// 隐藏其他
        /// </summary>
        HideOther
    }
}

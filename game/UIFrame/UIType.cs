namespace UIFrame
{
    /// <summary>
    /// How a form is placed and shown; each form sets it in Awake and UIManager reads it right
    /// after instantiating the form.
    /// </summary>
    public class UIType
    {
        /// <summary>
        /// Clears the reverse-change stack before the form is shown.
        /// </summary>
        public bool IsClearStack = false;

        /// <summary>
        /// Parent node of the form: Normal, Fixed or PopUp.
        /// </summary>
        public UIFormType UIForms_Type = UIFormType.Normal;

        /// <summary>
        /// Normal, ReverseChange (stacked) or HideOther.
        /// </summary>
        public UIFormShowMode UIForms_ShowMode = UIFormShowMode.Normal;

        /// <summary>
        /// Mask under a PopUp form.
        /// </summary>
        public UIFormLucenyType UIForms_LucencyType = UIFormLucenyType.Lucency;
    }
}

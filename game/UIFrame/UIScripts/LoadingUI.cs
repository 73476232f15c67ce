/*
 * Sets the loading form up in Awake as a Normal-type, Normal-mode form with the ImPentrable
 * lucency type.
 */
using UnityEngine;


namespace UIFrame.UIScripts
{
    public class LoadingUI : BaseUIForm
    {
        void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.Normal;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
            CurrentUIType.UIForms_LucencyType = UIFormLucenyType.ImPentrable;
        }

    }
}

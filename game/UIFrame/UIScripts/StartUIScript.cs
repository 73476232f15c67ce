/*
 * Sets the start screen up in Awake as a Normal-type, Normal-mode form with Lucency transparency,
 * and connects its start and exit buttons to their handlers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFrame.UIScripts
{
    public class StartUIScript : BaseUIForm
    {
        public Button StartBtn;
        public Button ExitGameBtn;


        void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.Normal;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
            CurrentUIType.UIForms_LucencyType = UIFormLucenyType.Lucency;
            // Both buttons must be assigned in the Inspector, because AddListener on an unassigned
            // field throws in Awake.
            StartBtn.onClick.AddListener(StartGame);
            ExitGameBtn.onClick.AddListener(ExitGame);
        }

        private void StartGame()
        {
            Debug.LogFormat("test something happened when click");
        }

        private void ExitGame()
        {
        }
    }
}

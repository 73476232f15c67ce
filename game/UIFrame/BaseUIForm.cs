using System;
using UnityEngine;

namespace UIFrame
{
    /// <summary>
    /// Base of every UI form. UIManager calls Display, ReDisplay, Hiding and Freeze; a PopUp form
    /// also raises and drops the UI mask. Being a BaseObject, a form is paused with the game.
    /// </summary>
    public class BaseUIForm : BaseObject
    {
        private UIType m_CurrentUIType = new UIType();

        /// <summary>
        /// Set by the form in Awake, read by UIManager right after instantiation.
        /// </summary>
        public UIType CurrentUIType
        {
            get { return m_CurrentUIType; }
            set { m_CurrentUIType = value; }
        }

        /// <summary>
        /// Shows the form the first time it enters the shown set or the stack.
        /// </summary>
        public virtual void Display()
        {
            Show();
        }

        /// <summary>
        /// Shows the form again after it was hidden by another form.
        /// </summary>
        public virtual void ReDisplay()
        {
            Show();
        }

        /// <summary>
        /// Activates the form; a PopUp form also raises the mask under itself.
        /// </summary>
        private void Show()
        {
            gameObject.SetActive(true);
            if (m_CurrentUIType.UIForms_Type == UIFormType.PopUp)
            {
                UIMaskManager.GetInstance().AddUIMask(gameObject, m_CurrentUIType.UIForms_LucencyType);
            }
        }

        public virtual void Hiding()
        {
            gameObject.SetActive(false);
            if (m_CurrentUIType.UIForms_Type == UIFormType.PopUp)
            {
                UIMaskManager.GetInstance().RemoveUIMask();
            }
        }

        /// <summary>
        /// A form covered by a newer stack form stays visible.
        /// </summary>
        public virtual void Freeze()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Data handed to the form after it is shown; forms that take data override it.
        /// </summary>
        public virtual void UpdateData(object data)
        {
        }

        /// <summary>
        /// Sets the click handler of the child named btnName (searched anywhere below the form),
        /// replacing any earlier one.
        /// </summary>
        protected void RegisterBtnHandler(string btnName, EventTriggerListener.VoidDelegate handler)
        {
            Transform btn = UnityHelper.FindGameObjectByName(gameObject, btnName);
            EventTriggerListener.Get(btn.gameObject).onClick = handler;
        }

        /// <summary>
        /// Listens to the UI message (cmd, param) on MessageCenter.
        /// </summary>
        protected void ReceiveMessage(int cmd, int param, Action<object> handler)
        {
            MessageCenter.AddMsgListener(cmd, param, handler);
        }

        protected void OpenUI(string uiFormName)
        {
            UIManager.GetInstance().ShowUIForm(uiFormName);
        }

        /// <summary>
        /// Closes this form. UIManager keys forms by prefab name, which is this object's name
        /// without the "(Clone)" that instantiation adds.
        /// </summary>
        protected void CloseUI()
        {
            string uiFormName = gameObject.name.Replace("(Clone)", "");
            UIManager.GetInstance().CloseUIForm(uiFormName);
        }
    }
}

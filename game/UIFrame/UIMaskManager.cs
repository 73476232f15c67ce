/*
 * Controls the shared modal mask behind pop-ups. AddUIMask moves the canvas, the mask and then the
 * given form to the end of their sibling order, so the form draws above the mask. It also tints or
 * hides the mask by lucency type and raises the UI camera's depth by 100. RemoveUIMask moves the
 * canvas and mask to the front of their sibling order, hides the mask and restores the depth saved
 * in Awake. A click on the mask pops the top stacked form through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFrame
{
    public class UIMaskManager : MonoBehaviour
    {

        private static UIMaskManager m_UIMaskManger = null;//单例

        private GameObject m_UICanvasRoot;//画布ugui节点

        private GameObject m_UITopPanel;//顶部面板

        private Transform m_UIScriptNode;//Ui脚本节点

        private Transform m_UIMaskNode;//遮罩

        private Camera m_UICamera;//UI摄像机

        private float m_UICameraOrignalDepth;//UI摄像机原始深度

        /// <summary>
        /// The first call creates its own GameObject, and Awake then needs the tagged canvas, its
        /// ScriptManager and UIMask nodes and the tagged UI camera to exist, so the UI root has to
        /// be loaded first.
        /// </summary>
        public static UIMaskManager GetInstance()
        {
            if (m_UIMaskManger == null)
            {
                //以当前脚本定义为控制
                m_UIMaskManger = new GameObject("UIMaskManager").AddComponent<UIMaskManager>();
            }
            return m_UIMaskManger;
        }

        void Awake()
        {

            //得到画布节点
            m_UICanvasRoot = GameObject.FindGameObjectWithTag("_TagCanvas");
            // The top panel is the canvas root itself, so moving it reorders the canvas among its
            // own siblings.
            m_UITopPanel = m_UICanvasRoot;
            m_UIScriptNode = UnityHelper.FindGameObjectByName(m_UICanvasRoot, "ScriptManager");
            m_UIMaskNode = UnityHelper.FindGameObjectByName(m_UICanvasRoot, "UIMask");

            m_UICamera = GameObject.FindGameObjectWithTag("_TagUICamera").GetComponent<Camera>();
            // Captured once here. Each AddUIMask adds 100, and RemoveUIMask puts back this value,
            // so a depth d raised to d + 200 by two adds returns to d in one removal.
            m_UICameraOrignalDepth = m_UICamera.depth;

            //UI脚本管理器为UIScript父类
            UnityHelper.AddParent(transform, m_UIScriptNode);

            //为遮罩添加监听
            EventTriggerListener.Get(m_UIMaskNode.gameObject).onClick = delegate (GameObject go)
            {
                //关闭自身，其实就是关闭最顶层的ui
                UIManager.GetInstance().PopUIForm();
            };
        }

        /// <summary>
        /// 为UI窗体添加遮罩
        /// </summary>
        /// <param name="go">需要替换的窗体</param>
        /// <param name="uIFormLucenyType">透明度</param>
        public void AddUIMask(GameObject go, UIFormLucenyType uIFormLucenyType)
        {
            //UI置顶
            m_UITopPanel.transform.SetAsLastSibling();
            //遮罩置于其上
            m_UIMaskNode.SetAsLastSibling();
            //当前UI高于遮罩
            go.transform.SetAsLastSibling();

            //摄像机层深增加（保证UI摄像机一直在3d世界摄像机上面）
            if (m_UICamera != null)//摄像机为UICamera
                m_UICamera.depth += 100;

            //遮罩效果
            switch (uIFormLucenyType)
            {
                case UIFormLucenyType.Lucency:
                    // At alpha 0 the mask stays active, so nothing shows but it still sits over
                    // the UI below, and a click on it pops the top form.
                    m_UIMaskNode.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
                    m_UIMaskNode.gameObject.SetActive(true);
                    break;

                case UIFormLucenyType.TransLucency:
                    // TransLucency and ImPentrable differ only in alpha: 0.4 against 0.7.
                    m_UIMaskNode.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.4f);
                    m_UIMaskNode.gameObject.SetActive(true);
                    break;

                case UIFormLucenyType.ImPentrable:
                    m_UIMaskNode.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.7f);
                    m_UIMaskNode.gameObject.SetActive(true);
                    break;

                // Clicks pass through, so a mask left up by an earlier pop-up is taken down.
                case UIFormLucenyType.Pentrate:
                    m_UIMaskNode.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
                    m_UIMaskNode.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// 为UI窗体去除遮罩
        /// </summary>
        public void RemoveUIMask()
        {
            //压底遮罩面板
            m_UITopPanel.transform.SetAsFirstSibling();
            m_UIMaskNode.SetAsFirstSibling();

            //关闭遮罩禁用射线
            if (m_UIMaskNode.gameObject.activeInHierarchy)
            {
                m_UIMaskNode.gameObject.SetActive(false);
            }

            //摄像机层深归位（保证UI摄像机一直在3d世界摄像机上面）
            if (m_UICamera != null)//摄像机为UICamera
                m_UICamera.depth = m_UICameraOrignalDepth;
        }

    }

}

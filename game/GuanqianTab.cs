/*
 * Builds the wiki's level list. An Addressables prefab is loaded asynchronously, and for each
 * level config entry a grouped toggle is instantiated; switching a toggle on puts that level's
 * text into the tip label.
 */
using UnityEngine;
using UnityEngine.UI;
using XmlModel;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class GuanqianTab : MonoBehaviour
{

    private ToggleGroup m_ToggleGroup;//所有关前区selftoggle的父物体
    private Text m_GuanqianTip;
    private VerticalLayoutGroup m_VerticalLayoutGroup;

    void Awake()
    {
        m_ToggleGroup = UIFrame.UnityHelper.GetComponent<ToggleGroup>(this.gameObject, "Content");
        m_VerticalLayoutGroup = UIFrame.UnityHelper.GetComponent<VerticalLayoutGroup>(this.gameObject, "Content");
        m_GuanqianTip = UIFrame.UnityHelper.GetComponent<Text>(this.gameObject, "Text");
        //将toggle和提示资源进行绑定
        Addressables.LoadAssetAsync<GameObject>("WikiGuan").Completed += (handle) =>
        {
            GameObject tog = handle.Result;
            //构建关卡视图
            foreach (var item in XmlDataManager.Instance.GetGameWikiPassConfigList())
            {
                GameWikiPassConfig data = item.Value;
                GameObject newTog = GameObject.Instantiate(tog, m_ToggleGroup.transform);
                Toggle tgl = newTog.GetComponent<Toggle>();
                tgl.group = m_ToggleGroup;
                // data is declared inside the loop, so each toggle's listener keeps its own
                // entry's text rather than the last one's.
                tgl.onValueChanged.AddListener((isOn) =>
                {
                    if (isOn == true)
                        m_GuanqianTip.text = data.QueryContentSource.Value;
                });
                Text txt = newTog.GetComponentInChildren<Text>();
                // Key 0 gets a fixed label from the ui table. Other keys use entry 1 of the level
                // table with the key's text as an extra argument; for example, key 3 passes "3".
                if (item.Key == 0)//新手引导需要特殊处理
                    txt.text = LanguageMgr.Instance.Get("ui", 13);
                else
                    txt.text = LanguageMgr.Instance.Get("level", 1, item.Key.ToString());
                // This is set on every pass, so after the loop the tip shows the last enumerated
                // entry until a toggle is switched on.
                m_GuanqianTip.text = data.QueryContentSource.Value;
            }
        };

    }

    private void OnEnable()
    {
    }
}

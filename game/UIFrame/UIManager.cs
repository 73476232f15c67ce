/*
 * Loads, caches and shows UI forms by name. A show request waits for the UI root, then creates the
 * form once from Addressables into m_DicAllUIForms. The form is parented under the Normal, Fixed
 * or PopUp node by its type and starts inactive. After that the request acts on the show mode:
 * Normal forms join the shown set, ReverseChange forms go onto a stack that freezes the form
 * below, and HideOther forms hide everything shown, plus the stack top, before joining the shown
 * set. The shared _BaseUIForm slot carries the form from lookup to display, and CloseUIForm and
 * PopUIForm walk these paths back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UIFrame
{

    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// Written by each LoadUIForm call and read only in the log messages of
        /// LoadUIResourceCompelete.
        /// </summary>
        private string _UIFormName = string.Empty;//ui窗口名称

        /// <summary>
        /// Set only by GetInstance, which creates its own GameObject on the first call.
        /// </summary>
        static UIManager m_Instance;//单例

        /// <summary>
        /// Every form created so far, keyed by the name it was requested with. Entries are never
        /// removed here, so each cached form is created only once.
        /// </summary>
        Dictionary<string, BaseUIForm> m_DicAllUIForms;//缓存所有UI窗体
        /// <summary>
        /// Forms shown in Normal or HideOther mode, or by redirection, keyed by requested name.
        /// Hidden forms can stay here so they can be shown again later.
        /// </summary>
        Dictionary<string, BaseUIForm> m_DicCurrentShowUIForms;//当前显示的UI窗体
        /// <summary>
        /// ReverseChange forms, with the visible one on top. Pushing a form freezes the one below
        /// it.
        /// </summary>
        Stack<BaseUIForm> m_DicCurrentStackUIForms;

        private Transform m_TraCanvasTransform = null;//uiROOT

        /// <summary>
        /// The Normal, Fixed and PopUp nodes are the parents forms get by their UIForms_Type;
        /// InitUIRoot assigns them.
        /// </summary>
        private Transform m_TraNormal;//正常窗体节点
        private Transform m_TraFixed;//固定窗体节点
        private Transform m_TraPopUp;//丁层显示窗体节点
        /// <summary>
        /// InitUIRoot moves the UIManager object under this node.
        /// </summary>
        private Transform m_TraUIScripts;//ui脚本管理节点
        
        /// <summary>
        /// Used only to turn a screen point into canvas space in the positioned ShowUIFormLoad.
        /// </summary>
        private Camera m_UICamera;//UI摄像机
        
        /// <summary>
        /// Handoff slot between loading and showing. Each show fills it with its own form, by name
        /// from the cache, just before it shows it, and resets it to null after.
        /// </summary>
        private BaseUIForm _BaseUIForm;

        /// <summary>
        /// Becomes true at the end of InitUIRoot. Show coroutines check it every frame, so if the
        /// UIRoot prefab fails to load they keep waiting.
        /// </summary>
        private bool _IsUIRootNodeInitFinish;

        /// <summary>
        /// 单例
        /// </summary>
        /// <returns></returns>
        public static UIManager GetInstance()
        {
            if (m_Instance == null)
            {
                // AddComponent runs Awake at once, so the UI root is built before this method
                // returns.
                m_Instance = new GameObject("_UIManager").AddComponent<UIManager>();
            }
            return m_Instance;
        }

        void Awake()
        {
            m_DicAllUIForms = new Dictionary<string, BaseUIForm>();
            m_DicCurrentShowUIForms = new Dictionary<string, BaseUIForm>();
            m_DicCurrentStackUIForms = new Stack<BaseUIForm>();
            //记录画布
            GameObject go = ResourcesMgr.GetInstance().LoadResource<GameObject>("Prefabs/UIRoot", false);
            // Only the instantiated copy matters here, because InitUIRoot finds its nodes by tag
            // and name, not through this reference.
            if (go) {
                GameObject.Instantiate(go);
                InitUIRoot();
            }
            else {
                Debug.LogErrorFormat("加载UIRoot失败");
            }
        }

        void Start()
        {
        }

        private void InitUIRoot()
        {
            //查找在场景中的节点
            m_TraCanvasTransform = GameObject.FindGameObjectWithTag("_TagCanvas").transform;
            // Found by name anywhere under the canvas, so each node name has to be there.
            m_TraFixed = UnityHelper.FindGameObjectByName(m_TraCanvasTransform.gameObject, "Fixed");
            m_TraNormal = UnityHelper.FindGameObjectByName(m_TraCanvasTransform.gameObject, "Normal");
            m_TraPopUp = UnityHelper.FindGameObjectByName(m_TraCanvasTransform.gameObject, "PopUp");
            m_TraUIScripts = UnityHelper.FindGameObjectByName(m_TraCanvasTransform.gameObject, "ScriptManager");
            
            //以当前脚本为父类
            UnityHelper.AddParent(this.gameObject.transform, m_TraUIScripts);
            //添加相机
            m_UICamera = GameObject.FindGameObjectWithTag("_TagUICamera").GetComponent<Camera>();
            //跳转场景不删除自身
            GameObject.DontDestroyOnLoad(m_TraCanvasTransform);
            // Set last, after the camera and DontDestroyOnLoad, so waiting coroutines resume only
            // when every node is assigned.
            _IsUIRootNodeInitFinish = true;
        }

        /// <summary>
        /// Entry point for showing a form. IsRedirection makes the form replace the current UI
        /// instead of following its show mode, and cb receives the form once it is shown.
        /// </summary>
        public void ShowUIForm(string uiFormName, bool IsRedirection = false, Action<BaseUIForm> cb = null)
        {
            // LoadingUI comes from ResourcesMgr and is shown in the same call, without checking
            // the UI root flag. Its prefab is loaded on every call, even when a copy is already
            // cached.
            if (uiFormName == UIDefine.LoadingUI)
            {
                GameObject go = ResourcesMgr.GetInstance().LoadResource<GameObject>("Prefabs/LoadingUI", false);
                if (go != null) {
                    // Fills _BaseUIForm, which PutUIFormToConatiner reads next; a second show
                    // reuses the cached copy.
                    if (!m_DicAllUIForms.TryGetValue(uiFormName, out _BaseUIForm))
                        LoadUIResourceCompelete(uiFormName, go);
                    //显示
                    PutUIFormToConatiner(uiFormName, IsRedirection, cb);
                }
                else
                    Debug.LogErrorFormat("加载LoadingUI失败");
                return;
            }
            // Other forms are shown from a coroutine, so this returns before the form exists; work
            // that needs the form belongs in cb.
            StartCoroutine(ShowUIFormLoad(uiFormName, IsRedirection, cb));
        }

        /// <summary>
        /// Shows the form like the other overload, then moves it over a world-space position,
        /// converted through the main camera and then the UI camera.
        /// </summary>
        public void ShowUIForm(string uiFormName, Vector2 position)
        {
            StartCoroutine(ShowUIFormLoad(uiFormName, position));
        }

        IEnumerator ShowUIFormLoad(string uiFormName, bool isDirect, Action<BaseUIForm> cb)
        {
            
            // A null or empty name ends the request: nothing is shown, no callback runs and no
            // event is raised.
            if (string.IsNullOrEmpty(uiFormName))
            {
                yield break;
            }

            // Waits one frame at a time until InitUIRoot has run, because loading parents each
            // form under nodes it finds.
            while (!_IsUIRootNodeInitFinish)
            {
                yield return null;
            }
            
            //加载窗体
            Coroutine load = LoadUIFormToAllCache(uiFormName);
            //等待，防止协同异步
            if (load != null)
                yield return load;
            // Each request takes its own form by name; a failed load caches none, and nothing is shown.
            if (!m_DicAllUIForms.TryGetValue(uiFormName, out _BaseUIForm))
                yield break;

            PutUIFormToConatiner(uiFormName, isDirect, cb);
        }

        /// <summary>
        /// Expects _BaseUIForm to hold the cached form for uiFormName, which both callers fill just
        /// before. The form is shown by its mode, then cb runs, then LoadUIFinish is raised with
        /// the name, and last the slot is cleared.
        /// </summary>
        private void PutUIFormToConatiner(string uiFormName, bool isDirect, Action<BaseUIForm> cb)
        {
            BaseUIForm uiForm = _BaseUIForm;

            //根据posttype判断ui管理器显示类型
            if (uiForm.CurrentUIType.IsClearStack)
            {
                // Clearing happens before the show mode is applied, so a ReverseChange form with
                // IsClearStack becomes the only stacked form and freezes nothing.
                ClearStack();
            }

            
            //直接跳转至需要跳转到的ui就可以，因为没有执行退出，所以只用添加ui就可以了
            if (isDirect)
            {
                // Redirection ignores the show mode. It takes the HideOther path, which hides the
                // stack top, then drops the stack, so even a ReverseChange form lands in
                // m_DicCurrentShowUIForms.
                //执行ui逻辑(将可能需要隐藏的窗体隐藏, 只有该ui为堆栈ui的顶层ui时才需要将下面的ui暂时隐藏)
                EnterUIFormAndHideOther(uiFormName);
                // With the stack now empty, a later PopUIForm or mask click does nothing until
                // another ReverseChange form is pushed.
                ClearStack();
            }
            else
            {
                // A show mode other than these three shows nothing, but cb and the LoadUIFinish
                // event still run.
                switch (uiForm.CurrentUIType.UIForms_ShowMode)
                {
                    //普通窗体
                    case UIFormShowMode.Normal:
                        LoadUIFormToCurrentCache(uiFormName);
                        break;
                    //反向切换窗体,属于栈窗体
                    case UIFormShowMode.ReverseChange:
                        PushUIFormToStack(uiFormName);
                        break;
                    //隐藏其他窗体，单选窗口
                    case UIFormShowMode.HideOther:
                        //执行ui逻辑(将可能需要隐藏的窗体隐藏, 只有该ui为堆栈ui的顶层ui时才需要将下面的ui暂时隐藏)
                        EnterUIFormAndHideOther(uiFormName);
                        break;
                }
            }

            Debug.LogFormat("UI管理器加载UI （{0}）完成", uiFormName);
            
            if (cb != null)
            {
                // cb gets the same form the mode handler just showed.
                cb(_BaseUIForm);
            }

            // Raised after cb, so listeners see any setup cb has done.
            EventDispatcher.TriggerEvent(ResourceEvent.LoadUIFinish, uiFormName);
            _BaseUIForm = null;
        }

        /// <summary>
        /// Unlike the other overload, no callback or LoadUIFinish event follows.
        /// </summary>
        IEnumerator ShowUIFormLoad(string uiFormName, Vector2 position)
        {

            if (string.IsNullOrEmpty(uiFormName))
            {
                yield break;
            }

            while (!_IsUIRootNodeInitFinish)
            {
                yield return null;
            }

            BaseUIForm uiForm = null;
            //加载窗体
            Coroutine load = LoadUIFormToAllCache(uiFormName);
            //等待，防止协同异步
            if (load != null)
                yield return load;
            // Fills the slot from the cache, as the other overload does; after a failed load
            // nothing is shown and nothing is moved.
            if (!m_DicAllUIForms.TryGetValue(uiFormName, out _BaseUIForm))
                yield break;

            uiForm = _BaseUIForm;

            //根据posttype判断ui管理器显示类型
            if (uiForm.CurrentUIType.IsClearStack)
            {
                ClearStack();
            }
            switch (uiForm.CurrentUIType.UIForms_ShowMode)
            {
                //普通窗体
                case UIFormShowMode.Normal:
                    LoadUIFormToCurrentCache(uiFormName);
                    break;
                //反向切换窗体,属于栈窗体
                case UIFormShowMode.ReverseChange:
                    PushUIFormToStack(uiFormName);
                    break;
                //隐藏其他窗体，单选窗口
                case UIFormShowMode.HideOther:
                    //执行ui逻辑(将可能需要隐藏的窗体隐藏, 只有该ui为堆栈ui的顶层ui时才需要将下面的ui暂时隐藏)
                    EnterUIFormAndHideOther(uiFormName);
                    break;
            }

            // The slot is cleared before positioning, and the local uiForm keeps the reference.
            _BaseUIForm = null;
            
            // The conversion takes two steps: a world point to a screen point through Camera.main,
            // then that screen point into the canvas rect's local space through the UI camera.
            // With a canvas that covers the screen and has a centred pivot, a point at the screen
            // centre comes out as (0, 0).
            RectTransform vCanvasRect = m_TraCanvasTransform.gameObject.GetComponent<RectTransform>();

            //全局坐标转换为局部坐标
            Vector2 normalPos;
            //屏幕坐标被转换为UICanvans的世界坐标
            Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, position);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(vCanvasRect, screenPos, m_UICamera, out normalPos);

            // normalPos is in the canvas's local space but is written as the form's localPosition,
            // which is relative to its parent node, so the two agree only while that node sits at
            // the canvas origin without scaling.
            uiForm.gameObject.GetComponent<RectTransform>().localPosition = normalPos;
        }
        
        
        /// <summary>
        /// 关闭或者返回UI窗体
        /// </summary>
        /// <param name="uiFormName">UI窗体名称</param>
        public void CloseUIForm(string uiFormName)
        {
            if (string.IsNullOrEmpty(uiFormName))
                return;

            //是否加载过
            BaseUIForm baseUiForm = null;//UI窗体基类
            m_DicAllUIForms.TryGetValue(uiFormName, out baseUiForm);
            // A name that was never loaded is ignored.
            if (baseUiForm == null)
                return;

            // Closing follows the form's own mode. A ReverseChange form pops whatever is on top of
            // the stack, not necessarily the named form; one shown by redirection is in the shown
            // set instead, and closes the way it was entered.
            switch (baseUiForm.CurrentUIType.UIForms_ShowMode)
            {
                //普通窗体
                case UIFormShowMode.Normal:
                    ExitUIForm(uiFormName);
                    break;
                //反向切换窗体,属于栈窗体
                case UIFormShowMode.ReverseChange:
                    if (m_DicCurrentShowUIForms.ContainsKey(uiFormName))
                        ExitUIFormAndShowOther(uiFormName);
                    else
                        PopUIForm();
                    break;
                //隐藏其他窗体，单选窗口
                case UIFormShowMode.HideOther:
                    ExitUIFormAndShowOther(uiFormName);
                    break;
            }
        }

        /// <summary>
        /// Hides the top stacked form and shows the one under it again, if there is one; an empty
        /// stack does nothing. For example, with stack [A, B, C] and C on top, C is hidden, B is
        /// shown again, and [A, B] is left.
        /// </summary>
        public void PopUIForm()
        {
            if(m_DicCurrentStackUIForms.Count > 1)
            {
                m_DicCurrentStackUIForms.Pop().Hiding();
                //显示栈顶UI界面
                m_DicCurrentStackUIForms.Peek().ReDisplay();
            }
            else if(m_DicCurrentStackUIForms.Count > 0)
            {
                m_DicCurrentStackUIForms.Pop().Hiding();
            }
        }

        /// <summary>
        /// If the plain name finds nothing, it tries again with "(Clone)" appended, the suffix
        /// Unity adds to the names of instantiated objects.
        /// </summary>
        public BaseUIForm GetShowUI(string uiName)
        {
            var res = GetCurrentShowUI(uiName);
            //防止跳转后名称没改,因为堆栈形式跳转时引用的是之前的对象
            if (res == null)
            {
                return GetCurrentShowUI(uiName + "(Clone)");
            }

            return res;
        }

        /// <summary>
        /// Returns null unless the form is cached and visible by its mode's rules: a ReverseChange
        /// form only when it is the stack top, and any other form only when it is in the shown set.
        /// </summary>
        private BaseUIForm GetCurrentShowUI(string uiName)
        {
            BaseUIForm baseUiForm = null;
            
            //是否加载过
            m_DicAllUIForms.TryGetValue(uiName, out baseUiForm);
            if (baseUiForm == null)
                return null;

            // A ReverseChange form shown by redirection is in the shown set, not on the stack, so
            // this branch reports it as not shown.
            if (baseUiForm.CurrentUIType.UIForms_ShowMode == UIFormShowMode.ReverseChange)
            {
                //反向切换窗体,属于栈窗体
                if (m_DicCurrentStackUIForms.Count > 0)
                {
                    BaseUIForm uiForm = m_DicCurrentStackUIForms.Peek();
                    // Instantiated names end in "(Clone)", so "Bag" matches "Bag(Clone)". A prefix
                    // match also accepts a longer name that starts the same way, such as
                    // "BagDetail(Clone)".
                    if (uiForm.name.StartsWith(uiName))
                    {
                        return uiForm;
                    }
                    else
                    {
                        return null;
                    }
                        
                }
            }
            else
            {
                //普通窗体或隐藏其他窗体，单选窗口形式
                var isExist = m_DicCurrentShowUIForms.TryGetValue(uiName, out baseUiForm);
                if (isExist)
                {
                    return baseUiForm;
                }
            }

            return null;
        }

        /// <summary>
        /// Instantiates the UIRoot prefab and passes the copy to taskComplete; if the load fails,
        /// only an error is logged and taskComplete is not called.
        /// </summary>
        private void InitRootCanvasLoading(DelTaskComplete taskComplete)
        {
            GameObject go = ResourcesMgr.GetInstance().LoadResource<GameObject>("Prefabs/UIRoot", false);
            if (go != null)
            {
                GameObject goCloneUIPrefabs = GameObject.Instantiate(go);
                taskComplete(goCloneUIPrefabs);
            }
            else
            {
                Debug.LogErrorFormat("加载UIRoot失败");
            }
        }

        /// <summary>
        /// 把UI窗体加载到UIManager所有UI窗体集合中
        /// </summary>
        /// <param name="uiFormName">UI窗体名称</param>
        Coroutine LoadUIFormToAllCache(string uiFormName)
        {
            // A cached form is served at once; otherwise an Addressables load starts, and the
            // returned coroutine ends when it has cached the form or failed.
            BaseUIForm baseUiForm = null;
            m_DicAllUIForms.TryGetValue(uiFormName, out baseUiForm);
            if (baseUiForm == null)
            {
                return StartCoroutine(LoadUIForm(uiFormName));
            }
            _BaseUIForm = baseUiForm;
            return null;
        }

        IEnumerator LoadUIForm(string uiFormName)
        {
            // Later loads overwrite this, so with overlapping loads the log messages can name the
            // latest request.
            _UIFormName = uiFormName;
            // The form name is used as the Addressables key, so each form's address must match the
            // name passed to ShowUIForm.
            AsyncOperationHandle<GameObject> handle = Addressables.LoadAssetAsync<GameObject>(uiFormName);
            // Checks the status once per frame until the load is done. Because it is a do-while,
            // it yields at least one frame even for a handle that is already complete.
            do
            {
                // A failure ends the coroutine without caching a form.
                if (handle.Status == AsyncOperationStatus.Failed)
                {
                    yield break;
                }
                yield return null;
            } while (!handle.IsDone);
            if (handle.Status == AsyncOperationStatus.Failed)
            {
                yield break;
            }
            // Cached under uiFormName, as every lookup uses it; a load that finishes after another
            // one for the same name has cached it adds no second copy.
            if (!m_DicAllUIForms.ContainsKey(uiFormName))
                LoadUIResourceCompelete(uiFormName, handle.Result);
        }

        /// <summary>
        /// Instantiates the prefab, parents it under the node for its UIForms_Type with
        /// worldPositionStays false so it keeps its prefab layout, deactivates it and caches it
        /// under uiName. It returns null and caches nothing for a null prefab or one without a
        /// BaseUIForm. A type outside the three cases leaves the clone at the scene root. Callers
        /// check the cache first, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        BaseUIForm LoadUIResourceCompelete(string uiName, GameObject uiPrefab)
        {
            BaseUIForm baseUGUIForm = null;
            if (uiPrefab != null)
            {
                // When the prefab is active, Instantiate runs the form's Awake, where forms such
                // as LoadingUI set CurrentUIType, so the type can be read on the lines below.
                GameObject goCloneUIPrefab = GameObject.Instantiate(uiPrefab);
                baseUGUIForm = goCloneUIPrefab.GetComponent<BaseUIForm>();

                if (baseUGUIForm == null)
                {
                    Debug.Log("ui" + _UIFormName + "没有挂在UI脚本!!");
                    return null;
                }

                //赋值
                _BaseUIForm = baseUGUIForm;
                //放在窗体节点
                switch (baseUGUIForm.CurrentUIType.UIForms_Type)
                {
                    //普通窗体
                    case UIFormType.Normal:
                        goCloneUIPrefab.transform.SetParent(m_TraNormal, false);
                        break;
                    //固定窗体
                    case UIFormType.Fixed:
                        goCloneUIPrefab.transform.SetParent(m_TraFixed, false);
                        break;
                    //弹窗窗体
                    case UIFormType.PopUp:
                        goCloneUIPrefab.transform.SetParent(m_TraPopUp, false);
                        break;
                }

                //隐藏
                goCloneUIPrefab.SetActive(false);
                //把克隆窗体缓存到UIManager的缓存集合中
                m_DicAllUIForms.Add(uiName, baseUGUIForm);
                
                return baseUGUIForm;
            }
            else
            {
                Debug.Log("加载prefab失败:" + _UIFormName);
                return null;
            }
        }

        /// <summary>
        /// 把UI窗体加入到当前显示窗体集合中
        /// </summary>
        /// <param name="uiFormName">UI窗体名称</param>
        void LoadUIFormToCurrentCache(string uiFormName)
        {
            // A form already in the shown set is shown again instead of being added twice.
            // Otherwise the cached form joins the set and gets Display, and a name missing from
            // the cache does nothing.
            BaseUIForm baseUiForm = null;
            BaseUIForm baseUIFormFromAllCache = null;
            //判断是否加载过界面
            m_DicCurrentShowUIForms.TryGetValue(uiFormName, out baseUiForm);
            if (baseUiForm != null)
            {
                baseUiForm.ReDisplay();
                return;
            }


            m_DicAllUIForms.TryGetValue(uiFormName, out baseUIFormFromAllCache);
            if (baseUIFormFromAllCache != null)
            {
                m_DicCurrentShowUIForms.Add(uiFormName, baseUIFormFromAllCache);
                baseUIFormFromAllCache.Display();
            }
        }

        /// <summary>
        /// 把UI窗体加入到堆栈集合中
        /// </summary>
        /// <param name="uiFormName">UI窗体名称</param>
        void PushUIFormToStack(string uiFormName)
        {
            // Freezes the current top before pushing. There is no duplicate check, so showing the
            // same form twice puts it on the stack twice, and a later pop hides it and then shows
            // it again.
            BaseUIForm baseUIFormFromAllCache;

            //把当前窗体 入栈  = push操作
            m_DicAllUIForms.TryGetValue(uiFormName, out baseUIFormFromAllCache);
            if (baseUIFormFromAllCache != null)
            {
                if (m_DicCurrentStackUIForms.Count > 0)
                {
                    m_DicCurrentStackUIForms.Peek().Freeze();
                }
                baseUIFormFromAllCache.Display();
                m_DicCurrentStackUIForms.Push(baseUIFormFromAllCache);
            }
            else
            {
                Debug.Log("uiform name:" + uiFormName + "未在缓存中!!");
            }
        }

        /// <summary>
        /// 退出指定的UI窗体
        /// </summary>
        /// <param name="uiFormName">UI窗体名称</param>
        void ExitUIForm(string uiFormName)
        {
            // Hides the form and removes it from the shown set; a name not in the set is ignored.
            BaseUIForm baseUiForm;
            //正在显示的列表里没有这个窗体，那可能是UI资源原本就没有加载任何东西
            m_DicCurrentShowUIForms.TryGetValue(uiFormName, out baseUiForm);
            if (baseUiForm != null)
            {
                //ui加进来的时候执行display 出去的时候执行hiding
                baseUiForm.Hiding();
                m_DicCurrentShowUIForms.Remove(uiFormName);
            }
        }

        /// <summary>
        /// Hides every shown form and the stack top, then shows this form and makes sure it is in
        /// the shown set.
        /// </summary>
        void EnterUIFormAndHideOther(string uiFormName)
        {
            if (string.IsNullOrEmpty(uiFormName))
                return;

            //当前窗体集合显示的UI进行隐藏
            BaseUIForm baseUiForm = null;
            BaseUIForm baseUIFormFromAllCache;

            m_DicCurrentShowUIForms.TryGetValue(uiFormName, out baseUiForm);
            //如果找到了
            if (baseUiForm != null)
            {
                // HideAllUI has just hidden this form too, since it is in the shown set, and
                // ReDisplay brings it back.
                HideAllUI();
                baseUiForm.ReDisplay();
                return;
            }

            //如果没找到  全部ui里缓存有
            m_DicAllUIForms.TryGetValue(uiFormName, out baseUIFormFromAllCache);
            if (baseUIFormFromAllCache != null)
            {
                HideAllUI();
                m_DicCurrentShowUIForms.Add(uiFormName, baseUIFormFromAllCache);
                baseUIFormFromAllCache.Display();
            }
        }

        /// <summary>
        /// 隐藏ui
        /// </summary>
        private void HideAllUI()
        {
            // Hidden forms stay in the shown set, which lets ExitUIFormAndShowOther show them
            // again later.
            foreach (var pair in m_DicCurrentShowUIForms)
            {
                pair.Value.Hiding();
            }
            //为了在跳转的时候可以立刻让当前栈顶的ui也被记录下来，不用在回ui的时候当前栈顶还不是要跳转过去那个ui
            if (m_DicCurrentStackUIForms.Count > 0)
            {
                // Only the top is hidden; forms lower in the stack stay as they are.
                m_DicCurrentStackUIForms.Peek().Hiding();
            }
        }

        /// <summary>
        /// 退出指定窗体，并且显示其他的窗口
        /// </summary>
        /// <param name="uiFormName">UI窗体名称</param>
        void ExitUIFormAndShowOther(string uiFormName)
        {
            // Walks back EnterUIFormAndHideOther. For example, with A and B shown and S on the
            // stack top, opening the HideOther form C hides A, B and S and shows C. Closing C then
            // hides and removes C and shows A, B and S again. Every form still in the set is shown
            // again, whatever hid it.
            if (string.IsNullOrEmpty(uiFormName))
                return;

            BaseUIForm baseUiForm;
            m_DicCurrentShowUIForms.TryGetValue(uiFormName, out baseUiForm);
            //能找到正在显示的UI列表里有要关闭的UI窗体
            if (baseUiForm == null)
                return;

            //当前窗体设置隐藏状态,显示其他窗体
            baseUiForm.Hiding();
            m_DicCurrentShowUIForms.Remove(uiFormName);

            //把隐藏的赋回去
            foreach (var pair in m_DicCurrentShowUIForms)
            {
                pair.Value.ReDisplay();
            }
            //这边处理主要是要清除因为压栈带来的未出栈的问题，比如跳到某个界面，那个界面因为栈的操作，界面也会被加入到栈里，所以需要清除，不然会因为下面操作可能引起重复显示隐藏的情况
            if (m_DicCurrentStackUIForms.Count > 0)
            {
                m_DicCurrentStackUIForms.Peek().ReDisplay();
            }
        }

        /// <summary>
        /// 清空栈内所有窗口
        /// </summary>
        private void ClearStack()
        {
            // Removes the entries without calling Hiding, so stacked forms stay visible until
            // something else hides them.
            if (m_DicCurrentStackUIForms.Count > 0)
                m_DicCurrentStackUIForms.Clear();
        }
    }

}

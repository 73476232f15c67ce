/*
 * Tests UIManager against a UIRoot prefab built in code and forms registered with StandInContent,
 * all kept under one inactive holder so only the manager's copies come alive. NewUIManager sets up
 * a new manager, Form registers a TestUIForm prefab whose fields choose its mode, type and
 * transparency, and Cleanup destroys the live canvas and the holder. Each test shows or closes
 * forms and steps frames for loads to finish. It then asserts on child counts, active flags and
 * the mask.
 */
using System.Collections.Generic;
using UIFrame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A form whose UIType comes from its fields, set in Awake as the game's forms set theirs.</summary>
public class TestUIForm : BaseUIForm
{
    public UIFormType Type;
    public UIFormShowMode Mode;
    public UIFormLucenyType Luceny;
    public bool ClearStack;

    /// <summary>
    /// The prefabs sit under an inactive holder, so Awake runs only in the copies. By then
    /// Instantiate has copied these public fields, so the UIType is built from the values Form set.
    /// </summary>
    void Awake()
    {
        CurrentUIType = new UIType { UIForms_Type = Type, UIForms_ShowMode = Mode, UIForms_LucencyType = Luceny, IsClearStack = ClearStack };
    }
}

public class UIFrameTests
{
    static GameObject s_Prefabs;
    static GameObject s_Canvas;

    /// <summary>Registers the UIRoot prefab the game loads (canvas nodes, mask, UI camera) and starts a new UIManager on it.</summary>
    static UIManager NewUIManager()
    {
        TestGame.Boot();
        // Removes any UIManager or UIMaskManager object left by an earlier test before a new
        // manager is requested.
        foreach (MonoBehaviour old in new MonoBehaviour[] { Object.FindObjectOfType<UIManager>(), Object.FindObjectOfType<UIMaskManager>() })
        {
            if (old != null)
                Object.DestroyImmediate(old.gameObject);
        }
        s_Prefabs = new GameObject("UIFrameTestPrefabs");
        s_Prefabs.SetActive(false);
        GameObject root = Child("UIRoot");
        root.tag = "_TagCanvas";
        foreach (string node in new[] { "Normal", "Fixed", "PopUp", "ScriptManager", "UIMask", "UICamera" })
            Child(node).transform.SetParent(root.transform);
        UnityHelper.AddComponent<Image>(root, "UIMask");
        UnityHelper.AddComponent<Camera>(root, "UICamera").gameObject.tag = "_TagUICamera";
        StandInContent.Register("Prefabs/UIRoot", root);
        UIManager ui = UIManager.GetInstance();
        // FindGameObjectWithTag returns only active objects, so it cannot match the prefab under
        // the inactive holder. It finds the tagged canvas that is live after GetInstance.
        s_Canvas = GameObject.FindGameObjectWithTag("_TagCanvas");
        return ui;
    }

    /// <summary>A prefab: active itself, but kept under an inactive holder so that only its copies wake.</summary>
    static GameObject Child(string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(s_Prefabs.transform);
        return go;
    }

    /// <summary>
    /// The key given to Register is the name ShowUIForm uses later. The defaults give a Normal,
    /// Lucency form without IsClearStack.
    /// </summary>
    static void Form(string key, string name, UIFormShowMode mode, UIFormType type = UIFormType.Normal, UIFormLucenyType luceny = UIFormLucenyType.Lucency, bool clearStack = false)
    {
        TestUIForm form = Child(name).AddComponent<TestUIForm>();
        form.Mode = mode;
        form.Type = type;
        form.Luceny = luceny;
        form.ClearStack = clearStack;
        StandInContent.Register(key, form.gameObject);
    }

    static void Cleanup()
    {
        // Managers left after this are removed by the next NewUIManager.
        Object.DestroyImmediate(s_Canvas);
        Object.DestroyImmediate(s_Prefabs);
    }

    [Fact]
    public void LoadingFormShownTwiceIsOneForm()
    {
        UIManager ui = NewUIManager();
        StandInContent.Register("Prefabs/LoadingUI", Child("LoadingUI").AddComponent<UIFrame.UIScripts.LoadingUI>().gameObject);
        try
        {
            ui.ShowUIForm(UIDefine.LoadingUI);
            ui.ShowUIForm(UIDefine.LoadingUI);
            // No frame is stepped, so both requests must already have placed the loading form. One
            // child under Normal means the second show reused the first copy.
            Assert.Equal(1, UnityHelper.FindGameObjectByName(s_Canvas, "Normal").childCount);
            Assert.True(ui.GetShowUI(UIDefine.LoadingUI).gameObject.activeSelf);
        }
        finally
        {
            Cleanup();
        }
    }

    [Fact]
    public void EachRequestShowsItsOwnFormFromOneLoadAndAFailedLoadEnds()
    {
        UIManager ui = NewUIManager();
        Form("UIFrameTest/A", "FormA", UIFormShowMode.Normal);
        Form("FormB", "FormB", UIFormShowMode.Normal);
        List<string> shown = new List<string>();
        try
        {
            // The unregistered key goes first. Its callback must never run (the sorted list has no
            // Missing entry), and it must not stop the later requests.
            ui.ShowUIForm("UIFrameTest/Missing", false, f => shown.Add("Missing:" + f.name));
            TestGame.Frames(0.1f);
            ui.ShowUIForm("UIFrameTest/A", false, f => shown.Add("A:" + f.name));
            ui.ShowUIForm("UIFrameTest/A", false, f => shown.Add("A:" + f.name));
            // Two A requests and one B request are made in the same frame, before any load
            // completes. All three A callbacks expected below receive a FormA copy.
            ui.ShowUIForm("FormB", false, f => shown.Add("B:" + f.name));
            TestGame.Frames(0.1f);
            ui.ShowUIForm("UIFrameTest/A", false, f => shown.Add("A:" + f.name));
            TestGame.Frames(0.1f);
            shown.Sort();
            Assert.Equal(new[] { "A:FormA(Clone)", "A:FormA(Clone)", "A:FormA(Clone)", "B:FormB(Clone)" }, shown);
            // Two children, one A and one B, show that the repeated A requests shared one copy
            // instead of each making its own.
            Assert.Equal(2, UnityHelper.FindGameObjectByName(s_Canvas, "Normal").childCount);
        }
        finally
        {
            Cleanup();
        }
    }

    [Fact]
    public void RedirectedAndClearStackFormsShowHideAndCloseWithTheStack()
    {
        UIManager ui = NewUIManager();
        Form("UIFrameTest/Stack", "Stack", UIFormShowMode.ReverseChange);
        Form("UIFrameTest/Other", "Other", UIFormShowMode.HideOther);
        Form("UIFrameTest/Placed", "Placed", UIFormShowMode.Normal, clearStack: true);
        BaseUIForm stack = null, other = null;
        try
        {
            ui.ShowUIForm("UIFrameTest/Stack", false, f => stack = f);
            TestGame.Frames(0.1f);
            ui.ShowUIForm("UIFrameTest/Other", true, f => other = f);
            TestGame.Frames(0.1f);
            // Read now because the later steps change Stack's state again.
            bool stackHiddenByRedirect = !stack.gameObject.activeSelf;
            ui.ShowUIForm("UIFrameTest/Stack", true);
            TestGame.Frames(0.1f);
            ui.CloseUIForm("UIFrameTest/Stack");
            // Stack was shown again with true and then closed, so at the end it is inactive while
            // Other is active. Placed, a Normal form with IsClearStack set, is shown through the
            // Vector2 overload.
            ui.ShowUIForm("UIFrameTest/Placed", Vector2.zero);
            TestGame.Frames(0.1f);

            Assert.True(stackHiddenByRedirect);
            Assert.False(stack.gameObject.activeSelf);
            Assert.True(other.gameObject.activeSelf);
            Assert.True(ui.GetShowUI("UIFrameTest/Placed").gameObject.activeSelf);
        }
        finally
        {
            Cleanup();
        }
    }

    [Fact]
    public void ClickThroughPopUpTakesDownTheMaskOfAnEarlierPopUp()
    {
        UIManager ui = NewUIManager();
        Form("UIFrameTest/Dim", "Dim", UIFormShowMode.ReverseChange, UIFormType.PopUp, UIFormLucenyType.TransLucency);
        Form("UIFrameTest/Through", "Through", UIFormShowMode.Normal, UIFormType.PopUp, UIFormLucenyType.Pentrate);
        try
        {
            ui.ShowUIForm("UIFrameTest/Dim");
            TestGame.Frames(0.1f);
            // Read between the two shows: the TransLucency pop-up must raise the mask, and the
            // Pentrate pop-up after it must take it down.
            bool maskUp = UnityHelper.FindGameObjectByName(s_Canvas, "UIMask").gameObject.activeSelf;
            ui.ShowUIForm("UIFrameTest/Through");
            TestGame.Frames(0.1f);

            Assert.True(maskUp);
            Assert.False(UnityHelper.FindGameObjectByName(s_Canvas, "UIMask").gameObject.activeSelf);
        }
        finally
        {
            Cleanup();
        }
    }
}

/*
 * Reports loading progress to the UI through StartGame messages sent via MessageCenter. One
 * message carries a LoadingUIData with progress and resource name, the other carries the number of
 * resources to load.
 */
using UIFrame;
using UnityEngine;

public class UtilLoadingUIProcess
{
    public static void SetLoadingStatus(float process, string resource)
    {
        LoadingUI.LoadingUIData loadingData = new LoadingUI.LoadingUIData(process, resource);
        MessageCenter.SendMessage(UICmd.StartGame, UIParam.UILoadingBarProcess, loadingData);
    }

    //设置需要加载的资源数量
    public static void SetNeedUpdateRourcesNum(int num)
    {
        MessageCenter.SendMessage(UICmd.StartGame, UIParam.UpdateLoadResourceNum, num);
    }
}

/*
 * In each LateUpdate while Character is set, asks the shown title form to update its slider.
 */
using UnityEngine;
using UIFrame;

public class UIMoveImage : MonoBehaviour
{
    public Transform Character;


    void LateUpdate()
    {
        if(Character != null)
        {
            UIManager.GetInstance().GetShowUI(UIDefine.TitleUI).
                        GetComponent<TitleUIScript>().UpdateSlider();
        }
    }

}

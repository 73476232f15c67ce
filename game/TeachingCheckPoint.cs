/*
 * Opens the first teaching screen once. This happens when an object on layer 11 enters while
 * NeedTeach is set and the saved teaching key is below 1. The step saves the key as 1, deactivates
 * this checkpoint, clears NeedTeach, pauses the heroes and shows TeachUI at teaching step 1
 * through the callback.
 */
using UnityEngine;
using UIFrame;

public class TeachingCheckPoint : MonoBehaviour
{

    void OnTriggerEnter2D(Collider2D collider)
    {
        if(GameManager.GetInstance().NeedTeach && collider.gameObject.layer == 11)
        {
            if (LocalSaveMgr.GetInstance().GetInt(GameConst.TeachingKey) < 1)
            {
                LocalSaveMgr.GetInstance().SetInt(GameConst.TeachingKey, 1);
                this.gameObject.SetActive(false);
                GameManager.GetInstance().NeedTeach = false;
                GameManager.GetInstance().HeroScripts.ChangePauseState(true);
                UIManager.GetInstance().ShowUIForm(UIDefine.TeachUI, true, ui =>
                {
                    ui.GetComponent<TeachUIScript>().ShowTeaching(1);
                });
            }
        }
    }

}

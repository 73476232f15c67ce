/*
 * Registers itself with the game manager on start. PlayCameraAnim pauses every timer through
 * TimerHeap and raises the move, attack and skill pause flags shared by all heroes and all
 * monsters.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{

    public AudioClip ReadyAudio;
    public AudioClip GoAudio;
    public AudioClip BGM;

    private Camera _Camera;

    void Start()
    {
        GameManager.GetInstance().CameraScript = this;
        _Camera = GetComponent<Camera>();
    }

    public void PlayCameraAnim(bool CM_On)
    {
        GameManager.TimerMgr.PauseAllTimer();

        Heros.AllPauseMoveAction = true;
        Heros.AllPauseAttackAction = true;
        Heros.AllPauseSkillAction = true;
        Monsters.AllPauseMoveAction = true;
        Monsters.AllPauseAttackAction = true;
        Monsters.AllPauseSkillAction = true;

    }
}

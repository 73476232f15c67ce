/*
 * Registers this component as the game manager's game-over script on Start.
 */
using UnityEngine;

public class GameOverScript : MonoBehaviour
{
    void Start()
    {
        GameManager.GetInstance().gameover_script = this;
    }

}

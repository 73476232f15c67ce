/*
 * Contract for objects that react to the game pausing and unpausing.
 */
using UnityEngine;

public interface IPauseGame
{
    void OnPauseGame();
    void OnUnPauseGame();
}

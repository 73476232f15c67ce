/*
 * Plays the assigned music AudioSource once, when the component starts.
 */
using UnityEngine;

public class TestAudio : MonoBehaviour
{
    public AudioSource music;
    
    void Start()
    {
        music.Play();
    }

}

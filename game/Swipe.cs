/*
 * Exposes the most recently awakened instance and its left and right swipe components through a
 * static Instance.
 */
using UnityEngine;
using Lean.Touch;

public class Swipe : MonoBehaviour
{
    static Swipe m_Instance;
    public static Swipe Instance { get => m_Instance;}
    public LeanFingerSwipe m_Left;
    public LeanFingerSwipe m_Right;
    private void Awake()
    {
        m_Instance = this;
    }
}

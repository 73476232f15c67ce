using UnityEngine;

/// <summary>
/// Prototype hero attributes: the map line the hero walks on, read by SubAreaLogicScript.
/// </summary>
public class HeroBaseAttr : MonoBehaviour
{
    public int CurLineOnMap;
}

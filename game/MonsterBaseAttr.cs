using UnityEngine;

/// <summary>
/// Prototype monster attributes: the map line the monster walks on, read by SubAreaLogicScript.
/// </summary>
public class MonsterBaseAttr : MonoBehaviour
{
    public int CurLineOnMap;
}

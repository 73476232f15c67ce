/*
 * Contract for objects pooled in a NonUnityObjPool, woken with position and direction.
 */
using UnityEngine;

public interface INonUintyPoolObj
{
    void SetReferences(NonUnityObjPool pool);
    void ReturnToPool();

    void OnWake(Vector3 _pos, Vector3 _dir, GameObject _roadObj, bool isPlayClimbingAni = true);
    void OnSleep();
}

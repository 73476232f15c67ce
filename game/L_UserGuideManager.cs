/*
 * Contract with a single argument-free callback, OnRecordLoad.
 */
using UnityEngine;

public interface L_UserGuideManager
{
    void OnRecordLoad();
}

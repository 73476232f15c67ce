/*
 * Initializes the TowerBase on the same GameObject as soon as it wakes.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UIFrame;

public class TowerRoot : MonoBehaviour
{
    TowerBase m_TowerBase;
    
    void Awake()
    {
        PLog.Debug("TowerRoot Start........................");
        m_TowerBase = GetComponent<TowerBase>();
        m_TowerBase.Init();
    }
}

/*
 * Copies the inspector flag into GameRoot.ProductionMode, adds GameRoot, whose Awake runs during
 * AddComponent and already sees the flag, then removes this component.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

public class Initializer : MonoBehaviour
{
    /// <summary>
    /// 编辑器模式下默认不从ab包加载资源，而是直接加载本地预制体等资源
    /// </summary>
    [Tooltip("编辑器模式下默认不从ab包加载资源，而是直接加载本地预制体等资源")]
    public bool m_BundleMode = true;

    void Start()
    {
        GameRoot.ProductionMode = m_BundleMode;
        gameObject.AddComponent<GameRoot>();
        DestroyImmediate(this);//自杀
    }
}

// Stand-in for Unity's Addressables (Unity is not available here): loads from StandInContent, completing on a later frame;
// no remote catalogue (nothing to download); a Single scene load destroys every root not marked DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using UnityEngine.StandInInternal;

namespace UnityEngine.AddressableAssets.ResourceLocators
{
    public interface IResourceLocator
    {
        IEnumerable<object> Keys { get; }
    }
}

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetLabelReference
    {
        [field: SerializeField] public string labelString { get; set; }
    }

    public static class Addressables
    {
        public enum MergeMode { None = 0, UseFirst = 0, Union = 1, Intersection = 2 }

        sealed class EmptyLocator : IResourceLocator
        {
            public IEnumerable<object> Keys { get { return new object[0]; } }
        }

        static string KeyOf(object key)
        {
            AssetLabelReference label = key as AssetLabelReference;
            if (label != null) return label.labelString;
            return key == null ? null : key.ToString();
        }

        /// <summary>
        /// Always an empty sequence here, whereas Addressables lists the locators of the catalogues
        /// it has loaded.
        /// </summary>
        public static IEnumerable<IResourceLocator> ResourceLocators
        {
            get { return new IResourceLocator[0]; }
        }

        public static AsyncOperationHandle<IResourceLocator> InitializeAsync()
        {
            return new AsyncOperationHandle<IResourceLocator>(new StandInOperation("InitializeAsync", () => new EmptyLocator()));
        }

        public static AsyncOperationHandle<long> GetDownloadSizeAsync(object key)
        {
            // Always 0 here, whatever the key; Addressables works out how many bytes are still to
            // download.
            return new AsyncOperationHandle<long>(new StandInOperation("GetDownloadSizeAsync", () => 0L));
        }

        public static AsyncOperationHandle DownloadDependenciesAsync(IEnumerable keys, MergeMode mode, bool autoReleaseHandle = false)
        {
            // Nothing is downloaded and keys, mode and autoReleaseHandle are ignored; Addressables
            // fetches the bundles the keys need.
            return new AsyncOperationHandle(new StandInOperation("DownloadDependenciesAsync", () => true));
        }

        /// <summary>Failed with a null Result when there is no such asset (always for unregistered prefabs).</summary>
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            string name = KeyOf(key);
            return new AsyncOperationHandle<TObject>(new StandInOperation(name, () =>
            {
                Object asset = StandInContent.Load(typeof(TObject), name);
                if (asset == null) Debug.LogWarning("Addressables stand-in: no " + typeof(TObject).Name + " for key '" + name + "'");
                return asset;
            }));
        }

        /// <summary>Every asset under the label (a content sub-folder) as a List; Failed with a null Result when there is none.</summary>
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback)
        {
            string label = KeyOf(key);
            return new AsyncOperationHandle<IList<TObject>>(new StandInOperation(label, () =>
            {
                List<TObject> list = StandInContent.LoadLabel<TObject>(label);
                if (list.Count == 0)
                {
                    Debug.LogWarning("Addressables stand-in: nothing of type " + typeof(TObject).Name + " under label '" + label + "'");
                    return null;
                }
                if (callback != null)
                {
                    foreach (TObject item in list) callback(item);
                }
                return list;
            }));
        }

        /// <summary>An empty scene (or the registered builder's); Single first destroys every root not kept by DontDestroyOnLoad.</summary>
        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            string name = KeyOf(key);
            return new AsyncOperationHandle<SceneInstance>(new StandInOperation(name, () =>
            {
                if (loadMode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in Registry.GameObjects())
                    {
                        if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroyOnLoad)
                        {
                            Object.DestroyImmediate(go);
                        }
                    }
                }
                StandInContent.RunScene(name);
                return new SceneInstance();
            }));
        }

        /// <summary>
        /// The Release overloads do nothing here; Addressables drops a reference and unloads once
        /// none is left.
        /// </summary>
        public static void Release(AsyncOperationHandle handle) { }

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }

        public static void Release<TObject>(TObject obj) { }
    }
}

/*
 * Scene lookup and particle sorting helpers. The lookups search from the parent of SceneRoot's
 * transform through UnityHelper, so SceneRoot.Instance must exist and have a parent. The sorting
 * methods put each particle renderer on the role sorting layer. They take its order from
 * EntryLayerManager for the VFX type of a ground object.
 */
using UIFrame;
using UnityEngine;

public class UnityUtil
{
    public static Transform FindGameObjectByName(string objName)
    {
        return UnityHelper.FindGameObjectByName(SceneRoot.Instance.transform.parent.gameObject, objName);
    }

    public static T GetComponent<T>(string objName) where T : Component
    {
        return UnityHelper.GetComponent<T>(SceneRoot.Instance.transform.parent.gameObject, objName);
    }
    
    //更新粒子特效的层级
    public static void UpdateParticleSortingLayer(ParticleSystem[] particleSystems, GameObject ground)
    {
        // Particle systems without a Renderer are skipped; a null array throws on foreach.
        foreach (ParticleSystem item in particleSystems)
        {
            Renderer renderer = item.GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.sortingLayerID = SortingLayer.NameToID(ProjectDefine.SORTING_LAYER_ROLE);
                if (ground != null)
                {
                    renderer.sortingOrder = EntryLayerManager.Instance.GetLayerOrderByType(ground, EntryLayerType.VFX);
                }
                else
                {
                    // With no ground given, this overload uses EntryLayerManager.LowestGround,
                    // while the single-system overload looks up an object by the bottom-ground
                    // tag, so the two can give different orders.
                    renderer.sortingOrder = EntryLayerManager.Instance.GetLayerOrderByType( EntryLayerManager.Instance.LowestGround, EntryLayerType.VFX);
                }
            }
        }
        
    }
    
    //更新单个粒子特效的层级
    public static void UpdateParticleSortingLayer(ParticleSystem particleSystem, GameObject ground)
    {
        Renderer renderer = particleSystem.GetComponent<Renderer>();
        if (renderer != null)
        {
            renderer.sortingLayerID = SortingLayer.NameToID(ProjectDefine.SORTING_LAYER_ROLE);
            if (ground != null)
            {
                renderer.sortingOrder = EntryLayerManager.Instance.GetLayerOrderByType(ground, EntryLayerType.VFX);
            }
            else
            {
                renderer.sortingOrder = EntryLayerManager.Instance.GetLayerOrderByType(GameObject.FindGameObjectWithTag(ProjectDefine.BOTTOM_GROUND_TAG), EntryLayerType.VFX);
            }
        }
    }
    
}

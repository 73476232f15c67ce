/*
 * Builds a soldier at runtime from a character config. It adds its role, controller, behaviour,
 * damage, curve, jump and AI components and initialises them in a fixed order. It then loads a
 * head overlay asynchronously and places it above the armature's head slot. The dispatch countdown
 * widget and the damage, health and death listeners are wired only when that load completes, so
 * earlier hits reach neither the head nor SoldierBehaviour.OnHit.
 */
using UnityEngine;
using DragonBones;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UIFrame;

public class SoldierRoot : MonoBehaviour {
    private RoleBehaviour m_Role;
    private MeshRenderer m_MeshRenderer;
    private UnityArmatureComponent m_Armature;
    private Slot m_HeadSlot;

    public void Init(int charID) {
        //setting：只用charID在新主题下只用charID
        XmlModel.CharConfig charConfig = XmlModel.XmlDataManager.Instance.GetCharConfig(charID);

        m_Role = gameObject.AddComponent<RoleBehaviour>();
        CharacterController2D characterController2D = gameObject.AddComponent<CharacterController2D>();
        // The Damager is fetched rather than added, so the prefab must already carry one.
        Damager damager = gameObject.GetComponent<Damager>();
        SoldierBehaviour soldier = gameObject.AddComponent<SoldierBehaviour>();
        Damageable damageable = gameObject.AddComponent<Damageable>();
        BesselCurve besselCurve = gameObject.AddComponent<BesselCurve>();
        Jump jump = gameObject.AddComponent<Jump>();
        SoldierAI soldierAI = gameObject.AddComponent<SoldierAI>();

        // The controller and damage components are initialised before the soldier and role.
        // SoldierBehaviour.Init caches the controller and Damager, and RoleBehaviour.Init receives
        // the Damageable.
        characterController2D.Init();
        damager.Init();
        damageable.Init();
        soldier.Init();
        m_Role.Init(damageable, charConfig);
        soldierAI.Init();
        jump.Init();
        besselCurve.m_IsRotation = false;

        m_Armature = GetComponent<UnityArmatureComponent>();
        m_HeadSlot = m_Armature.armature.GetSlot("head");

        GameObject headObj = m_HeadSlot.display as GameObject;

        m_MeshRenderer = headObj.GetComponent<MeshRenderer>();

        Addressables.LoadAssetAsync<GameObject>("HeadObj").Completed += (AsyncOperationHandle<GameObject> handle) => {
            GameObject asset = handle.Result;
            if (asset) {
                // Spawned one head-mesh height above the head's centre, then parented so it
                // follows the soldier.
                GameObject headObjInstance = Instantiate(asset, m_MeshRenderer.bounds.center + Vector3.up * m_MeshRenderer.bounds.size.y, Quaternion.identity);
                HeadObj headObjBehaviour = headObjInstance.GetComponent<HeadObj>();
                headObjBehaviour.Init(transform);
                headObjInstance.transform.SetParent(transform);

                UnityHelper.AddComponent<SimpleTimerCD>(gameObject, "DispatchTimer").Init(false);

                damageable.OnTakeDamage.AddListener(headObjBehaviour.OnHit);
                damageable.OnHealthSet.AddListener(headObjBehaviour.OnSetHealth);
                damageable.OnTakeDamage.AddListener(soldier.OnHit);
                damageable.OnDie.AddListener(m_Role.OnDie);

                m_Role.m_HeadObj = headObjBehaviour;
            }
        };
        MinMapFlagCreator.CreateMinMapFlag(gameObject.transform, "SoliderMinMapFlag");
    }

    void OnDestroy() {
        m_Role = null;
        m_MeshRenderer = null;
        m_Armature = null;
        m_HeadSlot = null;
    }
}

/*
 * Builds a monster on a pooled instance from its char config. Init adds the controller, role,
 * enemy and AI components, places Damageable on the configured collider slot or on the root, and
 * initialises them in order. It then finds the head slot and loads a head object prefab
 * asynchronously. The load callback places that object above the head and wires the damage and
 * death events, and OnDestroy releases the load handle.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using XmlModel;

public class MonsterRoot : MonoBehaviour
{
    /// <summary>
    /// 材质渲染器
    /// </summary>
    private MeshRenderer m_MeshRenderer;

    private UnityArmatureComponent m_Armature;
    public Slot m_HeadSlot;

    private AsyncOperationHandle<GameObject> m_HeadObjHandle;

    public void Init(int charID)
    {
        CharConfig charConfig = XmlDataManager.Instance.GetCharConfig(charID);
        // An unknown char ID returns before any component is added.
        if (charConfig == null)
        {
            PLog.Error("Char.xml中未配置模型：" + charID);
            return;
        }
        m_Armature = GetComponent<UnityArmatureComponent>();

        CharacterController2D charControl = gameObject.AddComponent<CharacterController2D>();
        RoleBehaviour role = gameObject.AddComponent<RoleBehaviour>();
        EnemyBehaviour enemy = gameObject.AddComponent<EnemyBehaviour>();
        EnemyAI ai = gameObject.AddComponent<EnemyAI>();
        // Damager is optional on the prefab and is initialised only when present.
        Damager attack = gameObject.GetComponent<Damager>();
        Damageable damageable = null;
        // If a damage collider slot is configured, Damageable sits on that slot's display object;
        // otherwise, or when the armature has no such slot, it sits on the root.
        if (charConfig.DamageableCollider != null)
        {
            var slot = m_Armature.armature.GetSlot(charConfig.DamageableCollider);
            if (slot != null)
            {
                damageable = (slot.display as GameObject).AddComponent<Damageable>();
            }
        }
        if (damageable == null)
        {
            damageable = gameObject.AddComponent<Damageable>();
        }

        // Order matters here: role.Init receives the char config that enemy.Init later reads
        // through CharConfig.
        charControl.Init();

        role.Init(damageable, charConfig);

        if (attack)
        {
            attack.Init();
        }
        damageable.Init();

        enemy.Init();
        ai.Init();
        // Falls back to a slot named head when the config names none.
        if (charConfig.HeadSlot != null)
        {
            m_HeadSlot = m_Armature.armature.GetSlot(charConfig.HeadSlot);
        }
        else
        {
            m_HeadSlot = m_Armature.armature.GetSlot("head");
        }
        GameObject headObj = m_HeadSlot.display as GameObject;
        m_MeshRenderer = headObj.GetComponent<MeshRenderer>();

        m_HeadObjHandle = Addressables.LoadAssetAsync<GameObject>("HeadObj");
        m_HeadObjHandle.Completed += (handle) =>
        {
            GameObject pfb = handle.Result;
            if (pfb != null)
            {
                // Armature-space point offset from the head slot by half the head mesh's
                // horizontal extent and its full vertical extent. For example, a slot at (0, 2)
                // with extents (0.4, 0.3) gives (0.2, 2.3) before TransformPoint converts it to
                // world space.
                Vector3 pos = m_Armature.transform.TransformPoint(new Vector3(m_HeadSlot.global.x + m_MeshRenderer.bounds.extents.x / 2,
                    m_HeadSlot.global.y + m_MeshRenderer.bounds.extents.y
                ));
                var headObjInstance = Instantiate(pfb, pos, Quaternion.identity);
                HeadObj headObjStats = headObjInstance.GetComponent<HeadObj>();
                headObjStats.Init(transform);
                headObjInstance.transform.SetParent(transform);
                // The damage and death listeners, including EnemyBehaviour.OnDie, are attached
                // only after the head prefab has loaded.
                damageable.OnTakeDamage.AddListener(headObjStats.OnHit);
                damageable.OnHealthSet.AddListener(headObjStats.OnSetHealth);
                damageable.OnTakeDamage.AddListener(role.OnHit);
                damageable.OnDie.AddListener(role.OnDie);
                damageable.OnDie.AddListener(enemy.OnDie);
            }
        };
        MinMapFlagCreator.CreateMinMapFlag(gameObject.transform, "MonsterMinMapFlag");
    }

    private void OnDestroy()
    {
        PLog.Debug("MonsterRoot OnDestroy");
        if (m_HeadObjHandle.IsValid())
        {
            Addressables.Release(m_HeadObjHandle);
        }
    }
}

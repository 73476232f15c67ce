// Stand-in for the DragonBones runtime's armature, bones and slots (the DragonBones runtime is not available here):
// no armature data is loaded, so a bone or slot exists as soon as the game asks for it by name; a slot's display is
// a child GameObject of the armature named after the slot, and bones sit at the armature's origin.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    /// <summary>
    /// Position and rotation of a bone or slot in armature space. (Not named Transform: game files import both
    /// UnityEngine and DragonBones and mean UnityEngine.Transform.)
    /// </summary>
    public class DBTransform
    {
        public float x;
        public float y;
        public float rotation;
    }

    public class Bone
    {
        public string name;
        /// <summary>Where the bone is in armature space.</summary>
        public readonly DBTransform global = new DBTransform();
        /// <summary>Extra transform the game applies on top of the animation.</summary>
        public readonly DBTransform offset = new DBTransform();
    }

    public class Slot
    {
        public string name;
        public Armature armature;
        /// <summary>The displayed object: a GameObject for Unity slots.</summary>
        public object display;
        public readonly DBTransform global = new DBTransform();

        /// <summary>Meshes are not combined in the stand-in; nothing to undo.</summary>
        public void DisallowCombineMesh()
        {
        }
    }

    /// <summary>A slot of a Unity armature.</summary>
    public class UnitySlot : Slot
    {
    }

    /// <summary>
    /// The bones, slots and animation of one armature; proxy is the UnityArmatureComponent that shows it.
    /// </summary>
    public class Armature
    {
        public bool flipX;

        private readonly UnityArmatureComponent m_Proxy;
        private readonly Animation m_Animation;
        private readonly Dictionary<string, Bone> m_Bones = new Dictionary<string, Bone>();
        private readonly List<Slot> m_Slots = new List<Slot>();

        internal Armature(UnityArmatureComponent proxy)
        {
            m_Proxy = proxy;
            m_Animation = new Animation(this);
        }

        public UnityArmatureComponent proxy
        {
            get { return m_Proxy; }
        }

        public Animation animation
        {
            get { return m_Animation; }
        }

        public Bone GetBone(string name)
        {
            Bone bone;
            if (!m_Bones.TryGetValue(name, out bone))
            {
                bone = new Bone();
                bone.name = name;
                m_Bones[name] = bone;
            }
            return bone;
        }

        public Slot GetSlot(string name)
        {
            foreach (Slot slot in m_Slots)
            {
                if (slot.name == name)
                {
                    return slot;
                }
            }
            UnitySlot newSlot = new UnitySlot();
            newSlot.name = name;
            newSlot.armature = this;
            GameObject display = new GameObject(name);
            display.transform.SetParent(m_Proxy.transform, false);
            // A slot's display is drawn by a mesh renderer, whose bounds the game reads.
            display.AddComponent<MeshRenderer>();
            newSlot.display = display;
            m_Slots.Add(newSlot);
            return newSlot;
        }

        /// <summary>The slots asked for so far.</summary>
        public List<Slot> GetSlots()
        {
            return m_Slots;
        }

        internal void Dispatch(string type, AnimationState state)
        {
            EventObject eventObject = new EventObject();
            eventObject.type = type;
            eventObject.armature = this;
            eventObject.animationState = state;
            m_Proxy.DispatchDBEvent(type, eventObject);
        }
    }
}

// Stand-in for the DragonBones runtime's Unity armature component (the DragonBones runtime is not available here):
// holds an Armature, advances its animation on every frame by the scaled delta time and hands START/COMPLETE
// events to the listeners; nothing is rendered, sortingOrder is only held.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public class UnityArmatureComponent : MonoBehaviour
    {
        public int sortingOrder;

        private Armature m_Armature;
        private readonly Dictionary<string, List<ListenerDelegate<EventObject>>> m_Listeners = new Dictionary<string, List<ListenerDelegate<EventObject>>>();

        public Armature armature
        {
            get
            {
                if (m_Armature == null)
                {
                    m_Armature = new Armature(this);
                }
                return m_Armature;
            }
        }

        public Animation animation
        {
            get { return armature.animation; }
        }

        /// <summary>
        /// The game passes its handlers as method groups; they take (string type, EventObject eventObject), the shape
        /// of the game's ListenerDelegate&lt;EventObject&gt;, which this assembly cannot name (it is in the game's).
        /// </summary>
        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            List<ListenerDelegate<EventObject>> list;
            if (!m_Listeners.TryGetValue(type, out list))
            {
                list = new List<ListenerDelegate<EventObject>>();
                m_Listeners[type] = list;
            }
            list.Add(listener);
        }

        public void RemoveDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            List<ListenerDelegate<EventObject>> list;
            if (m_Listeners.TryGetValue(type, out list))
            {
                list.Remove(listener);
            }
        }

        /// <summary>Calls the listeners of that type; a listener may add or remove listeners while it runs.</summary>
        internal void DispatchDBEvent(string type, EventObject eventObject)
        {
            List<ListenerDelegate<EventObject>> list;
            if (m_Listeners.TryGetValue(type, out list))
            {
                foreach (ListenerDelegate<EventObject> listener in list.ToArray())
                {
                    listener(type, eventObject);
                }
            }
        }

        private void Update()
        {
            animation.AdvanceTime(Time.deltaTime);
        }
    }
}

// Stand-in for Unity's MonoBehaviour (Unity is not available here): StartCoroutine (runs to the first yield at once, then one step per frame) and InvokeRepeating by method name on scaled time.
using System.Collections;
using UnityEngine.StandInInternal;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine(this, routine);
            Scheduler.Start(co);
            return co;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Scheduler.AddInvoke(this, methodName, time, repeatRate);
        }
    }
}

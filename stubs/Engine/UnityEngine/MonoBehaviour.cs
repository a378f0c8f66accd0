// Stand-in for Unity's MonoBehaviour with its coroutines and invokes, on the simulated clock.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;      // simulated time
        internal long resumeFrame;
        internal bool done;
    }

    internal class InvokeEntry
    {
        public MonoBehaviour owner;
        public string method;
        public double due;
        public float rate;             // <= 0: once
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even on an inactive object, where Unity refuses with an error; the first step
            // runs at once, as in Unity.
            var co = new Coroutine { owner = this, routine = routine };
            EngineHost.coroutines.Add(co);
            EngineHost.Step(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = EngineHost.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.invokes.Add(new InvokeEntry { owner = this, method = methodName, due = EngineHost.now + time, rate = repeatRate });
        }
        public bool IsInvoking(string methodName)
        {
            foreach (InvokeEntry e in EngineHost.invokes) if (ReferenceEquals(e.owner, this) && e.method == methodName) return true;
            return false;
        }
        public void CancelInvoke(string methodName)
        {
            EngineHost.invokes.RemoveAll(e => ReferenceEquals(e.owner, this) && e.method == methodName);
        }
    }
}

// Stand-in for the Unity player's main loop: the host (the example, a test) runs frames with Step and
// clears the scene with Reset. Messages, coroutines and destruction follow Unity's order.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, double at)> doomed = new List<(Object, double)>();
        static int frame;

        /// <summary>Runs one frame: Start, physics, Update, coroutines, end of frame, destruction.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.now += Time.deltaTime;
            foreach (var mb in Behaviours())
                if (mb.isOn && !mb.started) { mb.started = true; mb.Message("Start"); }
            // Physics advances once per frame by the frame's time here, while Unity steps it by
            // Time.fixedDeltaTime, zero or more times a frame, with FixedUpdate before each.
            Physics2D.Simulate(Time.deltaTime);
            foreach (var mb in Behaviours())
                if (mb.isOn && mb.started) mb.Message("Update");
            // Only a yielded null, WaitForSeconds or WaitForEndOfFrame ever resumes. A coroutine
            // yielding anything else, such as another Coroutine, stays waiting, whereas Unity
            // resumes it when that coroutine ends.
            Resume(c => c.frame < frame && (c.waiting == null || c.waiting is WaitForSeconds && Time.now >= c.until - 1e-5));
            Resume(c => c.waiting is WaitForEndOfFrame);
            foreach (var d in doomed.Where(d => d.at <= Time.now + 1e-5).ToList())
            {
                doomed.Remove(d);
                Kill(d.target);
            }
        }

        /// <summary>Destroys every object, as leaving the scene would, and starts the clock again.</summary>
        public static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.par is null).ToList()) Kill(g);
            objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            Time.now = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Physics2D.Clear();
            Input.touches = new Touch[0];
            Input.mousePosition = Vector3.zero;
        }

        static List<MonoBehaviour> Behaviours() => objects.ToList().SelectMany(g => g.comps.ToList()).OfType<MonoBehaviour>().ToList();

        // Wakes and enables, or disables, the behaviours of go and its children as their activity says.
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (var mb in go.comps.OfType<MonoBehaviour>().ToList())
            {
                if (active && !mb.awoken) { mb.awoken = true; mb.Message("Awake"); }
                bool on = active && mb.isEnabled && !mb.destroyed;
                if (on != mb.isOn) { mb.isOn = on; mb.Message(on ? "OnEnable" : "OnDisable"); }
                if (!active) StopAll(mb);
            }
            foreach (var child in go.transform.kids.ToList()) Refresh(child.gameObject);
        }

        internal static void Doom(Object target, float delay)
        {
            if (target is object) doomed.Add((target, Time.now + delay));
        }

        static void Kill(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject g)
            {
                foreach (var child in g.transform.kids.ToList()) Kill(child.gameObject);
                foreach (var c in g.comps.ToList()) Kill(c);
                g.destroyed = true;
                g.transform.par?.kids.Remove(g.transform);
                objects.Remove(g);
                return;
            }
            if (target is MonoBehaviour mb)
            {
                if (mb.isOn) { mb.isOn = false; mb.Message("OnDisable"); }
                if (mb.awoken) mb.Message("OnDestroy");
                StopAll(mb);
            }
            target.destroyed = true;
            if (target is Component c2 && !(target is Transform)) c2.gameObject.comps.Remove(c2);
        }

        static void StopAll(MonoBehaviour mb)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)mb)) c.done = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Resume(System.Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.ToList())
                if (!c.done && ready(c)) Advance(c);
            coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine c)
        {
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            c.waiting = c.routine.Current;
            c.frame = frame;
            if (c.waiting is WaitForSeconds w) c.until = Time.now + w.seconds;
        }
    }
}

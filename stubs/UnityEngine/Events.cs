// Stand-in for the Unity engine's events (UnityEngine.Events) and UI image (UnityEngine.UI): only
// runtime listeners, as the game's scripts add them.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase { }

    /// <summary>
    /// This stub has no RemoveListener or RemoveAllListeners, which Unity's UnityEvent has, so a
    /// listener, once added, stays for the event's life.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        UnityAction<T0, T1> calls;
        public void AddListener(UnityAction<T0, T1> call) => calls += call;
        public void Invoke(T0 arg0, T1 arg1) => calls?.Invoke(arg0, arg1);
    }

    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        UnityAction<T0, T1, T2> calls;
        public void AddListener(UnityAction<T0, T1, T2> call) => calls += call;
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => calls?.Invoke(arg0, arg1, arg2);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

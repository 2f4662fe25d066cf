// Part of the stand-in for the Unity 4 engine (UnityEngine.dll): the frame driver the host calls, messages, coroutines, destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class PendingDestroy
        {
            public Object target;
            public float time;
        }

        private class InvokeEntry
        {
            public MonoBehaviour owner;
            public string methodName;
            public float time;
            public float repeatRate;
        }

        private static List<GameObject> s_gameObjects = new List<GameObject>();
        private static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static List<AudioSource> s_audioSources = new List<AudioSource>();
        private static List<Coroutine> s_coroutines = new List<Coroutine>();
        private static List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static List<PendingDestroy> s_pendingDestroys = new List<PendingDestroy>();
        private static Dictionary<(Type, string, bool), MethodInfo> s_methods = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static List<GameObject> gameObjects
        {
            get { return s_gameObjects; }
        }

        /// <summary>
        /// Runs one frame: Start, Update, coroutines, Invoke timers, LateUpdate, audio, rendering
        /// messages, then the Destroys requested so far.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();

            MonoBehaviour[] behaviours = s_behaviours.ToArray();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.m_started && IsRunning(b))
                {
                    b.m_started = true;
                    IEnumerator routine = Send(b, "Start", false, null) as IEnumerator;
                    if (routine != null && !b.m_destroyed)
                    {
                        StartCoroutine(b, routine, null);
                    }
                }
            }
            // Only Update runs in this step. No FixedUpdate, physics step or OnGUI is sent,
            // whereas Unity also calls FixedUpdate on its fixed timestep and OnGUI for GUI events.
            SendToRunning(behaviours, "Update");
            RunCoroutines();
            RunInvokes();
            SendToRunning(behaviours, "LateUpdate");
            foreach (AudioSource source in s_audioSources.ToArray())
            {
                if (!source.m_destroyed)
                {
                    source.Advance(Time.unscaledDeltaTime);
                }
            }
            // Cameras get no OnPreCull or OnPreRender before this, and renderers get no
            // OnWillRenderObject. Unity sends these before each camera renders.
            SendToRunning(behaviours, "OnRenderObject");
            foreach (MonoBehaviour b in behaviours)
            {
                if (IsRunning(b))
                {
                    Camera camera = b.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                    {
                        Send(b, "OnPostRender", false, null);
                    }
                }
            }
            // Pending destroys run only after the rendering messages. An object scheduled for
            // destruction earlier in the frame therefore still receives OnRenderObject and
            // OnPostRender, while Unity completes destruction before rendering.
            ProcessDestroys();
        }

        public static void Frames(int count, float deltaTime)
        {
            for (int i = 0; i < count; i++)
            {
                Frame(deltaTime);
            }
        }

        /// <summary>
        /// For tests: destroys every object at once without messages and clears the engine's state.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in s_gameObjects)
            {
                foreach (Component c in go.m_components)
                {
                    c.m_destroyed = true;
                }
                go.m_destroyed = true;
            }
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_audioSources.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_pendingDestroys.Clear();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Debug.Reset();
            Resources.Reset();
            AudioListener.volume = 1f;
            AudioListener.pause = false;
        }

        public static void ApplicationFocus(bool focus)
        {
            SendToActive("OnApplicationFocus", true, focus);
        }

        public static void ApplicationPause(bool pause)
        {
            SendToActive("OnApplicationPause", true, pause);
        }

        public static void ApplicationQuit()
        {
            SendToActive("OnApplicationQuit", false, null);
        }

        private static void SendToActive(string message, bool hasArgument, object argument)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (!b.m_destroyed && b.m_awoken && b.gameObject.activeInHierarchy)
                {
                    Send(b, message, hasArgument, argument);
                }
            }
        }

        private static bool IsRunning(MonoBehaviour b)
        {
            return !b.m_destroyed && b.m_awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        private static void SendToRunning(MonoBehaviour[] behaviours, string message)
        {
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_started && IsRunning(b))
                {
                    Send(b, message, false, null);
                }
            }
        }

        internal static void Register(GameObject go)
        {
            s_gameObjects.Add(go);
        }

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour)
            {
                s_behaviours.Add((MonoBehaviour)component);
            }
            else if (component is AudioSource)
            {
                s_audioSources.Add((AudioSource)component);
            }
        }

        // Messages

        internal static MethodInfo FindMethod(Type type, string name, bool hasArgument)
        {
            (Type, string, bool) key = (type, name, hasArgument);
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo withArgument = null;
                MethodInfo withoutArgument = null;
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != name || method.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = method.GetParameters().Length;
                    if (count == 0)
                    {
                        withoutArgument = method;
                    }
                    else if (count == 1)
                    {
                        withArgument = method;
                    }
                }
                found = hasArgument ? (withArgument ?? withoutArgument) : withoutArgument;
                if (found != null)
                {
                    break;
                }
            }
            s_methods[key] = found;
            return found;
        }

        internal static object Send(MonoBehaviour target, string message, bool hasArgument, object argument)
        {
            MethodInfo method = FindMethod(target.GetType(), message, hasArgument);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.GetParameters().Length == 1 ? method.Invoke(target, new object[] { argument }) : method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // Activation: Awake when first active in hierarchy, OnEnable/OnDisable as the state changes.

        internal static void RefreshActivation(GameObject go)
        {
            if (go.m_destroyed)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (!c.m_destroyed)
                {
                    RefreshComponent(c);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                RefreshActivation(child.gameObject);
            }
        }

        internal static void RefreshComponent(Component component)
        {
            MonoBehaviour b = component as MonoBehaviour;
            bool active = component.gameObject.activeInHierarchy;
            if (b == null)
            {
                if (active)
                {
                    component.OnAwake();
                }
                return;
            }
            if (!active)
            {
                if (b.m_enabledState)
                {
                    b.m_enabledState = false;
                    StopCoroutines(b, null, null, null);
                    Send(b, "OnDisable", false, null);
                }
                else if (b.m_awoken)
                {
                    StopCoroutines(b, null, null, null);
                }
                return;
            }
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Send(b, "Awake", false, null);
                if (b.m_destroyed || !b.gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (b.enabled && !b.m_enabledState)
            {
                b.m_enabledState = true;
                Send(b, "OnEnable", false, null);
            }
            else if (!b.enabled && b.m_enabledState)
            {
                b.m_enabledState = false;
                Send(b, "OnDisable", false, null);
            }
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.m_owner = owner;
            coroutine.m_routine = routine;
            coroutine.m_methodName = methodName;
            s_coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static bool IsReady(Coroutine c)
        {
            if (c.m_waitFor != null)
            {
                return c.m_waitFor.m_done;
            }
            return Time.frameCount >= c.m_resumeFrame && Time.time >= c.m_resumeTime;
        }

        private static void Step(Coroutine c)
        {
            c.m_waitFor = null;
            object current;
            try
            {
                if (!c.m_routine.MoveNext())
                {
                    Finish(c);
                    ResumeWaiters(c);
                    return;
                }
                current = c.m_routine.Current;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(c);
                return;
            }
            if (c.m_done)
            {
                return;
            }
            // Anything else yielded, such as null or a WaitForEndOfFrame, resumes on the next
            // frame's coroutine pass. Unity resumes a WaitForEndOfFrame at the end of the same
            // frame, after rendering.
            c.m_resumeFrame = Time.frameCount + 1;
            c.m_resumeTime = 0f;
            if (current is WaitForSeconds)
            {
                c.m_resumeTime = Time.time + ((WaitForSeconds)current).m_seconds;
            }
            else if (current is Coroutine)
            {
                c.m_waitFor = (Coroutine)current;
            }
            else if (current is IEnumerator)
            {
                c.m_waitFor = StartCoroutine(c.m_owner, (IEnumerator)current, null);
            }
            if (c.m_waitFor != null && c.m_waitFor.m_done)
            {
                // Already finished: go on next frame.
                c.m_waitFor = null;
            }
        }

        // A coroutine that waits for one that has just ended goes on at once, as in Unity.
        private static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_waitFor == finished && !c.m_done)
                {
                    Step(c);
                }
            }
        }

        private static void Finish(Coroutine c)
        {
            c.m_done = true;
            s_coroutines.Remove(c);
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done)
                {
                    continue;
                }
                if (c.m_owner.m_destroyed)
                {
                    Finish(c);
                    continue;
                }
                if (IsReady(c))
                {
                    Step(c);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine, string methodName)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (!ReferenceEquals(c.m_owner, owner))
                {
                    continue;
                }
                if ((routine != null && c.m_routine != routine) || (coroutine != null && c != coroutine)
                    || (methodName != null && c.m_methodName != methodName))
                {
                    continue;
                }
                Finish(c);
            }
        }

        // Invoke timers

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            InvokeEntry entry = new InvokeEntry();
            entry.owner = owner;
            entry.methodName = methodName;
            entry.time = Time.time + time;
            entry.repeatRate = repeatRate;
            s_invokes.Add(entry);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            s_invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (methodName == null || e.methodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return s_invokes.Exists(e => ReferenceEquals(e.owner, owner) && e.methodName == methodName);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_invokes.ToArray())
            {
                if (entry.owner.m_destroyed)
                {
                    s_invokes.Remove(entry);
                    continue;
                }
                if (Time.time < entry.time || !entry.owner.gameObject.activeInHierarchy || !s_invokes.Contains(entry))
                {
                    continue;
                }
                if (entry.repeatRate > 0f)
                {
                    entry.time += entry.repeatRate;
                }
                else
                {
                    s_invokes.Remove(entry);
                }
                Send(entry.owner, entry.methodName, false, null);
            }
        }

        // Destruction

        internal static void ScheduleDestroy(Object target, float delay)
        {
            PendingDestroy pending = new PendingDestroy();
            pending.target = target;
            pending.time = Time.time + delay;
            s_pendingDestroys.Add(pending);
        }

        private static void ProcessDestroys()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (PendingDestroy pending in s_pendingDestroys.ToArray())
                {
                    if (pending.time <= Time.time)
                    {
                        s_pendingDestroys.Remove(pending);
                        DestroyNow(pending.target);
                        any = true;
                    }
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target.m_destroyed)
            {
                return;
            }
            GameObject go = target as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component component = target as Component;
            if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                DestroyComponent(component);
                return;
            }
            target.m_destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            Transform transform = go.transform;
            foreach (Transform child in transform.m_children.ToArray())
            {
                DestroyGameObject(child.gameObject);
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is Transform))
                {
                    DestroyComponent(c);
                }
            }
            if (!ReferenceEquals(transform.m_parent, null))
            {
                transform.m_parent.m_children.Remove(transform);
            }
            transform.m_destroyed = true;
            go.m_destroyed = true;
            s_gameObjects.Remove(go);
        }

        private static void DestroyComponent(Component component)
        {
            if (component.m_destroyed)
            {
                return;
            }
            MonoBehaviour b = component as MonoBehaviour;
            if (b != null)
            {
                if (b.m_enabledState)
                {
                    b.m_enabledState = false;
                    Send(b, "OnDisable", false, null);
                }
                if (b.m_awoken)
                {
                    Send(b, "OnDestroy", false, null);
                }
                StopCoroutines(b, null, null, null);
                CancelInvoke(b, null);
                s_behaviours.Remove(b);
            }
            else if (component is AudioSource)
            {
                s_audioSources.Remove((AudioSource)component);
            }
            component.m_destroyed = true;
            component.gameObject.m_components.Remove(component);
        }
    }
}

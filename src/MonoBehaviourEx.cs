/*
 * Base component that adds freezing, optional manual ticking, lazy ActionManager access,
 * named-child lookup and timer-driven method calls. Update forwards Time.deltaTime to the
 * overridable DoUpdate only while the component is neither frozen nor in manual mode. Freeze and
 * UnFreeze flip one flag and call their hooks only when the state actually changes. Timers and
 * actions run through components that are added to the same GameObject on demand.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

using Actions;

public class MonoBehaviourEx : MonoBehaviour
{
    /// <summary>
    /// When true, Update skips DoUpdate, so an owner can call DoUpdate itself with its own delta.
    /// </summary>
    [SerializeField] private bool m_manualUpdate;

    private bool m_frozen;
    public bool frozen
    {
        get { return this.m_frozen; }
    }

    public ActionManager actionManager
    {
        get
        {
            // The component is added on first access, so reading this property can change the
            // GameObject.
            ActionManager actionManager = this.GetComponent<ActionManager>();
            if (actionManager == null)
            {
                actionManager = this.gameObject.AddComponent<ActionManager>();
            }
            return actionManager;
        }
    }

    public virtual void OnFreeze()
    {
    }

    public virtual void OnUnFreeze()
    {
    }

    public void Freeze()
    {
        if (this.m_frozen == false)
        {
            this.m_frozen = true;
            this.OnFreeze();
        }
    }

    public void UnFreeze()
    {
        if (this.m_frozen)
        {
            this.m_frozen = false;
            this.OnUnFreeze();
        }
    }

    public bool manualUpdate
    {
        get { return this.m_manualUpdate; }
        set { this.m_manualUpdate = value; }
    }

    public virtual void DoUpdate(float timeDelta)
    {
    }

    private void Update()
    {
        if (this.m_frozen == false && this.m_manualUpdate == false)
        {
            this.DoUpdate(Time.deltaTime);
        }
    }

    /// <summary>
    /// Freezes the component, so Update stops calling DoUpdate.
    /// </summary>
    public virtual void WillDestroy()
    {
        this.Freeze();
    }

    public virtual void Detach()
    {
        this.transform.parent = null;
    }

    public virtual void Destroy()
    {
        // The one-argument call resolves to UnityEngine.Object.Destroy and removes the whole
        // GameObject at the end of the frame; it does not recurse into this method.
        Destroy(this.gameObject);
    }

    public Actions.Action RunAction(Actions.Action action)
    {
        return this.RunAction(action, this.gameObject);
    }

    public Actions.Action RunAction(Actions.Action action, GameObject target)
    {
        ActionManager actionManager = this.gameObject.GetComponent<ActionManager>();
        if (actionManager == null)
        {
            actionManager = this.gameObject.AddComponent<ActionManager>();
        }

        actionManager.RunAction(action, target);
        return action;
    }

    static public T GetComponentInChild<T>(GameObject parent, string childName) where T : Component
    {
        if (parent == null)
        {
            return null;
        }

        // Only direct children are checked; a child with the right name but no T is passed over,
        // and the search continues.
        foreach (Transform child in parent.transform)
        {
            if (child.name == childName)
            {
                T component = child.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
        }

        return null;
    }

    public T GetComponentInChild<T>(string childName) where T : Component
    {
        foreach (Transform child in this.transform)
        {
            if (child.name == childName)
            {
                T component = child.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
        }

        return null;
    }

    public GameObject GetObjectInChild(string childName)
    {
        foreach (Transform child in this.transform)
        {
            if (child.name == childName)
            {
                return child.gameObject;
            }
        }

        return null;
    }

    public List<T> GetObjects<T>(bool searchRecursively = false) where T : Component
    {
        return ComponentExtensions.GetObjects<T>(this, searchRecursively);
    }

    public T GetObject<T>(string name = "", bool searchRecursively = false) where T : Component
    {
        return ComponentExtensions.GetObject<T>(this, name, searchRecursively);
    }

    public GameObject GetChild(string name, bool searchRecursively = false)
    {
        return ComponentExtensions.GetChild(this, name, searchRecursively);
    }

    public Timer AddTimer(float time, Action<Timer> callback)
    {
        return this.AddTimer(time, callback, false);
    }

    public Timer AddTimer(float time, Action<Timer> callback, bool cyclic)
    {
        // Each call adds a new Timer component to this GameObject.
        Timer timer = this.gameObject.AddComponent<Timer>();
        timer.Init(time, callback, cyclic);
        return timer;
    }

    /// <summary>
    /// Hides MonoBehaviour.Invoke and runs the method through a Timer and reflection, so it can
    /// also reach private methods declared on base classes.
    /// </summary>
    public void Invoke(string methodName, float time)
    {
        this.AddTimer(time, (t) =>
        {
            this.DoInvoke(methodName);
        });
    }

    private void DoInvoke(string methodName)
    {
        Type baseType = this.GetType();
        // Reflection on the runtime type does not return private methods declared on base classes,
        // so the loop below repeats the lookup on each base type.
        MethodInfo method = baseType.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
        baseType = baseType.BaseType;
        while (method == null && baseType != null)
        {
            method = baseType.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
            baseType = baseType.BaseType;
        }

        if (method != null)
        {
            // No arguments are passed, so only parameterless methods can be invoked this way.
            method.Invoke(this, null);
        }
        else
        {
            Debug.Log("failed to call " + methodName + " for " + this.name + " (" + this.GetType() + ")");
        }
    }

    public void InvokeRepeating(string methodName, float time)
    {
        // Uses the same delay for the first call and for each repeat, through a cyclic timer.
        this.AddTimer(time, (t) =>
        {
            this.DoInvoke(methodName);
        }, true);
    }

    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
        // A one-shot timer makes the first call and then starts the cyclic overload with
        // repeatRate. For example, time 2 and rate 0.5 give calls at 2, 2.5, 3 and so on.
        this.AddTimer(time, (t) =>
        {
            this.DoInvoke(methodName);
            this.InvokeRepeating(methodName, repeatRate);
        });
    }

    public GameObject Root
    {
        get
        {
            // Walks parent links to the top of the hierarchy; an object with no parent returns
            // itself.
            Transform root = this.transform;
            while (root.parent != null)
            {
                root = root.parent;
            }

            return root.gameObject;
        }
    }
}

/*
 * Extension and static helpers over Unity objects: scale and layer setters, list filtering,
 * reflection-based copying of one component's declared members onto another, and searches and
 * removals over the Transform hierarchy. Enumerating a Transform yields direct children only, so
 * the Find methods recurse for deeper levels. The GetChildComponents family instead uses
 * GetComponentsInChildren and then drops the root's own components. AddComponent pairs
 * AddComponent<T> with GetCopyOf, so it copies only what GetCopyOf's flags reach.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public static class ComponentUtils
{
    /// <summary>
    /// Resetting localScale to one makes lossyScale equal the parents' combined scale, so dividing
    /// gives the local scale needed; with a parent scale of (2,2,2) and a target of (1,1,1) the
    /// result is (0.5,0.5,0.5).
    /// </summary>
    public static void SetLossyScale(this Transform transform, Vector3 globalScale)
    {
        transform.localScale = Vector3.one;
        transform.localScale = new Vector3(globalScale.x / transform.lossyScale.x, globalScale.y / transform.lossyScale.y, globalScale.z / transform.lossyScale.z);
    }

    public static void RemoveValues<T>(this List<T> values, System.Func<T, bool> match)
    {
        if (values != null)
        {
            // Walking from the end means RemoveAt never shifts an index that is still to be
            // visited.
            for (var i = values.Count - 1;i >= 0;i--)
            {
                if (match(values[i]))
                {
                    values.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Returns the index of the highest set bit: a value of 8 (binary 1000) shifts four times, so i
    /// is 4 and the result is 3. A mask with several bits yields only its highest layer, and an
    /// empty mask yields -1.
    /// </summary>
    public static int LayerMaskToLayer(this LayerMask layerMask)
    {
        int i = 0;
        var layer = layerMask.value;
        while(layer > 0)
        {
            layer = layer >> 1;
            i++;
        }
        return i - 1;
    }

    public static void SetLayer(this GameObject self,int layer, bool includeChildren = true)
    {
        self.layer = layer;
        if (includeChildren)
        {
            Transform[] trans = self.transform.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < trans.Length; i++)
            {
                trans[i].gameObject.layer = layer;
            }
        }
    }
    /// <summary>
    /// DeclaredOnly limits GetCopyOf to members declared on the exact runtime type, so anything
    /// inherited from a base class, Component's own members included, is not copied.
    /// </summary>
    static BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Default | BindingFlags.DeclaredOnly;
    
    public static T GetCopyOf<T>(this Component comp, T other) where T : Component
    {
        System.Type type = comp.GetType();
        if (type != other.GetType()) return null; // type mis-match
        
        PropertyInfo[] pinfos = type.GetProperties(flags);
        foreach (var pinfo in pinfos)
        {
            if (pinfo.CanWrite)
            {
                try
                {
                    Debug.Log("Copy Property = " + pinfo);
                    pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
                }
                catch { } // Some properties throw when read or written; they are skipped.
            }
        }
        // Fields are copied after properties and without a try, so an exception from a field's
        // SetValue leaves the method; reference-type fields end up shared between both components.
        FieldInfo[] finfos = type.GetFields(flags);
        foreach (var finfo in finfos)
        {
            Debug.Log("Copy Field = " + finfo + " - value = " + finfo.GetValue(other));
            finfo.SetValue(comp, finfo.GetValue(other));
        }
        return comp as T;
    }
    /// <summary>
    /// Searches below obj, not obj itself, in pre-order: each child is tested for the name and a T
    /// component before its subtree is searched, and default(T) is returned when nothing matches.
    /// </summary>
    public static T FindChildRecursive<T>(GameObject obj, string name)
    {
        foreach (Transform transform in obj.transform)
        {
            if (transform.name == name)
            {
                if (transform.gameObject.GetComponent<T>() != null)
                {
                    return transform.gameObject.GetComponent<T>();
                }
            }

            T child = FindChildRecursive<T>(transform.gameObject, name);

            if (child != null)
            {
                return child;
            }
        }

        return default(T);
    }

    /// <summary>
    /// Pre-order collection that includes obj itself, with at most one T per object; the caller
    /// must pass a non-null list.
    /// </summary>
    public static void FindRecursive<T>(GameObject obj, ref List<T> list)
    {
        if (obj.GetComponent<T>() != null)
        {
            list.Add(obj.GetComponent<T>());
        }
        foreach (Transform transform in obj.transform)
        {
            FindRecursive<T>(transform.gameObject, ref list);
        }
    }

    public static T FindFirstRecursive<T>(GameObject obj)
    {
        if (obj.GetComponent<T>() != null)
        {
            return obj.GetComponent<T>();
        }
        foreach (Transform transform in obj.transform)
        {
            if (transform.gameObject.GetComponent<T>() != null)
            {
                return transform.gameObject.GetComponent<T>();
            }

            T child = FindFirstRecursive<T>(transform.gameObject);

            if (child != null)
            {
                return child;
            }
        }
        return default(T);
    }

    /// <summary>
    /// Destroys only direct children, together with their subtrees, working backwards over a
    /// snapshot array. DestroyImmediate takes effect at once, as edit-mode code requires; otherwise
    /// destruction is deferred to the end of the frame.
    /// </summary>
    public static void RemoveAllChilds<T>(this T tm, bool immediate = false) where T : Component
    {
        var trans = GetFirstChildComponents<Transform>(tm);
        if (trans != null)
        {
            for (int i = trans.Length - 1; i >= 0; i--)
            {
                var t = trans[i]; 
                if (t)
                {
                    if (immediate)
                    {
                        GameObject.DestroyImmediate(t.gameObject);
                    }
                    else
                    {
                        GameObject.DestroyObject(t.gameObject);
                    }
                }
            }
        }
    }

    public static void RemoveAllChilds(this GameObject go, bool immediate = false)
    {
        if (go)
        {
            RemoveAllChilds<Transform>(go.transform, immediate);
        }
    }

    /// <summary>
    /// The result is null when toAdd's runtime type is not exactly T, because GetCopyOf rejects the
    /// pair.
    /// </summary>
    public static T AddComponent<T>(this GameObject go, T toAdd) where T : Component
    {
        return go.AddComponent<T>().GetCopyOf(toAdd);
    }

    public static T GetChildComponent<T>(this Behaviour go, bool includeInactive = false) where T : Component
    {
        var comps = GetChildComponents<T>(go, includeInactive);
        return (comps.Length > 0) ? comps[0] : (T)null;
    }

    public static T GetChildComponent<T>(this GameObject go, bool includeInactive = false) where T : Component
    {
        var comps = GetChildComponents<T>(go, includeInactive);
        return (comps.Length > 0) ? comps[0] : (T)null;
    }

    public static T[] GetChildComponents<T>(this UnityEngine.Behaviour go,bool includeInactive = false) where T : Component
    {
        // GetComponentsInChildren also returns components on go itself; comparing transforms drops
        // those and keeps the remaining order.
        T[] comps = go.GetComponentsInChildren<T>(includeInactive);
        List<T> found = new List<T>();
        for (int i = 0; i < comps.Length; i++)
        {
            var t = comps[i];
            if (t.transform == go.transform)
            {
                continue;
            }
            found.Add(t);
        }
        return found.ToArray();
    }

    public static T[] GetChildComponents<T>(this UnityEngine.GameObject go, bool includeInactive = false) where T : Component
    {
        T[] comps = go.GetComponentsInChildren<T>(includeInactive);
        List<T> found = new List<T>();
        for (int i = 0; i < comps.Length; i++)
        {
            var t = comps[i];
            if (t.transform == go.transform)
            {
                continue;
            }
            found.Add(t);
        }
        return found.ToArray();
    }

    public static T[] GetFirstChildComponents<T>(this Component go) where T : Component
    {
        return GetFirstChildComponents<T>(go.transform);
    }
    public static T[] GetFirstChildComponents<T>(this Transform go) where T : Component
    {
        List<T> comps = new List<T>();
        // Takes one component per direct child through GetComponent, skips children without a T
        // and never searches grandchildren.
        foreach (Transform trans in go)
        {
            T comp = trans.GetComponent<T>();
            if (comp)
            {
                comps.Add(comp);
            }
        }
        return comps.ToArray();
    }

    public static T[] GetFirstChildComponents<T>(this GameObject go) where T : Component
    {
        return GetFirstChildComponents<T>(go.transform);
    }
    //未使用警告
    public static void Unused<T>(this T value)
    { 
    
    }
}

/*
 * Orders children in the Unity hierarchy by name or by world x position, and also sorts plain
 * arrays and lists of components by the same keys. The Transform overloads move siblings with
 * SetSiblingIndex, so the hierarchy itself is reordered. The array and list overloads only reorder
 * the collection passed in.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SortObjects
{
    /// <summary>
    /// Sorts the child objects by name, GameObject should be the parent of child gameObjects that need sorting.
    /// </summary>
    public static void SortByName(this GameObject parentObject)
    {
        SortByName(parentObject.transform);
    }

    /// <summary>
    /// Sorts the child objects by x position, GameObject should be the parent of child gameObjects that need sorting.
    /// </summary>
    public static void SortByXAxis(this GameObject parentObject)
    {
        SortByXAxis(parentObject.transform);
    }

    /// <summary>
    ///  sorts the child objects by name, transform should be the parent of child transforms that need sorting.
    /// </summary>
    public static void SortByName(Transform parentTransform)
    {
        // Bubble sort on the live hierarchy: an out-of-order pair is swapped by giving the left
        // child the right child's sibling index. The array is refilled from the hierarchy after
        // every pass, and passes repeat until one makes no move; for names B, A, C the first pass
        // yields A, B, C and the second confirms it. With zero or one child the inner loop never
        // runs, so the method returns after one pass.
        Transform[] children = new Transform[parentTransform.childCount];
        for (int i = 0; i < children.Length; i++)
        {
            children[i] = parentTransform.GetChild(i);
        }
        bool complete = false;
        while (!complete)
        {
            complete = true;
            for (int i = 0; i < children.Length - 1; i++)
            {
                // string.CompareTo uses culture-sensitive comparison, character by character, so
                // "Item10" sorts before "Item2".
                int result = children[i].name.CompareTo(children[i + 1].name);
                if (result > 0)
                {
                    children[i].transform.SetSiblingIndex(children[i + 1].GetSiblingIndex());
                    complete = false;
                }
            }
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = parentTransform.GetChild(i);
            }
        }
    }
    /// <summary>
    ///  sorts the child objects by x position, transform should be the parent of child transforms that need sorting.
    /// </summary>
    public static void SortByXAxis(Transform parentTransform)
    {
        Transform[] children = new Transform[parentTransform.childCount];
        for (int i = 0; i < children.Length; i++)
        {
            children[i] = parentTransform.GetChild(i);
        }
        bool complete = false;
        while (!complete)
        {
            complete = true;
            for (int i = 0; i < children.Length - 1; i++)
            {
                // World x is compared, so children at equal x are never swapped.
                int result = children[i].position.x.CompareTo(children[i + 1].position.x);
                if (result > 0)
                {
                    children[i].transform.SetSiblingIndex(children[i + 1].GetSiblingIndex());
                    complete = false;
                }
            }
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = parentTransform.GetChild(i);
            }
        }
    }

    /// <summary>
    /// Sorts the array by name.
    /// </summary>
    /// <param name="components">Components.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static void SortByName<T>(T[] components) where T : Component
    {
        // Array.Sort is not stable, so components with equal names may end in any order; the
        // hierarchy is left untouched.
        System.Array.Sort(components, delegate(T x, T y)
        {
            return x.gameObject.name.CompareTo(y.gameObject.name);
        });
    }

    /// <summary>
    /// Sorts the array by x axis.
    /// </summary>
    /// <param name="components">Components.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static void SortByXAxis<T>(T[] components) where T : Component
    {
        System.Array.Sort(components, delegate(T x, T y)
        {
            return x.transform.position.x.CompareTo(y.transform.position.x);
        });
    }

    /// <summary>
    /// Sorts the list by x axis.
    /// </summary>
    /// <param name="components">Components.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static void SortByXAxis<T>(List<T> components) where T : Component
    {
        if (components != null)
        {
            components.Sort(delegate(T x, T y)
            {
                return x.transform.position.x.CompareTo(y.transform.position.x);
            });
        }
    }
}

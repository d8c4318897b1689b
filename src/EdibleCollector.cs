/*
 * Gathers the directly edible EdibleContext components found under a set of container objects into
 * a dictionary, then reports whether any item is still available and consumes one on request. An
 * item counts as available while its GameObject is active. Each enabled instance adds itself to a
 * static list that other code can use to reach every enabled collector. Start fills the
 * dictionary, so Consumable returns false before Start has run, and Consume does not check for
 * null, so it needs Start to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is a container for all the possible sources of edible items i.e. leaf, drop, etc.
/// </summary>
public class EdibleCollector : MonoBehaviour
{
    //Indicates the type of food that source contains.
    public EdibleType type;
    public GameObject[] edibleContainers;
    public static List<EdibleCollector> collectors;
    /// <summary>
    /// Keys are the edible sources; each value lists the contexts that are actually consumed for
    /// that key, which is either the key itself or a copy of its edibles array.
    /// </summary>
    public Dictionary<EdibleContext, List<EdibleContext>> edibles;
    //Returns true if there is food available in this collector.
    public bool Consumable()
    {
        if (edibles != null)
        {
            foreach (KeyValuePair<EdibleContext, List<EdibleContext>> kp in edibles)
            {
                for (int i = 0; i < kp.Value.Count; i++)
                {
                    // Scans every list in turn and stops at the first context whose GameObject is
                    // active; inactive entries are treated as already eaten.
                    if (kp.Value[i].gameObject.active)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    //Returns true if a thing has been consumed.
    public bool Consume()
    {
        foreach (KeyValuePair<EdibleContext, List<EdibleContext>> kp in edibles)
        {
            if (kp.Value.Count > 0)
            {
                for (int i = 0; i < kp.Value.Count; i++)
                {
                    if (kp.Value[i].gameObject.active)
                    {
                        // Only one item is consumed per call: the first active one in dictionary
                        // iteration order.
                        kp.Value[i].Consume();
                        return true;
                    }
                }
            }
            else
            {
                edibles.Remove(kp.Key);
            }
        }
        return false;
    }
    void OnEnable()
    {
        if (collectors == null)
        {
            collectors = new List<EdibleCollector>();
        }
        // One entry is added per enable; OnDisable removes every entry equal to this instance.
        collectors.Add(this);
    }
    void OnDisable()
    {
        if (collectors == null)
        {
            return;
        }
        collectors.RemoveAll(delegate(EdibleCollector s)
        {
            return s == this;
        });
    }
    void Start()
    {
        EdibleContext[] contexts = null;
        edibles = new Dictionary<EdibleContext, List<EdibleContext>>();
        foreach (var container in edibleContainers)
        {
            contexts = container.GetComponentsInChildren<EdibleContext>();
            foreach (var cxt in contexts)
            {
                // Contexts that are not directly edible are skipped, and a context found under
                // more than one container is added only once.
                if (cxt.directlyEdible && !edibles.ContainsKey(cxt))
                {
                    // An eatThis context is its own single item; otherwise its edibles array is
                    // copied into a new list, and a context with no edibles gets no entry at all.
                    if (cxt.eatThis)
                    {
                        edibles.Add(cxt, new List<EdibleContext>());
                        edibles[cxt].Add(cxt);
                    }
                    else if (cxt.edibles != null && cxt.edibles.Length > 0)
                    {
                        edibles.Add(cxt, new List<EdibleContext>(cxt.edibles));
                    }
                }
            }
        }
    }
}

/*
 * Deactivates its object and all children if any of these holds: the current level is below
 * minLevel, the level differs from a nonzero exclusiveLevel, or ignoreOnTutorialUnlock is set and
 * the tutorial is unlocked. Enabled instances join a static list, and Evaluate rechecks every live
 * one. Nothing here reactivates an object.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelExclusivity : MonoBehaviour
{
    public int minLevel = 3;
    public int exclusiveLevel = 0;
    public bool ignoreOnTutorialUnlock = false;

    static List<LevelExclusivity> instances;

    public static void Evaluate()
    {
        if (instances != null)
        {
            instances.RemoveAll(delegate(LevelExclusivity s)
            {
                return s == null;
            });
            for (int i = 0; i < instances.Count; i++)
            {
                instances[i].UpdateExclusivity();
            }
        }
    }

    void Start()
    {
        UpdateExclusivity();
    }

    void OnEnable()
    {
        if (instances == null)
        {
            instances = new List<LevelExclusivity>();
        }
        instances.RemoveAll(delegate(LevelExclusivity s)
        {
            return s == null;
        });
        if (!instances.Contains(this))
            instances.Add(this);
    }

    void OnDisable() { }

    void UpdateExclusivity()
    {
        // An exclusiveLevel of 0 means there is no single-level restriction.
        if (ignoreOnTutorialUnlock && GameController.TutorialUnlocked() ||
            GameController.level < minLevel || (exclusiveLevel > 0 && GameController.level != exclusiveLevel))
        {
            gameObject.SetActiveRecursively(false);
        }
    }
}

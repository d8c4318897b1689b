using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// This component is attached to any "intermediate level", a place where scenes should be loaded in unloaded, a place with no player and no time in which to do those things.
/// Once the intermediate scene loads it and then destroys itself. It is not intended to be saved with scenes, only intermediate scenes exist as their own scenes.
/// </summary>
public class IntermediateLevel : MonoBehaviour
{
    public string levelName = string.Empty;
    public bool unloadUnused = true;

    private IEnumerator Start()
    {
        // Waits for the load that brought in this scene to finish before starting a new one.
        while (Application.isLoadingLevel)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);
        AsyncOperation op;
        if (unloadUnused)
        {
            // Unloaded assets are freed before the next level loads, which keeps peak memory
            // lower.
            op = Resources.UnloadUnusedAssets();
            GC.Collect();
            while (!op.isDone)
            {
                yield return null;
            }
        }
        else
        {
            GC.Collect();
        }
        // Additive, so this object survives until the new level is done and then removes itself.
        op = Application.LoadLevelAdditiveAsync(levelName);
        while (!op.isDone)
        {
            yield return null;
        }
        Destroy(gameObject);
    }
}

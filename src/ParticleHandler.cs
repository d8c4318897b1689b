/*
 * On OnSpawn, plays the particle system, waits its duration, then checks every 0.1 seconds until
 * it and its children have no live particles before calling ObjectFactory.Recycle.
 */
using UnityEngine;
using System.Collections;

public class ParticleHandler : MonoBehaviour {

    void OnSpawn()
    {        
        particleSystem.Play();
        
        StartCoroutine(Recycle());    
    }
    
    IEnumerator Recycle()
    {
        yield return new WaitForSeconds(particleSystem.duration);
        
        while (particleSystem.IsAlive(true))
        {
            yield return new WaitForSeconds(0.1f);            
        }

        ObjectFactory.Recycle(gameObject);
    }
}

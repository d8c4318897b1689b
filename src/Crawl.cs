/*
 * Wanders the local position in X and Y within roughly plus or minus crawlDistance, using Perlin
 * noise; Z stays zero.
 */
using UnityEngine;

public class Crawl : MonoBehaviour {

    public Vector3 crawlDistance;

    public float speed = 1;
    float phase;

    void Awake(){
        // A random starting phase keeps separate objects from moving in step.
        phase = Random.value*1000;
    }

    void Update () {
        phase += Time.deltaTime * speed;
        transform.localPosition = new Vector3((Mathf.PerlinNoise(phase,0)*2-1)*crawlDistance.x, (Mathf.PerlinNoise(0,phase)*2-1)*crawlDistance.y, 0);
    }
}

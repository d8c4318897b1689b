/*
 * Shows a collectible extra-life pickup from time to time, cycling through its starting spot and
 * colour and a set of alternate spots and colours. A single Start coroutine loops forever. While
 * the pickup is hidden, the coroutine waits 180 to 240 seconds. It then shows the pickup at the
 * next spot, grows it in over about a second, leaves it up for at most 50 seconds and shrinks it
 * away. OnTriggerEnter adds a life and hides the pickup, and the coroutine watches
 * renderer.enabled to notice this.
 */
using System.Collections;
using UnityEngine;

public class ExtraLife : MonoBehaviour
{
    public Transform[] alternatePositions;
    public Color[] alternateColors;
    tk2dSprite sprite;

    private IEnumerator Start()
    {
        sprite = GetComponent<tk2dSprite>();
        // Shared index into positions and colors; index 0 is the object's own starting position
        // and the sprite's starting colour.
        int alternate = 0;
        var positions = new System.Collections.Generic.List<Vector3>();
        positions.Add(transform.position);
        foreach (Transform t in alternatePositions)
        {
            positions.Add(t.position);
        }
        var colors = new System.Collections.Generic.List<Color>();
        colors.Add(sprite.color);
        foreach (Color c in alternateColors)
        {
            colors.Add(c);
        }
        float phase = 0f;
        // Beyond level 1 the pickup starts hidden, so the first showing waits a full random delay;
        // on level 1 or lower it starts visible, so the first pass skips the wait.
        if (GameController.level > 1)
        {
            renderer.enabled = false;
            collider.enabled = false;
        }
        while (true)
        {
            if (!renderer.enabled)
                yield return new WaitForSeconds(Random.Range(180f, 240f));
            // Lives are capped: no pearl is shown at 5 or more; it is hidden, and the loop checks
            // again after another wait.
            if (Zennevo.Instance.Lives < 5)
            {
                transform.position = positions[alternate];
                sprite.color = colors[alternate];
                renderer.enabled = true;
                collider.enabled = true;
                SoundRegistry.PlayOneShotAtPoint("Pearl Appears", transform.position, 1f);
                // phase counts down from 1 by frame time, and Lerp(one, zero, phase) turns it into
                // a growing scale: phase 1 gives scale 0, phase 0.25 gives 0.75.
                phase = 1f;
                while (phase > 0f)
                {
                    transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, phase);
                    yield return null;
                    phase -= Time.deltaTime;
                }
                // Reused as a 50-second countdown; OnTriggerEnter hiding the renderer ends the
                // wait early.
                phase = 50f;
                while (phase > 0f)
                {
                    phase -= Time.deltaTime;
                    if (!renderer.enabled)
                        break;
                    yield return null;
                }
                // The same countdown with the Lerp ends swapped, so the scale shrinks from 1
                // toward 0; this also runs after a pickup has been collected and is already
                // hidden.
                phase = 1f;
                while (phase > 0f)
                {
                    transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, phase);
                    yield return null;
                    phase -= Time.deltaTime;
                }
                // Steps round the positions; with two alternates the order is 0, 1, 2, 0.
                alternate = (alternate + 1) % positions.Count;
                renderer.enabled = false;
                collider.enabled = false;
            }
            else
            {
                renderer.enabled = false;
                collider.enabled = false;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Only the Zennevo instance's own GameObject counts; other colliders entering the trigger
        // are ignored.
        if (other.gameObject == Zennevo.Instance.gameObject)
        {
            Zennevo.Instance.Lives++;
            SoundRegistry.PlayOneShotAtPoint("Pearl Collected", transform.position, 1f);
            renderer.enabled = false;
            collider.enabled = false;
        }
    }
}

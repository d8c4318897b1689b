/*
 * Rolls the end credits once the scene starts, then loads the next scene. Start fades the camera
 * in, runs StartRoll, fades out, and loads the win screen or the main menu depending on
 * GameController.gameWon, which it clears. StartRoll plays the outro sound, builds one text object
 * per entry in credits, stacked downward under this transform, and moves the whole stack from
 * startPosition to endPosition over the sound's length. Any key cuts the scroll short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreditScroller : MonoBehaviour {
    [System.Serializable]
    public
    class Credit {
        public string text;
        public bool isTitle;
    }

    public GameObject creditPrototype;
    public GameObject titlePrototype;
    public Vector3 startPosition;
    public Vector3 endPosition;
    public Credit[] credits;
    public float creditSpacing = 1.0f, titleSpacing = 1.2f;
    public float creditTime = 30f;

    Material material;
    float lastPosition;

    /// <summary>
    /// Each line sits lastPosition further down; with default spacing a title then a credit land at
    /// y -1.2 and -2.2. The first clone's material is then shared by every later clone.
    /// </summary>
    GameObject AddCredit(string text, bool title) {
        var go = (GameObject)Instantiate(title ? titlePrototype : creditPrototype);
        if (material == null) {
            material = go.renderer.material;
            material.color = Color.black; // lolhax, but why not?
        } else {
            go.renderer.material = material;
        }
        go.transform.parent = transform;
        lastPosition += title ? titleSpacing : creditSpacing;
        go.transform.localPosition = new Vector3(0, -lastPosition, 0);
        go.transform.localScale = Vector3.one;
        go.GetComponent<TextMesh>().text = text;
        return go;
    }

	public Coroutine RollCredits() {
		return StartCoroutine (StartRoll ());
	}

    IEnumerator Start() {
        yield return CameraFader.Instance.FadeIn(1f);
        
        yield return RollCredits();
        
        yield return CameraFader.Instance.FadeOut(1f);
        if (GameController.gameWon) {
            // Cleared so the next credits roll goes to the main menu.
            GameController.gameWon = false;
            Application.LoadLevel("winScreen_load");
        } else {
            Application.LoadLevel("mainMenu_load");
        }
    }

    IEnumerator StartRoll() {
        var source = SoundRegistry.PlayOneShot("OutroMenu", 1f);
        // The scroll length follows the outro clip, replacing the inspector value.
        creditTime = source.clip.length;
        lastPosition = 0;
        transform.position = startPosition;
        foreach (var cr in credits) {
            AddCredit(cr.text, cr.isTitle);
        }
        yield return new WaitForSeconds(1f);
        // Phase falls by deltaTime/creditTime per frame, so the stack reaches endPosition after
        // creditTime seconds; a 60s clip at 30 fps steps about 0.00056 each frame.
        for (float phase = 1; phase > 0; phase -= Time.deltaTime / creditTime) {
            transform.position = Vector3.Lerp(endPosition, startPosition, phase);
            // Skipping also skips the trailing one-second wait.
            if (Input.anyKey) {
                yield break;
            }
            yield return null;
        }
        yield return new WaitForSeconds(1f);
    }
}

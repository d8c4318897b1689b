/*
 * One frog loops random fly-eating clips. When warned of danger, it plays a drum sequence once,
 * and Idle waits while the danger flag is set.
 */
using UnityEngine;
using System.Collections;

public class Frog : MonoBehaviour {
	
	private static Frog instance;
	
	public tk2dAnimatedSprite sprite;	
	
	private bool danger;
	
	void Start()
	{
		instance = this;
		danger = false;
		StartCoroutine(Idle());
	}
	
	/// <summary>
	/// Returns -1 while a drum sequence is running; otherwise it starts one and returns 4. It
	/// depends on instance, which Start sets.
	/// </summary>
	public static float DangerApproaching()
	{
		if(instance.danger) return -1;
		instance.StartCoroutine(instance.Danger());
		return 4f;
	}
	
	IEnumerator Danger()
	{
		if(danger) yield break;
		danger = true;
		
		// Each wait lasts as long as PlaySafe reports, so the clips play back to back; the
		// playDrum time is tripled.
		yield return new WaitForSeconds(sprite.PlaySafe("turnToDrum"));
		yield return new WaitForSeconds(sprite.PlaySafe("picUpSticks"));
		yield return new WaitForSeconds(sprite.PlaySafe("startPlayDrum"));
		SoundRegistry.PlayOneShot("Frog Drum", 1);
		yield return new WaitForSeconds(sprite.PlaySafe("playDrum") * 3);
		yield return new WaitForSeconds(sprite.PlaySafe("stopPlayDrum"));
		yield return new WaitForSeconds(sprite.PlaySafe("putBackSticks"));
		yield return new WaitForSeconds(sprite.PlaySafe("turnFromDrum"));
		
		danger = false;
		
		sprite.PlaySafe("idle");
	}
	
	IEnumerator Idle()
	{
		while(true)
		{
			while(danger) yield return null;
			// The integer Range excludes its upper bound, so only cases 0 to 2 occur.
			switch(UnityEngine.Random.Range(0, 3))
			{
			case 0:
				yield return new WaitForSeconds(sprite.PlaySafe("eatFly01"));
				break;
			case 1:
				yield return new WaitForSeconds(sprite.PlaySafe("eatFly02"));
				break;
			case 2:
				yield return new WaitForSeconds(sprite.PlaySafe("eatFly03"));
				break;
			}
			// A warning that came during the fly clip keeps its drumming.
			if(!danger) sprite.PlaySafe("idle");
			// A pause of 1 to 2 s separates the fly clips.
			yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
		}
	}

}

using UnityEngine;

/// <summary>
/// The created object stays in the scene after playing; only PlayOnceAudioClip schedules its
/// removal.
/// </summary>
public class bbAudioUtility {
	public bbAudioUtility()  {
	}

	/// <summary>
	/// Plays the AudioClip at a given position
	/// </summary>
	public static AudioSource PlayAudioClip( AudioClip argClip, Vector3 argPosition, float argVolume, float argPitch )  {
		GameObject aNewGO = new GameObject( "One shot audio" );
		aNewGO.transform.position = argPosition;
		AudioSource sourceFX = aNewGO.AddComponent< AudioSource >();
		sourceFX.clip = argClip;
		sourceFX.volume = argVolume;
		sourceFX.pitch = argPitch;
		sourceFX.Play();
		return sourceFX;
	}

	/// <summary>
	/// Plays the AudioClip at a given position and destroys the temprorary game object associated
	/// </summary>
	public static void PlayOnceAudioClip( AudioClip argClip, Vector3 argPosition, float argVolume, float argPitch )  {

		AudioSource source = PlayAudioClip( argClip, argPosition, argVolume, argPitch );
		// The 0.15 second margin lets playback finish before the object is destroyed; the clip lasts
		// its length divided by the pitch, so a pitch below 1 plays longer.
		Object.Destroy( source.gameObject, argClip.length / Mathf.Abs( argPitch ) + 0.15f );
	}
}

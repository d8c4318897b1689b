using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A named sound of the SoundRegistry: one of its clips is picked at random for each play. Each
/// played source is scaled by the volume of its kind (music or sound).
/// </summary>
[System.Serializable]
public class RegistrySound
{
	public static float musicVolume = PlayerPrefs.GetFloat("musicVolume", 1f);
	public static float soundVolume = PlayerPrefs.GetFloat("soundVolume", 0.75f);

	private static List<Voice> voices = new List<Voice>();

	public string name;
	public AudioClip[] clips;
	public float volume = 1f;
	public bool music;

	/// <summary>
	/// Sits on each played source and keeps its own volume and fade.
	/// </summary>
	class Voice : MonoBehaviour
	{
		internal RegistrySound sound;
		internal AudioSource source;
		internal float volume;
		internal float fade = 1f;
		internal float fadeSpeed;

		internal void Apply()
		{
			source.volume = volume * fade * (sound.music ? musicVolume : soundVolume);
		}

		internal void FadeOut(float argTime)
		{
			// A time of zero stops the source on its next Update.
			fadeSpeed = argTime > 0f ? 1f / argTime : 1f;
			if (argTime <= 0f)
			{
				fade = 0f;
			}
		}

		void Update()
		{
			if (fadeSpeed == 0f)
			{
				return;
			}
			fade -= fadeSpeed * RealTime.deltaTime;
			if (fade > 0f)
			{
				Apply();
			}
			else
			{
				source.Stop();
				Destroy(gameObject);
			}
		}
	}

	public static void UpdateVolumes()
	{
		foreach (Voice voice in Live())
		{
			if (voice.source.isPlaying)
			{
				voice.Apply();
			}
		}
	}

	private static List<Voice> Live()
	{
		voices.RemoveAll(v => v == null);
		return voices;
	}

	/// <summary>
	/// A one-shot is destroyed once its clip is done; a loop stays until stopped by the caller or
	/// faded.
	/// </summary>
	internal AudioSource Play(Vector3 argPosition, Transform argParent, float argVolume, bool argLoop)
	{
		AudioClip clip = clips[Random.Range(0, clips.Length)];
		AudioSource source = bbAudioUtility.PlayAudioClip(clip, argPosition, 0f, 1f);
		source.gameObject.name = name;
		source.transform.parent = argParent;
		if (argLoop)
		{
			source.loop = true;
			source.Play();
		}
		else
		{
			Object.Destroy(source.gameObject, clip.length + 0.15f);
		}
		Voice voice = source.gameObject.AddComponent<Voice>();
		voice.sound = this;
		voice.source = source;
		voice.volume = volume * argVolume;
		voice.Apply();
		voices.Add(voice);
		return source;
	}

	/// <summary>
	/// A source of this sound still playing, and not fading, on the given transform.
	/// </summary>
	internal AudioSource PlayingOn(Transform argTransform)
	{
		foreach (Voice voice in Live())
		{
			if (voice.sound == this && voice.transform.parent == argTransform && voice.fadeSpeed == 0f && voice.source.isPlaying)
			{
				return voice.source;
			}
		}
		return null;
	}

	internal static void Fade(string argName, float argTime)
	{
		foreach (Voice voice in Live())
		{
			if (voice.sound.name == argName && voice.fadeSpeed == 0f && voice.source.isPlaying)
			{
				voice.FadeOut(argTime);
			}
		}
	}
}

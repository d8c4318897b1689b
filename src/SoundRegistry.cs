using UnityEngine;

/// <summary>
/// The sibling of ObjectRegistry for sounds. Static calls go through the registry enabled last;
/// an unknown name logs a warning and gives null. One-shots remove themselves when done.
/// </summary>
public class SoundRegistry : ScriptableObject
{
	private static SoundRegistry _instance = null;

	public RegistrySound[] sounds;

	private static RegistrySound FindSound(string argName)
	{
		if (_instance != null && _instance.sounds != null)
		{
			foreach (RegistrySound sound in _instance.sounds)
			{
				if (sound != null && sound.name == argName && sound.clips != null && sound.clips.Length > 0)
				{
					return sound;
				}
			}
		}
		Debug.LogWarning(argName + " does not exist in the sound registry or has no clips", _instance);
		return null;
	}

	public static AudioSource PlayOneShot(string argName, float argVolume)
	{
		return PlayOneShotAtPoint(argName, Vector3.zero, argVolume);
	}

	public static AudioSource PlayOneShotAtPoint(string argName, Vector3 argPoint)
	{
		return PlayOneShotAtPoint(argName, argPoint, 1f);
	}

	public static AudioSource PlayOneShotAtPoint(string argName, Vector3 argPoint, float argVolume)
	{
		RegistrySound sound = FindSound(argName);
		return sound == null ? null : sound.Play(argPoint, null, argVolume, false);
	}

	public static AudioSource PlayOneShotOnTransform(string argName, Transform argTransform)
	{
		return PlayOneShotOnTransform(argName, argTransform, 1f);
	}

	/// <summary>
	/// The sound follows the transform. One already playing there is not started again: that
	/// source is returned.
	/// </summary>
	public static AudioSource PlayOneShotOnTransform(string argName, Transform argTransform, float argVolume)
	{
		RegistrySound sound = FindSound(argName);
		if (sound == null)
		{
			return null;
		}
		AudioSource playing = sound.PlayingOn(argTransform);
		return playing != null ? playing : sound.Play(argTransform.position, argTransform, argVolume, false);
	}

	public static AudioSource PlayLoopOnTransform(string argName, Transform argTransform, float argVolume)
	{
		RegistrySound sound = FindSound(argName);
		return sound == null ? null : sound.Play(argTransform.position, argTransform, argVolume, true);
	}

	/// <summary>
	/// Fades every playing source of the sound to silence over argTime seconds, then stops and
	/// removes it.
	/// </summary>
	public static void Fade(string argName, float argTime)
	{
		RegistrySound.Fade(argName, argTime);
	}

	void OnEnable()
	{
		_instance = this;
	}
}

// Replacement for the 2D Toolkit plug-in (sprites and sprite animation), written for this project.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public string spriteName = "";

	/// <summary>
	/// Only the name is stored here, and no sprite is looked up or drawn, while 2D Toolkit switches
	/// the displayed sprite from its collection.
	/// </summary>
	public void SetSprite(string name)
	{
		spriteName = name;
	}
}

[System.Serializable]
public class tk2dSpriteAnimationClip
{
	public string name = "";
	public float fps = 30;
	public int frameCount = 1;
	public bool loop = true;

	internal float Length { get { return fps > 0 ? frameCount / fps : 0; } }
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	internal int GetClipIdByName(string name)
	{
		for (int i = 0; i < clips.Length; i++)
			if (clips[i] != null && clips[i].name == name)
				return i;
		return -1;
	}
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public tk2dSpriteAnimation anim;
	public int clipId;

	float clipTime;   // in frames
	bool playing;

	tk2dSpriteAnimationClip Clip
	{
		get { return anim != null && clipId >= 0 && clipId < anim.clips.Length ? anim.clips[clipId] : null; }
	}

	public int MaxFrames { get { return Clip != null ? Clip.frameCount : 0; } }

	public int CurrentFrame
	{
		get { return (int)clipTime; }
		set { clipTime = Mathf.Clamp(value, 0, MaxFrames > 0 ? MaxFrames - 1 : 0); }
	}

	public void Play(int id)
	{
		clipId = id;
		clipTime = 0;
		playing = true;
	}

	public void Play(string name)
	{
		int id = anim != null ? anim.GetClipIdByName(name) : -1;
		if (id >= 0)
			Play(id);
	}

	public void Pause()
	{
		playing = false;
	}

	public float PlaySafe(string name)
	{
		int id = anim != null ? anim.GetClipIdByName(name) : -1;
		if (id < 0)
			return 0;
		if (!playing || id != clipId)
			Play(id);
		return anim.clips[id].Length;
	}

	public void SwitchAnimation(tk2dSpriteAnimation library)
	{
		string name = Clip != null ? Clip.name : null;
		anim = library;
		int id = library != null && name != null ? library.GetClipIdByName(name) : -1;
		if (id >= 0)
			clipId = id;
		clipTime = Mathf.Clamp(clipTime, 0, MaxFrames > 0 ? MaxFrames - 1 : 0);
	}

	void Update()
	{
		tk2dSpriteAnimationClip clip = Clip;
		if (!playing || clip == null || clip.frameCount <= 0)
			return;
		clipTime += Time.deltaTime * clip.fps;
		if (clip.loop)
			clipTime %= clip.frameCount;
		else if (clipTime >= clip.frameCount - 1)
		{
			clipTime = clip.frameCount - 1;
			playing = false;
		}
	}
}

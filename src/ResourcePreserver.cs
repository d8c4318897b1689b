/*
 * Holds inspector lists of textures and audio clips, accumulation flags and a static instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcePreserver : MonoBehaviour {

	public List<Texture2D> textures;
	public List<AudioClip> audioClips;
	public bool autoAccumulateResources = true;
	private bool autoAccumulating = false;
	private static ResourcePreserver instance = null;

}

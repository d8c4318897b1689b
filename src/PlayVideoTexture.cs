/*
 * Plays a MovieTexture loaded from Resources on this renderer with its audio, once it is ready
 * plus one second, then loads loadLevel; a missing resource loads the level at once.
 */
using UnityEngine;
using System.Collections;
public class PlayVideoTexture : MonoBehaviour {
	
	
	public CameraFader fader;
	private float time;
	public string movieTextureResource;
	public string loadLevel = string.Empty;
	public string streamingVideo = string.Empty;
	
	
	private System.Collections.IEnumerator Start () {
		MovieTexture movTexture = null;
			movTexture = (MovieTexture)Resources.Load(movieTextureResource,typeof(MovieTexture));
			
			if(movTexture != null ){
				while(!movTexture.isReadyToPlay){ 
					yield return null;
				}
				yield return new WaitForSeconds(1.0f);
				Cursor.showCursor = false;
				renderer.material.mainTexture = movTexture as Texture;
				audio.clip = movTexture.audioClip;
				
					audio.Play();
				movTexture.Play();
				yield return null;
				time = movTexture.duration;
				if(time <0){
					while(movTexture.isPlaying){
						yield return null;
					}
				}else{
					while(time>0){
						time-=Time.deltaTime;
						yield return null;
					}
					
				}
			}
			
			
		Application.LoadLevel(loadLevel);
	}
	
	private void Update(){
		if(Input.anyKey){
			// Resets the countdown to one second so a key press ends playback about a second
			// later; it has no effect when duration was negative.
			time = 1.0f;
		}
	}
	

}

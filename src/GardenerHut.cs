using UnityEngine;
using System.Collections;

public class GardenerHut : MonoBehaviour {
  public bool gardenerInHut = true;

  void Start() {
    
  }

  /// <summary>
  /// This yields one frame, then marks the gardener in the hut.
  /// </summary>
  IEnumerator EnterHut () {
    yield return null;
    gardenerInHut = true;
  }

  public void GardenerEnterHut () {
    StartCoroutine(EnterHut());
  }

  public void GardenerExitHut () {
    gardenerInHut = false;
  }
}

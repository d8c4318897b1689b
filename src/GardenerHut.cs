using UnityEngine;
using System.Collections;

public class GardenerHut : MonoBehaviour {
  public bool gardenerInHut = true;

  void Start() {
    
  }

  /// <summary>
  /// This yields one frame and does nothing else. gardenerInHut is never set back to true here.
  /// </summary>
  IEnumerator EnterHut () {
    yield return null;
  }

  public void GardenerEnterHut () {
    StartCoroutine(EnterHut());
  }

  public void GardenerExitHut () {
    gardenerInHut = false;
  }
}

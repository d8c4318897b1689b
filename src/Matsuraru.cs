/*
 * Moves a swimming enemy back and forth in the plane at z, between the two slanted sides of a
 * trapezoid, each leg ending at a random point on the far side. On reaching that point it flips
 * lookDirection, and Turn picks the next point on the side that direction names. FoundPlayer
 * switches it to chasing at pursuitSpeed, but only a player whose context state is underwater. The
 * chase ends when that state changes or LostPlayer runs, and touching the player kills only if the
 * chase still holds after a short delay. Turning, stunned and the eating animation each freeze
 * both Update and FixedUpdate.
 */
using UnityEngine;
using System.Collections;

public class Matsuraru : Enemy {
	
  public tk2dAnimatedSprite sprite;

  /// <summary>
  /// The high edge spans highMinX to highMaxX at maxY and the low edge spans lowMinX to lowMaxX at
  /// minY, both at z; OnDrawGizmos draws the outline.
  /// </summary>
  public float minY = -10;
  public float maxY;
  public float highMinX = -10;
  public float highMaxX;
  public float lowMinX = -10;
  public float lowMaxX;
  public float z = 10;

  public float speed = .5f;
  public float pursuitSpeed = 1.2f;

  /// <summary>
  /// Negative picks points on the max-X side and positive on the min-X side; Update flips the
  /// sprite's x scale to match.
  /// </summary>
  float lookDirection = 1;
  Vector3 target;
  bool turning;

  Vector3 velocity;

  GameObject targetGameObject;

  float currentSpeed;

  bool contextAnimation;

  IEnumerator Eat () {
    currentSpeed = 0;
    contextAnimation = true;
    yield return new WaitForSeconds(sprite.PlaySafe("eatZennevo"));
    contextAnimation = false;
    currentSpeed = speed;
  }

  void FoundPlayer (GameObject targetObject) {
    if (GameController.FreePlay) {
        LostPlayer();
    } else if (targetObject.GetComponent<Zennevo>().context.contextState == "underwater") {
        currentSpeed = pursuitSpeed;
        targetGameObject = targetObject;
    }
  }

  void LostPlayer () {
    currentSpeed = speed;
    targetGameObject = null;
  }

  void OnDrawGizmos () {
    Gizmos.DrawLine(new Vector3(highMinX, maxY, z), new Vector3(highMaxX, maxY, z));
    Gizmos.DrawLine(new Vector3(lowMinX, minY, z), new Vector3(lowMaxX, minY, z));
    Gizmos.DrawLine(new Vector3(highMaxX, maxY, z), new Vector3(lowMaxX, minY, z));
    Gizmos.DrawLine(new Vector3(highMinX, maxY, z), new Vector3(lowMinX, minY, z));
    Gizmos.color = new Color(0, 0, 0, 1);
    Gizmos.DrawLine(transform.position, target);
    Gizmos.color = new Color(1, 0, 0, 1);
    Gizmos.DrawWireSphere(target, .1f);
  }

  IEnumerator OnTriggerEnter (Collider other) {
    if (other.CompareTag("Player")) {
        // The kill delay is 0.25 plus 0.2 times InverseNormalizedDifficulty, so 0.45 seconds at 1;
        // if the chase has ended by then, nothing happens.
        yield return new WaitForSeconds(.25f + .2f * GameController.InverseNormalizedDifficulty);
        if (targetGameObject == null) {
            yield break;
        }
        other.SendMessage("Kill");
        StartCoroutine(Eat());
    }
  }

  Vector3 RandomPoint () {
    if (lookDirection < 0) {
	    return Vector3.Lerp(new Vector3(highMaxX, maxY, z), new Vector3(lowMaxX, minY, z), Random.value);
	} else {
	    return Vector3.Lerp(new Vector3(highMinX, maxY, z), new Vector3(lowMinX, minY, z), Random.value);
	}
  }

  void Start () {
	target = RandomPoint();
	currentSpeed = speed;
	stunned = false;
	turning = false;
	sprite.PlaySafe("swimFast");
  }

  public override IEnumerator SonicStun () {
    if (stunned) {
        yield break;
    }
    stunned = true;
    sprite.PlaySafe("stirring");
    yield return new WaitForSeconds(Zennevo.CreatureStunTime);
    stunned = false;
  }

  IEnumerator Turn () {
    turning = true;
    var t = sprite.PlaySafe("turn");
    yield return new WaitForSeconds(t);
    target = RandomPoint();
    sprite.PlaySafe("swimFast");
    turning = false;
  }

  void Update () {
    if (turning || stunned || contextAnimation) {
        return;
    }
    var scale = sprite.scale;
    scale.x = Mathf.Abs(scale.x) * lookDirection;
    sprite.scale = scale;
  }

  void FixedUpdate () {
    if (turning || stunned || contextAnimation) {
        return;
    }
    // Within 0.1 units (0.01 squared) of the point the leg ends, and nothing moves until Turn
    // finishes.
    if ((transform.position - target).sqrMagnitude < .01f) {
        lookDirection = -lookDirection;
        StartCoroutine(Turn());
        return;
    } else if (targetGameObject != null && targetGameObject.GetComponent<Zennevo>().context.contextState != "underwater") {
        // Facing keeps RandomPoint's convention: a point to the right gives -1, the max-X side.
        var lookDirPursuit = -Mathf.Sign(target.x - transform.position.x);
        if (lookDirPursuit != lookDirection) {
            lookDirection = lookDirPursuit;
            StartCoroutine(Turn());
        }
        targetGameObject = null;
        currentSpeed = speed;
    }
    if (targetGameObject == null) {
        transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * currentSpeed);
    } else {
        var lookDirPursuit = -Mathf.Sign(targetGameObject.transform.position.x - transform.position.x);
        if (lookDirPursuit != lookDirection) {
            lookDirection = lookDirPursuit;
            StartCoroutine(Turn());
        }
        transform.position = Vector3.MoveTowards(transform.position, targetGameObject.transform.position, Time.deltaTime * currentSpeed);
    }
  }
}

/*
 * Drives a patrolling enemy that first walks to his hut and hides there for a while. He then walks
 * a loop of patrol nodes, gathers from each consumable EdibleCollector, and heads home after
 * enough gathers. The navigation agent's success or failure callbacks run PerformContextAction,
 * which sets navRequestCompleted; Update then calls GotoNextNode, which clears it and sends the
 * next move, so that flag paces the patrol. FoundPlayer starts PerformAttack and SonicStun
 * interrupts it, and both send him back to the goal he had before. The flags inHut, navigate,
 * attacking, stunned and performingContextAnimation are shared by these coroutines and gate
 * Update's walking and node picking.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(NavigationAgentComponent))]
public class Gardener : Enemy {
  /// <summary>
  /// Set in Awake, so the Instance getter returns whichever gardener woke last.
  /// </summary>
  private static Gardener instance;

  public tk2dAnimatedSprite sprite;

  /// <summary>
  /// Eight facing animations that SpriteDirection picks by heading, clockwise from north at +Z.
  /// </summary>
  public tk2dSpriteAnimation north;
  public tk2dSpriteAnimation northEast;
  public tk2dSpriteAnimation east;
  public tk2dSpriteAnimation southEast;
  public tk2dSpriteAnimation south;
  public tk2dSpriteAnimation southWest;
  public tk2dSpriteAnimation west;
  public tk2dSpriteAnimation northWest;

  public GameObject houseNode;
  public GameObject[] patrolNodes;
  public GardenerHut hut;
  /// <summary>
  /// World point the sprite walks to on entering the hut and sits at while hidden; OnDrawGizmos
  /// marks it with a small cube.
  /// </summary>
  public Vector3 hutTargetPoint;

  public Transform spawnPosition;

  private bool performingContextAnimation;

  public float replanInterval = float.MaxValue;
  NavigationAgentComponent navigationAgent;
  /// <summary>
  /// True once the last navigation goal is finished; Update picks a new node only while it is true,
  /// and EnterHut waits on it.
  /// </summary>
  bool navRequestCompleted;
  /// <summary>
  /// Starts at -1 so the first GotoNextNode step lands on index 0.
  /// </summary>
  int currentPatrolNodeGoalIndex;

  GameObject currentPatrolNode;

  public float minHutTime = 5;
  public float maxHutTime = 10;

  bool foundPlayer;
  /// <summary>
  /// Counts down in Update, and CanAttack needs it below zero. Starting at 0 therefore blocks
  /// attacks until Update has ticked it down, and a missed strike sets it to 3.
  /// </summary>
  float incapacitated = 0;

  /// <summary>
  /// The sprite's local offset at Awake, which the walk out of the hut returns to.
  /// </summary>
  Vector3 originalPosition;

  bool inHut;

  public static Gardener Instance {
    get {
        return instance;
    }
  }

  public bool InHut {
    get {
        return inHut;
    }
  }

  /// <summary>
  /// Passes whenever the player is less than 0.4 units above him, and at any height below him; a
  /// player 0.5 above fails.
  /// </summary>
  public bool ZennevoInHeightThreshold {
    get {
        return Zennevo.Instance.transform.position.y - transform.position.y < 0.4f;
    }
  }

  public bool ZennevoCanBeAttacked {
    get {
        return Zennevo.Instance.CanBeAttacked && !Zennevo.Instance.Under && ZennevoInHeightThreshold && !Zennevo.Instance.warping;
    }
  }

  public bool CanAttack {
    get {
        return !stunned && incapacitated < 0 && ZennevoCanBeAttacked;
    }
  }

  /// <summary>
  /// An attack starts only outside the hut and outside any gathering or attack animation; otherwise
  /// the sighting is ignored and foundPlayer keeps its value.
  /// </summary>
  void FoundPlayer (GameObject player) { 
    if (player != Zennevo.Instance.gameObject) {
        return;
    }
    if (!inHut && !performingContextAnimation && CanAttack) {
        foundPlayer = true;
        StartCoroutine(PerformAttack());
    }
  }

  /// <summary>
  /// Clears the flag for any object, not only the player; PerformAttack reads it between phases to
  /// choose between striking, relaxing and chasing.
  /// </summary>
  void LostPlayer (GameObject player) { 
    foundPlayer = false;
  }

  void Awake () {
    currentPatrolNodeGoalIndex = -1;
    navRequestCompleted = true;
    navigationAgent = GetComponent<NavigationAgentComponent>();
    performingContextAnimation = false;
    foundPlayer = false;
    incapacitated = 0;
    inHut = false;
    instance = this;
    originalPosition = sprite.transform.localPosition;
    // He begins by walking to the spawn point and into the hut, so patrolling starts only after
    // the first stay.
    StartCoroutine(EnterHut(false));
  }

  /// <summary>
  /// Falls back to his own position, with a logged error, when no nodes are set or the index is
  /// outside 0 to Length - 1.
  /// </summary>
  Vector3 GetPatrolNodePosition (int index) {
    if (patrolNodes == null || patrolNodes.Length == 0) {
        Debug.LogError("No patrol nodes are set");
        return transform.position;
    }
    if (index < 0 || index >= patrolNodes.Length) {
        Debug.LogError("PatrolNode index out of bounds");
        return transform.position;
    }
    var position = patrolNodes[index].transform.position;
    return position;
  }

  void OnDrawGizmos () {
    Gizmos.DrawWireCube(hutTargetPoint, Vector3.one * .1f);
  }

  /// <summary>
  /// Success and failure are treated alike: either way the goal node's action runs and, in most
  /// branches, marks the request done.
  /// </summary>
  void OnNavigationRequestSucceeded () {
    StartCoroutine(PerformContextAction());
  }

  void OnNavigationRequestFailed () {
    StartCoroutine(PerformContextAction());
  }

  IEnumerator EnterHut (bool immediateEntrance) {
    // After one frame, a call that finds him already inside stops here.
    yield return null;
    if (inHut) {
        yield break;
    }
    if (!immediateEntrance) {
        // With navigate false, Update picks no patrol node while he walks to the spawn point; the
        // navigation callbacks set navRequestCompleted to end the wait.
        navigate = false;
        navRequestCompleted = false;
        navigationAgent.MoveToPosition(spawnPosition.position, replanInterval);
        while (!navRequestCompleted) {
            yield return null;
        }
        navigate = true;
    }
    // The hut sets its own flag one frame later.
    hut.GardenerEnterHut();
    inHut = true;
    if (!immediateEntrance) {
        SpriteDirection(hutTargetPoint - sprite.transform.position);
        sprite.PlaySafe("walk");
        SoundRegistry.PlayOneShotAtPoint("Gardener Hut Footsteps", transform.position);
        // The sprite moves in world space at 0.4 units per second; MoveTowards lands exactly on
        // the point, which ends the loop.
        while (sprite.transform.position != hutTargetPoint) {
            sprite.transform.position = Vector3.MoveTowards(sprite.transform.position, hutTargetPoint, .4f * Time.deltaTime);
            yield return null;
        }
    }
    sprite.transform.position = hutTargetPoint;
    sprite.renderer.enabled = false;
    // The stay lasts a random time between minHutTime and maxHutTime, then polls every half second
    // until any collectors are registered.
    yield return new WaitForSeconds(Random.Range(minHutTime, maxHutTime));
    while (EdibleCollector.collectors == null || EdibleCollector.collectors.Count == 0) {
        yield return new WaitForSeconds(.5f);
    }
    // The loop polls every frame until one of his patrol nodes is consumable again. If none ever
    // becomes consumable, he stays in the hut indefinitely.
    while (true) {
        foreach (var node in patrolNodes) {
            if (node.GetComponent<EdibleCollector>().Consumable()) {
                goto ok;
            }
            yield return null;
        }
    }
    ok:
    var wait = Frog.DangerApproaching();
    while (wait < 0) {
        yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 6f));
        wait = Frog.DangerApproaching();
    }
    yield return new WaitForSeconds(wait);
    sprite.renderer.enabled = true;
    SpriteDirection(originalPosition - sprite.transform.localPosition);
    sprite.PlaySafe("walk");
    // The walk out runs in local space, back to the Awake offset. The child trigger's collider is
    // off for the walk and comes back on at arrival.
    var collector = GetComponentInChildren<TriggerCollector>();
    collector.collider.enabled = false;
    SoundRegistry.PlayOneShotAtPoint("Gardener Hut Footsteps", transform.position);
    while (sprite.transform.localPosition != originalPosition) {
        sprite.transform.localPosition = Vector3.MoveTowards(sprite.transform.localPosition, originalPosition, .4f * Time.deltaTime);
        yield return null;
    }
    collector.collider.enabled = true;
    inHut = false;
    navigate = true;
    incapacitated = 0;
    hut.GardenerExitHut();
    // On the first exit no node is set, so patrolling starts here. On later trips the house node
    // is still current, so Update picks the next node, by then with currentVeg already cleared
    // below.
    if (currentPatrolNode == null) {
        GotoNextNode();
    }
    currentVeg = 0;
  }

  bool attacking;
  bool navigate;
  int currentVeg;
  /// <summary>
  /// The wind-up (attack01) aborts as soon as CanAttack fails, and the held pose (attack02) aborts
  /// only on a stun. Then either the strike (attack03) follows or, if the player was lost, he
  /// chases briefly and retries. Every exit passes through cancel, which clears attacking and
  /// performingContextAnimation.
  /// </summary>
  IEnumerator PerformAttack () {
    performingContextAnimation = true;
    navRequestCompleted = false;
    if (attacking) {
        yield break;
    }
    attacking = true;
    bool chambered = false;
    // The patrol node is captured now, so every exit path sends him back to where he was heading
    // before the attack: the spawn point while no patrol node is set yet.
    var destPos = currentPatrolNode != null ? currentPatrolNode.transform.position : spawnPosition.position;
    if (foundPlayer && CanAttack) {
        chambered = false;
        retry:
        navigationAgent.CancelActiveRequest();
        float time = 0;
        if (foundPlayer) {
            time = sprite.PlaySafe("attack01");
            while (time > 0) {
                if (!CanAttack) {
                    goto cancel;
                }
                time -= Time.deltaTime;
                SpriteDirection(Zennevo.Instance.transform.position - transform.position);
                yield return null;
            }
            chambered = true;
            // The hold time scales with difficulty by the factor (4 - d) / 1.5: a d of 1 doubles
            // the clip length and a d of 3 gives two thirds of it.
            time = sprite.PlaySafe("attack02") * (4 - (int)GameController.difficulty) / 1.5f;
            SoundRegistry.PlayOneShotOnTransform("Gardener Bonsai", transform);
            while (time > 0) {
                if (stunned) {
                    goto cancel;
                }
                time -= Time.deltaTime;
                SpriteDirection(Zennevo.Instance.transform.position - transform.position);
                yield return null;
            }
        }
        if (!foundPlayer) {
            if (chambered) {
                time = sprite.PlaySafe("attackRelax");
                yield return new WaitForSeconds(time);
                chambered = false;
            }
            // Clearing this lets FoundPlayer set foundPlayer again during the chase; the
            // PerformAttack that call starts stops at the attacking check.
            performingContextAnimation = false;
            // The timeout drops by 0.01 per pass rather than by elapsed time, and each pass waits
            // at least a frame, so the chase runs at most 150 passes.
            float timeout = 1.5f;
            while (!foundPlayer) {
                navigationAgent.MoveToPosition(Zennevo.Instance.transform.position, replanInterval);
                navRequestCompleted = false;
                yield return new WaitForSeconds(.01f);
                timeout -= .01f;
                if (!ZennevoCanBeAttacked || timeout <= 0) {
                    break;
                }
            }
            performingContextAnimation = true;
            // If the player was found again and can still be attacked, the attack restarts from
            // retry; otherwise he heads back to destPos.
            if (!ZennevoCanBeAttacked || !foundPlayer) {
                performingContextAnimation = false;
                navigationAgent.MoveToPosition(destPos, replanInterval);
                navRequestCompleted = false;
                goto cancel;
            } else {
                goto retry;
            }
        }
        if (stunned) {
            goto cancel;
        }
        time = sprite.PlaySafe("attack03");
        while (time > 0) {
            if (stunned) {
                goto cancel;
            }
            time -= Time.deltaTime;
            SpriteDirection(Zennevo.Instance.transform.position - transform.position);
            yield return null;
        }
        // Rechecked after the strike: if the player has left range or can no longer be attacked,
        // he plays rebound and sway and is then incapacitated for 3 seconds of Update ticks.
        if (foundPlayer && ZennevoCanBeAttacked && !stunned) {
            Zennevo.Instance.SendMessage("Kill");
            yield return new WaitForSeconds(sprite.PlaySafe("recNorm"));
            navigationAgent.MoveToPosition(destPos, replanInterval);
            navRequestCompleted = false;
        } else {
            incapacitated = 3;
            yield return new WaitForSeconds(sprite.PlaySafe("recRebound"));
            yield return new WaitForSeconds(sprite.PlaySafe("sway"));
            navigationAgent.MoveToPosition(destPos, replanInterval);
            navRequestCompleted = false;
        }
    }
    cancel:
    if (!stunned) {
        navigationAgent.MoveToPosition(destPos, replanInterval);
    }
    attacking = false;
    performingContextAnimation = false;
  }

  /// <summary>
  /// Runs when a navigation request ends, and the goal node picks the action. With no node it marks
  /// the request done a frame later, the house node starts EnterHut, and a consumable patrol node
  /// is gathered from.
  /// </summary>
  IEnumerator PerformContextAction () {
    // During an attack the request stays unfinished, so Update picks no new node underneath it.
    if (attacking) {
        yield break;
    }
    performingContextAnimation = true;
    if (currentPatrolNode == null) {
        yield return null;
    } else if (currentPatrolNode == houseNode) {
        StartCoroutine(EnterHut(false));
    } else if (!attacking) {
        var ec = currentPatrolNode.GetComponent<EdibleCollector>();
        if (ec.Consumable()) {
            // Arriving more than 0.6 units away re-sends the same goal and leaves
            // navRequestCompleted false, so the next callback tries again.
            if ((currentPatrolNode.transform.position - transform.position).magnitude > .6f) {
                var destPos = currentPatrolNode.transform.position;
                navigationAgent.MoveToPosition(destPos, replanInterval);
                navRequestCompleted = false;
                yield break;
            }
            // Each gather adds one to currentVeg, which GotoNextNode compares with its home
            // threshold. A type other than Herb or Arborial consumes and counts nothing but still
            // plays the basket animation.
            if (ec.type == EdibleType.Herb) {
                SpriteDirection(currentPatrolNode.transform.position - transform.position);
                ec.Consume();
                currentVeg++;
                yield return new WaitForSeconds(sprite.PlaySafe("gatheringBush"));
            } else if (ec.type == EdibleType.Arborial) {
                SpriteDirection(currentPatrolNode.transform.position - transform.position);
                ec.Consume();
                currentVeg++;
                yield return new WaitForSeconds(sprite.PlaySafe("gatheringTree"));
            }
            yield return new WaitForSeconds(sprite.PlaySafe("gatheringBasket"));
        }
    }
    // A node that is not consumable comes straight here, so Update moves on to the next node.
    navRequestCompleted = true;
    performingContextAnimation = false;
  }

  public override IEnumerator SonicStun () {
    if (inHut) {
        yield break;
    }
    // destPos is read before the stun because the active request is cancelled: the spawn point
    // while no patrol node is set yet.
    var destPos = currentPatrolNode != null ? currentPatrolNode.transform.position : spawnPosition.position;
    navigationAgent.CancelActiveRequest();
    // While stunned, Update neither picks nodes nor walks, and PerformAttack jumps to cancel
    // without moving.
    stunned = true;
    sprite.PlaySafe("sway");
    yield return new WaitForSeconds(Zennevo.CreatureStunTime);
    stunned = false;
    navigationAgent.MoveToPosition(destPos, replanInterval);
    navRequestCompleted = false;
  }

  /// <summary>
  /// Example: (1,0,0) gives 90 degrees, plus 22.5 is 112.5, and 112.5 / 45 floors to 2, east.
  /// (-1,0,-1) gives 135, mirrored to 225, plus 22.5 is 247.5, sector 5, southWest. A zero vector
  /// normalizes to zero and gives 90 degrees, east.
  /// </summary>
  private void SpriteDirection(Vector3 velocity) {
    // Acos of the dot with +Z gives only 0 to 180 degrees, with no side. When x is negative the
    // angle is mirrored to 360 minus the angle, so the full circle runs clockwise from +Z (+X east).
    var angle = Mathf.Acos(Vector3.Dot(Vector3.forward, velocity.normalized)) * Mathf.Rad2Deg;
    if (velocity.x < 0) {
        angle = 180 - angle + 180;
    }
    var octant = 45f;
    var dOffset = 22.5f;
    // The 22.5 offset centres each 45-degree sector on its direction, and Repeat wraps angles of
    // 337.5 and above back into sector 0, north.
    angle = Mathf.Repeat(angle + dOffset, 360);
    var d = Mathf.FloorToInt(angle / octant);
    switch (d) {
        case 0:
            sprite.SwitchAnimation(north);
            break;
        case 1:
            sprite.SwitchAnimation(northEast);
            break;
        case 2:
            sprite.SwitchAnimation(east);
            break;
        case 3:
            sprite.SwitchAnimation(southEast);
            break;
        case 4:
            sprite.SwitchAnimation(south);
            break;
        case 5:
            sprite.SwitchAnimation(southWest);
            break;
        case 6:
            sprite.SwitchAnimation(west);
            break;
        case 7:
            sprite.SwitchAnimation(northWest);
            break;
    }
  }

  private void GotoHouse () {
    currentPatrolNode = houseNode;
    var position = currentPatrolNode.transform.position;
    navigationAgent.MoveToPosition(position, replanInterval);
    navRequestCompleted = false;
  }

  void GotoNextNode () {
    // The home threshold rises with difficulty: at NormalizedDifficulty 1 he goes home after three
    // gathers, at 0 after one.
    if (currentVeg >= (1 + GameController.NormalizedDifficulty * 2)) {
        currentPatrolNode = houseNode;
    } else {
        // This steps round the nodes cyclically. A non-consumable node recurses to the next one,
        // which terminates because the loop below proves at least one patrol node is consumable.
        currentPatrolNodeGoalIndex = (currentPatrolNodeGoalIndex + 1) % patrolNodes.Length;
        currentPatrolNode = patrolNodes[currentPatrolNodeGoalIndex];
        foreach (var node in patrolNodes) {
            if (node.GetComponent<EdibleCollector>().Consumable()) {
                goto ok;
            }
        }
        // When no node is consumable he heads home instead.
        GotoHouse();
        return;
        ok:
        if (!currentPatrolNode.GetComponent<EdibleCollector>().Consumable()) {
            GotoNextNode();
            return;
        }
    }
    var position = currentPatrolNode.transform.position;
    navigationAgent.MoveToPosition(position, replanInterval);
    navRequestCompleted = false;
  }

  void Update () {
    // Each frame only logs an error while no patrol nodes are set.
    if (patrolNodes == null || patrolNodes.Length == 0) {
        Debug.LogError("No patrol nodes are set");
        return;
    }
    // Starts the next leg whenever the last one has finished, outside the hut and not stunned.
    if (!stunned && navRequestCompleted && !inHut && navigate) {
        GotoNextNode();
    }
    // incapacitated counts down only here, so it runs down only while he is free to walk. Facing
    // follows horizontal velocity, with the walk animation above 0.1 units per second.
    if (!performingContextAnimation && !inHut && !stunned) {
        incapacitated -= Time.deltaTime;
        var velocity = rigidbody.velocity;
        velocity.y = 0;
        SpriteDirection(velocity);
        if (velocity.magnitude > .1f) {
            sprite.PlaySafe("walk");
        } else {
            sprite.PlaySafe("idle");
        }
    }
  }
}

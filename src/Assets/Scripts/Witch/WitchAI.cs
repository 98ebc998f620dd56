/*
 * Drives a summoner that waits 10 seconds idle, then, while attacking, flees from the player
 * whenever they are within radius. It summons minions either after 3 seconds of fleeing or as soon
 * as the player is outside the radius. Summoning sets the state back to idle, which restarts the
 * 10-second wait in the endless Movement loop. RoomManager.currentDepth, read once in Start,
 * decides between two goblins and one skeleton per summon.
 */
using System.Collections;
using UnityEngine;

public class WitchAI : MonoBehaviour
{
    [SerializeField] private Transform healthBar;

    [Header("Witch Logic")]
    public Difficulty difficulty;
    public enum Difficulty
    {
        goblins,
        skeletons
    }
    public State state;
    public enum State
    {
        idle,
        attacking
    }

    [SerializeField] private GameObject enemySpawnParticle;

    [Header("Settings")]
    public float speed;
    public float radius;

    [SerializeField] private GameObject goblinPrefab;
    [SerializeField] private GameObject skeletonPrefab;

    Animator animator;
    Transform player;
    Rigidbody2D rb;

    Coroutine spawnCoroutine;
    void Start()
    {
        animator = GetComponent<Animator>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        rb = GetComponent<Rigidbody2D>();

        // Depth 24 gives goblins and depth 25 gives skeletons.
        if (RoomManager.currentDepth < 25)
        {
            difficulty = Difficulty.goblins;
        }
        else
        {
            difficulty = Difficulty.skeletons;
        }

        StartCoroutine(Movement());
    }

    IEnumerator Movement()
    {
        while (true)
        {
            // state starts as its default first member, idle, unless set in the inspector, so the
            // first pass waits 10 seconds.
            if (state == State.attacking)
            {
                if (Vector3.Distance(transform.position, player.position) < radius)
                {
                    // The handle allows only one 3-second countdown at a time; it is cleared when
                    // the countdown fires or is cancelled below.
                    if(spawnCoroutine == null)
                        spawnCoroutine = StartCoroutine(Countdown());
                    // Points from the player to the witch, so the velocity makes her flee.
                    Vector2 dir = (transform.position - player.position).normalized;
                    rb.linearVelocity = speed * dir;

                    if (dir.x < 0)
                    {
                        transform.localScale = new Vector2(-1, 1);
                        healthBar.localScale = new Vector2(-1, 1);
                    }
                    else
                    {
                        transform.localScale = new Vector2(1, 1);
                        healthBar.localScale = new Vector2(1, 1);
                    }
                    animator.CrossFade("WitchWalking", 0f);
                }
                else
                {
                    // With the player outside the radius, any pending countdown is cancelled and a
                    // summon starts at once. The loop waits only for the 0.25-second windup, not
                    // for the spawning itself.
                    rb.linearVelocity = Vector2.zero;
                    if (spawnCoroutine != null) StopCoroutine(spawnCoroutine);
                    spawnCoroutine = null;
                    yield return StartCoroutine(SpawnMinionsCountdown());
                }
                yield return null;
            }

            else
            {
                yield return new WaitForSeconds(10);
                animator.CrossFade("WitchIdle", 0f);
                state = State.attacking;
            }
        }

    }
    IEnumerator Countdown()
    {
        yield return new WaitForSeconds(3f);
        // The handle is cleared before summoning; SpawnMinionsCountdown sets idle, so Movement
        // enters its 10-second wait on its next pass.
        spawnCoroutine = null;
        rb.linearVelocity = Vector2.zero;
        StartCoroutine(SpawnMinionsCountdown());
    }
    IEnumerator SpawnMinionsCountdown()
    {
        state = State.idle;
        animator.CrossFade("WitchAttack", 0f);
        yield return new WaitForSeconds(0.25f);
        // The spawn coroutine runs on its own and is not awaited.
        StartCoroutine(difficulty == Difficulty.goblins ? SpawnGoblins() : SpawnSkeletons());
    }
    IEnumerator SpawnGoblins()
    {
        // The first goblin spawns 2 units toward the player. The second goes to the first
        // 45-degree step around that direction whose 0.3-radius circle touches nothing on the
        // Walls layer. If all seven candidate points are blocked, the second position stays at the
        // array's default zero vector.
        Vector3[] spawnPositions = new Vector3[2];
        GameObject[] particles = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            if (i == 0)
            {
                Vector2 direction = (player.position - transform.position).normalized;
                spawnPositions[i] = transform.position + (Vector3)(direction * 2f);
            }
            else
            {
                Vector2 direction = (player.position - transform.position).normalized;
                float space = 2f;
                for (int angleOffset = 45; angleOffset < 360; angleOffset += 45)
                {
                    float rad = angleOffset * Mathf.Deg2Rad;
                    // Rotates the direction counter-clockwise by the angle; (1,0) at 45 degrees
                    // gives about (0.707,0.707), so the candidate is about 1.41 units along each
                    // axis from the witch.
                    Vector2 rotated = new Vector2(direction.x * Mathf.Cos(rad) - direction.y * Mathf.Sin(rad),
                                                    direction.x * Mathf.Sin(rad) + direction.y * Mathf.Cos(rad));

                    Vector3 spawnCandidate = transform.position + (Vector3)(rotated * space);

                    if (Physics2D.OverlapCircle(spawnCandidate, 0.3f, LayerMask.GetMask("Walls")) == null)
                    {
                        spawnPositions[i] = spawnCandidate;
                        break;
                    }
                }
            }
            // Particles mark both spots; goblins appear 0.75 seconds later and the particles are
            // removed 0.25 seconds after that.
            particles[i] = Instantiate(enemySpawnParticle, spawnPositions[i], Quaternion.identity);
        }
        yield return new WaitForSeconds(.75f);
        for (int i = 0; i < 2; i++)
        {
            GameObject goblin = Instantiate(goblinPrefab, spawnPositions[i], Quaternion.identity);
            goblin.GetComponent<EnemyHealth>().coinDropCount = 10;
        }
        yield return new WaitForSeconds(0.25f);
        for (int i = 0; i < 2; i++)
        {
            Destroy(particles[i]);
        }
    }
    IEnumerator SpawnSkeletons()
    {
        // The particle appears at the witch's position. The spawn point is computed after the
        // delay from the player's position at that moment, 2 units toward them, with no wall
        // check.
        GameObject particles = Instantiate(enemySpawnParticle, transform.position, Quaternion.identity);
        yield return new WaitForSeconds(.75f);

        Vector2 direction = (player.position - transform.position).normalized;
        Vector3 spawn = transform.position + (Vector3)(direction * 2f);
        GameObject skeleton = Instantiate(skeletonPrefab, spawn, Quaternion.identity);
        skeleton.GetComponent<EnemyHealth>().coinDropCount = 10;
        yield return new WaitForSeconds(0.25f);
        Destroy(particles);
    }
}

/*
 * Drives a melee enemy that chases the object named "Cyrus" and, once closer than the spacing
 * distance, performs a telegraphed, arcing lunge toward it. Update decides each frame between
 * starting the Lunge coroutine, chasing, or holding still. canLunge is the lock shared between
 * them: it keeps a second lunge from starting and freezes facing until the cooldown ends. Chill
 * status from EnemyHealth scales speed and spacing from base values captured in Start.
 * damageEnabled is raised by DamageEnabled and cleared when a lunge lands.
 */
using UnityEngine;
using System.Collections;

public class SkeletonAI : MonoBehaviour
{
    Rigidbody2D rb;
    Transform player;
    [SerializeField] private EnemyHealth enemyHealth;
    Animator animator;

    [SerializeField] private GameObject healthBar;
    [SerializeField] private GameObject warningSign;
    public bool damageEnabled = false;

    // movement
    bool canLunge = true;
    [SerializeField] private Transform shadow;
    Vector2 moveDir;
    [SerializeField] private float moveSpeed;
    /// <summary>
    /// Inspector value kept so the chill multiplier is applied to the original each frame and never
    /// compounds.
    /// </summary>
    private float moveSpeedBase;

    //Distance Settings
    [Header("Distance Settings")]
    [SerializeField] private float spacingDistance;
    private float spacingDistanceBase;

    [SerializeField] private float lungeDuration;
    [SerializeField] private float lungeHeight;
    [SerializeField] private float lungeDistance;
    [SerializeField] private float lungeCooldown;
    [SerializeField] private float preLungeDelay;
    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
        player = GameObject.Find("Cyrus").transform;
        animator = GetComponent<Animator>();
        // Base values are captured once here, so later writes to spacingDistance or moveSpeed are
        // overwritten by Update every frame.
        spacingDistanceBase = spacingDistance;
        moveSpeedBase = moveSpeed;
    }

    private void Update()
    {
        // Reapplied every frame from the bases, so chill ending restores the exact values; for
        // example, a base spacing of 5 becomes 3 while chilled.
        if (enemyHealth.isChilled)
        {
            spacingDistance = spacingDistanceBase * 0.6f;
            moveSpeed = moveSpeedBase * 0.6f;
        }
        else
        {
            spacingDistance = spacingDistanceBase;
            moveSpeed = moveSpeedBase;
        }

        if (canLunge)
        {
            // Facing only follows the player while canLunge is true, so the skeleton keeps its
            // orientation through the whole lunge and cooldown.
            if (player.position.x < transform.position.x)
            {
                transform.localScale = new Vector3(-1, 1, transform.position.z);
                healthBar.transform.localScale = new Vector3(-1, healthBar.transform.localScale.y, healthBar.transform.localScale.z);
            }
            else
            {
                transform.localScale = new Vector3(1, 1, transform.position.z);
                healthBar.transform.localScale = new Vector3(1, healthBar.transform.localScale.y, healthBar.transform.localScale.z);
            }
        }

        float distToPlayer = Vector2.Distance(transform.position, player.position);
        // A lunge needs both closeness and the lock, so at most one Lunge coroutine runs at a
        // time.
        if (distToPlayer < spacingDistance && canLunge)
        {
            StartCoroutine(Lunge());
        }
        else if (canLunge)
        {
            HandleChase();
        }
        else
        {
            // While the coroutine owns movement, velocity is zeroed so physics does not fight its
            // direct position writes.
            rb.linearVelocity = Vector2.zero;
        }
    }

    private void HandleChase()
    {
        // The check keeps the walk animation from restarting on every chase frame.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("SkeletonWalk"))
        {
            animator.CrossFade("SkeletonWalk", 0f);
        }

        Vector2 direction = player.position - transform.position;
        moveDir = direction.normalized;
        rb.linearVelocity = moveDir * moveSpeed;
    }

    private IEnumerator Lunge()
    {
        // Cleared first so Update cannot start another lunge on the next frame while this one
        // waits.
        canLunge = false;
        // Knockback is disabled for the whole lunge and set back to 20 when it lands.
        enemyHealth.knockbackForce = 0;

        warningSign.SetActive(true);
        animator.CrossFade("SkeletonIdle", 0.0f);
        yield return new WaitForSeconds(preLungeDelay);
        warningSign.SetActive(false);

        animator.CrossFade("SkeletonAttackAnimation", 0.0f);

        Vector2 start = transform.position;
        // Aim is taken after the warning delay, so the lunge targets where the player is then, not
        // where they were when it began.
        Vector2 direction = (player.position - transform.position).normalized;
        // The lunge length is the current spacingDistance, so a chilled skeleton lunges shorter.
        RaycastHit2D hit = Physics2D.Raycast(start, direction, spacingDistance, LayerMask.GetMask("Walls"));
        Vector2 end;

        if (hit.collider != null)
        {
            // Stops one unit short of the wall along the lunge; a wall hit at (4,0) while moving
            // along (1,0) ends the lunge at (3,0).
            end = hit.point - direction;
        }
        else
        {
            end = start + direction * spacingDistance;
        }

        float timer = 0f;
        while (timer < lungeDuration)
        {
            // normalized runs from 0 to just under 1. The sine is 0 at both ends and peaks at the
            // halfway point; with lungeHeight 2, the body is raised 2 units above the ground path
            // there.
            float normalized = timer / lungeDuration;
            Vector2 horizontal = Vector2.Lerp(start, end, normalized);
            float vertical = Mathf.Sin(normalized * Mathf.PI) * lungeHeight;
            transform.position = new Vector3(
                horizontal.x,
                horizontal.y + vertical,
                transform.position.z
            );
            // The shadow tracks the ground path one unit lower and skips the arc, so the skeleton
            // visibly leaves the ground.
            shadow.position = new Vector3(
                horizontal.x,
                horizontal.y - 1,
                transform.position.z
            );
            timer += Time.deltaTime;
            yield return null;
        }

        // The loop exits before normalized reaches 1, so the final snap below places the skeleton
        // and shadow exactly on end.
        damageEnabled = false;
        enemyHealth.knockbackForce = 20f;
        transform.position = new Vector3(end.x, end.y, transform.position.z);
        shadow.position = new Vector3(end.x, end.y - 1, transform.position.z);
        rb.linearVelocity = Vector2.zero;

        animator.CrossFade("SkeletonIdle", 0.0f);
        // Cooldown starts only after landing; facing and chasing resume when canLunge is set
        // again.
        yield return new WaitForSeconds(lungeCooldown);
        canLunge = true;
    }
    public void DamageEnabled()
    {
        damageEnabled = true;
    }
}

/*
 * Drives an enemy that stays inert until Run gives it a room centre. It then wanders between
 * random points near that centre and, on a 6 to 9 second timer, hides itself and sends out a bat.
 * batActive is the shared flag that pauses wandering and the timer until the bat object is
 * destroyed, after which the vampire reappears. A warning sign shows during the last 0.35 seconds.
 * Immunity delays the timer 0.75 seconds once per immune period, and chill slows both the vampire
 * and its bat.
 */
using System.Collections;
using UnityEngine;

public class VampireAI : MonoBehaviour
{
    [SerializeField] private GameObject bat;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private GameObject healthBar;
    [SerializeField] private BoxCollider2D boxCollider2D;
    [SerializeField] private GameObject warningSign;
    [SerializeField] private EnemyHealth enemyHealth;
    bool active = false;
    bool batActive = false;
    /// <summary>
    /// Private default of 5 units per second, copied as the chill base in Start.
    /// </summary>
    float moveSpeed = 5f;
    bool movingToPosition;
    public Vector2 roomCenter;
    Vector3 targetPosition;
    float moveSpeedBase;

    public float batTimer;
    private bool addingTime;
    public AudioClip batSound;
    void Start()
    {
        moveSpeedBase = moveSpeed;
    }
    public void Run(float centerX, float centerY)
    {
        active = true;
        roomCenter = new Vector2(centerX, centerY);
        ResetBatTimer();
    }
    void FixedUpdate()
    {
        if (!active) return;

        if (!movingToPosition && !batActive)
        {
            movingToPosition = true;
            // New waypoints fall within 10 units either side of the centre on x, and from 4 below
            // to 5 above on y.
            targetPosition = new Vector3(Random.Range(roomCenter.x - 10f, roomCenter.x + 10f), Random.Range(roomCenter.y - 4, roomCenter.y + 5), transform.position.z);
        }

        // Knockback pauses travel but keeps the current waypoint.
        if (movingToPosition && !batActive && !enemyHealth.takingKnockback)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);

            bool right = targetPosition.x > transform.position.x;
            transform.localScale = new Vector3(right ? 1 : -1, transform.localScale.y, transform.localScale.z);
            healthBar.transform.localScale = new Vector3(right ? 1 : -1, healthBar.transform.localScale.y, healthBar.transform.localScale.z);

            if (Vector3.Distance(transform.position, targetPosition) < 0.1f)
            {
                movingToPosition = false;
            }
        }
    }

    private void Update()
    {
        // Returning early freezes the chill, immunity and timer logic while a bat is out.
        if (!active || batActive)
            return;
        
        if (enemyHealth.isChilled)
        {
            moveSpeed = moveSpeedBase * 0.6f;
        }
        else
        {
            moveSpeed = moveSpeedBase;
        }

        if (enemyHealth.isImmune && !addingTime)
        {
            AddTime(0.75f);
        }
        else if (!enemyHealth.isImmune)
        {
            addingTime = false;
        }
        batTimer -= Time.deltaTime;

        // Starting from 7 seconds, the sign appears once 6.65 seconds have passed and stays until
        // the bat spawns.
        if (batTimer <= 0.35f)
        {
            warningSign.SetActive(true);
        }
        else
        {
            warningSign.SetActive(false);
        }

        if (batTimer <= 0)
        {
            StartCoroutine(SpawnBat());
            ResetBatTimer();
        }
    }

    private IEnumerator SpawnBat()
    {
        // The sprite, health bar and collider are hidden so the vampire cannot be seen or hit
        // while the bat is out.
        batActive = true;
        spriteRenderer.enabled = false;
        warningSign.SetActive(false);
        healthBar.SetActive(false);
        boxCollider2D.enabled = false;

        GameObject batInstance = Instantiate(bat, transform.position, Quaternion.identity);
        BatAI batAI = batInstance.GetComponent<BatAI>();

        batAI.Initialize(gameObject);
        MusicManager.PlaySFX(batSound, 0.8f, 1.2f);
        if (enemyHealth.isChilled)
        {
            // Chill is checked only at spawn; the bat keeps 60% speed even if chill ends
            // mid-flight.
            batAI.moveSpeed = batAI.moveSpeed * 0.6f;
            StartCoroutine(batAI.SpawnChill());
        }
        // A destroyed object compares equal to null, so this resumes after the bat finishes its
        // return or removes itself.
        while (batInstance != null)
        {
            yield return null;
        }
        batActive = false;
        spriteRenderer.enabled = true;
        // The timer was reset to 6 to 9 seconds at spawn and was not ticked during the bat, so the
        // next Update hides this sign again.
        warningSign.SetActive(true);
        healthBar.SetActive(true);
        boxCollider2D.enabled = true;
    }

    public void AddTime(float time)
    {
        addingTime = true;
        batTimer += time;
    }
    private void ResetBatTimer()
    {
        batTimer = Random.Range(6f, 9f);
    }
}

/*
 * Fires a projectile at the object named "Cyrus" and turns a child line object to match its flight
 * direction. It damages the player on contact, and it destroys itself and the line when it hits
 * the player or a wall, after five seconds, or once its creator is gone.
 */
using System.Collections;
using UnityEngine;

public class SludgeSpitDamage : MonoBehaviour
{
    GameObject player;
    Rigidbody2D rb;

    [SerializeField] private GameObject linePrefab;
    GameObject line;
    GameObject creator;

    public float damage;
    public float spitSpeed;

    void Start()
    {
        player = GameObject.Find("Cyrus");
        rb = GetComponent<Rigidbody2D>();
        // The direction is taken once at Start, so the spit flies in a straight line and does not
        // track the player.
        Vector2 moveDirection = (player.transform.position - transform.position).normalized;
        rb.linearVelocity = moveDirection * spitSpeed;

        line = Instantiate(linePrefab, transform.position, Quaternion.identity, transform);

        Vector2 velocity = rb.linearVelocity.normalized;
        // Atan2 turns the heading into degrees, so a spit moving straight up gives 90.
        float angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
        line.transform.rotation = Quaternion.Euler(0, 0, angle);
        StartCoroutine(DeathTimer());
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<PlayerHealth>().TakeDamage(damage);
            Kill();
        }
        if (other.CompareTag("Wall"))
        {
            Kill();
        }
    }

    IEnumerator DeathTimer()
    {
        yield return new WaitForSeconds(5f);
        Kill();
    }

    void Kill()
    {
        Destroy(line);
        Destroy(gameObject);
    }

    public void SetCreator(GameObject slime)
    {
        creator = slime;
    }
    private void Update()
    {
        // Creator stays null until SetCreator is called, so a spit without a creator is destroyed
        // on its first Update.
        if (creator == null)
            Kill();
    }
}

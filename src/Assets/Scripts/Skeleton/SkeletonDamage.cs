/*
 * Deals a set amount of damage to an object tagged Player that enters this trigger. It only does
 * so while the linked AI allows damage, and at most once per second.
 */
using System.Collections;
using UnityEngine;

public class SkeletonDamage : MonoBehaviour
{
    [SerializeField] private float damage;
    [SerializeField] private SkeletonAI skeletonAI;
    private bool internalCooldown = false;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && skeletonAI.damageEnabled && !internalCooldown && other.TryGetComponent<PlayerHealth>(out var playerHealth))
        {
            // The coroutine sets the flag before its first yield, so any further trigger entries
            // are blocked until the second has passed.
            StartCoroutine(Cooldown());
            playerHealth.TakeDamage(damage);
        }
    }

    private IEnumerator Cooldown()
    {
        internalCooldown = true;
        yield return new WaitForSeconds(1f);
        internalCooldown = false;
    }
}

/*
 * Health starts at 100 and each TakeDamage subtracts its amount, with no lower bound applied.
 */
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    public float health = 100f;

    public void TakeDamage(float damage)
    {
        health -= damage;
    }
}

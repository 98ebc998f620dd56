/*
 * Holds per-enemy flags and amounts; Room sets isChilled on every enemy it places from the
 * --chilled option.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour
{
    public bool isChilled;
    public bool isImmune;
    public bool takingKnockback;
    public float knockbackForce;
    public int coinDropCount;
}

/*
 * Moves a bat in a straight line from its spawn point to where the player stood at Start. It then
 * flies back faded and harmless, and destroys itself on arrival. It does nothing until Initialize
 * links it to its vampire, and it removes itself and its warning marker once that vampire is gone.
 * A warning marker sits at the target while a line sprite is stretched from the bat toward it each
 * frame.
 */
using System.Collections;
using UnityEngine;

public class BatAI : MonoBehaviour
{
    [SerializeField] private GameObject warning;
    [SerializeField] private GameObject line;
    GameObject warningInstance;
    GameObject lineInstance;

    [SerializeField] private BatDamage batDamage;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private GameObject chillIcon;
    public bool returning = false;
    Vector2 startPosition;
    Vector2 targetPosition;
    public float moveSpeed;
    GameObject player;
    GameObject vampire;
    bool initialized = false;

    void Start()
    {
        player = GameObject.Find("Cyrus");
        startPosition = new Vector2(transform.position.x, transform.position.y);
        // The target is fixed here, so the bat does not track the player after spawning.
        targetPosition = new Vector2(player.transform.position.x, player.transform.position.y);
        warningInstance = Instantiate(warning, targetPosition, Quaternion.identity);
        lineInstance = Instantiate(line);

    }
    public void Initialize(GameObject vampireParent)
    {
        initialized = true;
        vampire = vampireParent;
    }
    private void Update()
    {
        // Initialize is called right after Instantiate; until then Update does nothing.
        if (!initialized) return;
        if (vampire == null)
        {
            Destroy(warningInstance);
            Destroy(gameObject);
        }

        if (!returning)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);

            UpdateWarningLine(transform.position, targetPosition);

            // Arrival within 0.1 units removes the warning marker and line and switches to the
            // return leg.
            if (Vector3.Distance(transform.position, targetPosition) < 0.1f)
            {
                Destroy(warningInstance);
                Destroy(lineInstance);
                returning = true;
            }
        }
        else
        {
            // On the return leg the bat is tinted translucent and its hitbox is disabled every
            // frame, so it cannot hit the player on the way back.
            spriteRenderer.color = new Color32(188, 188, 188, 150);
            batDamage.hitbox.enabled = false;
            transform.position = Vector3.MoveTowards(transform.position, startPosition, moveSpeed * Time.deltaTime);

            if (Vector3.Distance(transform.position, startPosition) < 0.1f)
            {
                Destroy(gameObject);
            }
        }
    }
    private void UpdateWarningLine(Vector3 from, Vector3 to)
    {
        if (lineInstance == null) return;

        Vector3 direction = to - from;
        float distance = direction.magnitude;
        // The line stops 0.75 units short of the target and never goes negative: a distance of 5
        // gives 4.25, and a distance of 0.5 gives 0.
        float wantedLength = Mathf.Max(0f, distance - 0.75f);
        Vector3 dirNormalized = direction.normalized;

        lineInstance.transform.localScale = new Vector3(wantedLength, 1, lineInstance.transform.localScale.z);

        Vector3 end = from + dirNormalized * wantedLength;

        // Centred on the drawn segment and rotated to the travel angle, so a sprite scaled along
        // its local x covers the segment.
        Vector3 mid = (from + end) * 0.5f;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        lineInstance.transform.SetPositionAndRotation(mid, Quaternion.Euler(0f, 0f, angle));
    }
    /// <summary>
    /// Parents the icon to the bat, so it moves with it and is destroyed with it; the one-second
    /// wait only delays the coroutine's end.
    /// </summary>
    public IEnumerator SpawnChill()
    {
        Instantiate(chillIcon, transform.position + (Vector3.up * 0.4f), Quaternion.identity, transform);
        yield return new WaitForSeconds(1f);
    }
}

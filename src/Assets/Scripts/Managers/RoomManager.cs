/*
 * On Start, calls Run on each vampire in its serialized list, passing this object's x and y;
 * currentDepth is one static value shared by all.
 */
using UnityEngine;

public class RoomManager : MonoBehaviour
{
    public static int currentDepth;
    [SerializeField] private VampireAI[] vampires;

    private void Start()
    {
        foreach (VampireAI vampire in vampires)
        {
            vampire.Run(transform.position.x, transform.position.y);
        }
    }
}

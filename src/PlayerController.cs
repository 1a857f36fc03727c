/*
 * Moves two pusher bodies vertically from the "RopeLeft" and "RopeRight" axes, one unit per second
 * at full axis value. The raw axis values are exposed as LeftDelta and RightDelta.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private Rigidbody2D Paddle;
    [SerializeField]
    private Rigidbody2D LeftPusher;
    [SerializeField]
    private Rigidbody2D RightPusher;

    public float LeftDelta;
    public float RightDelta;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        var left = Input.GetAxis( "RopeLeft" );
        var right = Input.GetAxis( "RopeRight" );

        LeftDelta = left;
        RightDelta = right;

        Vector2 leftPos = LeftPusher.position;
        Vector2 rightPos = RightPusher.position;

        leftPos.y += left * Time.deltaTime;
        rightPos.y += right * Time.deltaTime;

        // Rigidbody2D.position is written directly, so the pushers are moved to the new position
        // rather than pushed by forces.
        LeftPusher.position = leftPos;
        RightPusher.position = rightPos;

    }
}

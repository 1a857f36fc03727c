/*
 * Each unpaused frame places the paddle at the average height of the two pushers and tilts it
 * along the line from the left pusher to the right one. yDiff, the left pusher's height above the
 * paddle at Start, is kept as a fixed offset.
 */
using UnityEngine;

public class PaddleController : MonoBehaviour
{
    [SerializeField]
    private Transform LeftPusher;

    [SerializeField]
    private Transform RightPusher;
    private Vector3 startingPos;
    private float yDiff;

    public void Reset()
    {
        transform.position = startingPos;
    }

    void Start()
    {
        startingPos = transform.position;
        yDiff = LeftPusher.position.y - startingPos.y;
    }

    void Update()
    {
        if ( GlobalGameManager.IsPaused() )
        {
            return;
        }

        var pos = transform.position;

        var left = LeftPusher.position;
        var right = RightPusher.position;

        // The higher height minus half the gap is the average. Example: left 2 and right 1 give
        // 1.5 - yDiff.
        float higherY = ( left.y >= right.y ) ? left.y : right.y;
        float gap = ( left.y >= right.y ) ? left.y - right.y : right.y - left.y;

        pos.y = higherY - ( gap / 2 ) - yDiff;

        // Example: left one unit higher over one unit of x gives 45 degrees, and the negated z of
        // -45 tilts the paddle down to the right.
        var angle = Mathf.Atan2( left.y - right.y, right.x - left.x ) * Mathf.Rad2Deg;

        transform.eulerAngles = new Vector3( 0, 0, -angle );
        transform.position = pos;
    }
}

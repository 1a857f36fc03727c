/*
 * Lets the player move one of two paired pushers vertically by touch, mouse or a named input axis,
 * checked in that order. Touch and mouse act only when a point test on the "PaddlePushers" layer
 * hits this object's collider. Every path sets nextPosition and calls updatePosition. That method
 * measures the angle between the other pusher and the target, and above 24 degrees shifts the
 * other pusher by the same vertical step. Reset restores the Start position and re-enables the
 * component.
 */
using UnityEngine;

public class PushController : MonoBehaviour
{
    [SerializeField]
    private PushController OtherController;

    [SerializeField]
    [Tooltip( "Input axis polled for up/down movement." )]
    private string InputAxis;

    public string DebugStr;

    private Camera cam;
    private int touchLayerMask;
    private Vector3 nextPosition;
    private Vector3 startingPos;

    // Use this for initialization
    void Start()
    {
        startingPos = transform.position;
        cam = Camera.main;
        touchLayerMask = LayerMask.GetMask( "PaddlePushers" );

        nextPosition = transform.position;
    }


    private void OnDisable()
    {
    }


    public void Reset()
    {
        transform.position = startingPos;
        enabled = true;
    }

    private void updatePosition()
    {
        // Targets below -4.6 are dropped, and the pusher stays where it was.
        if ( nextPosition.y < -4.6f )
            return;

        var pos = transform.position;
        var otherPos = OtherController.transform.position;
        float angle = 0;

        // Calculate left to right angles
        if ( otherPos.x < pos.x )
        {
            angle = Mathf.Atan2( nextPosition.y - otherPos.y, nextPosition.x - otherPos.x ) * Mathf.Rad2Deg;
        }
        else
        {
            angle = Mathf.Atan2( otherPos.y - nextPosition.y, otherPos.x - nextPosition.x ) * Mathf.Rad2Deg;
        }

        // Subtracting diff moves the other pusher in the same direction by the same amount.
        // Example: moving from 0 to 0.5 gives diff -0.5, so the other rises 0.5 and the pair keeps
        // its previous tilt.
        var diff = pos.y - nextPosition.y;
        transform.position = nextPosition;

        if ( Mathf.Abs( angle ) > 24.0f )
        {
            otherPos.y -= diff;
            OtherController.transform.position = otherPos;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if ( GlobalGameManager.IsPaused() )
        {
            return;
        }

        // Touch input takes precedence, so mouse and axis input are ignored while any touch is
        // down.
        if ( Input.touchCount > 0 )
        {
            for ( int i = 0; i < Input.touchCount; i++ )
            {
                Touch touch = Input.GetTouch( i );


                // The string is overwritten for each touch, so only the last touch's details
                // remain.
                DebugStr = string.Format("{0} {1}\n", i, touch.phase );

                // get out for 'began' phase
                if ( touch.phase == TouchPhase.Began )
                    continue;

                // get out for 'ended' phase
                if ( touch.phase == TouchPhase.Ended )
                    continue;

                // only follow a touch that is moving over this pusher
                if ( touch.phase == TouchPhase.Moved
                         && IsScreenPositionOverThis( touch.position ) == true )
                {

                    var pos = transform.position;
                    // Only the world y of the touch is used; x and z keep the pusher's current
                    // values.
                    pos.y = cam.ScreenToWorldPoint( touch.position ).y;
                    nextPosition = pos;

                    DebugStr += touch.position + "\n" + pos ;

                    updatePosition();
                    // Make no change when touching but not moving
                }
            }
        }
        else if ( Input.GetMouseButton( 0 ) )
        {
            bool touching = IsScreenPositionOverThis( Input.mousePosition );
            if ( touching == true )
            {
                Vector3 mp = cam.ScreenToWorldPoint( Input.mousePosition );
                UpdateY( mp.y );
            }
        }
        else
        {
            if ( string.IsNullOrEmpty( InputAxis ) == false )
            {
                var axis = Input.GetAxis( InputAxis );
                var inc = axis * Time.deltaTime;
                UpdateY( transform.position.y + inc );
            }

        }
    }

    private bool IsScreenPositionOverThis( Vector3 screenPos )
    {
        bool value = false;

        Vector3 mp = cam.ScreenToWorldPoint( screenPos );
        var direction = Vector2.zero;
        // The zero direction makes this a point test at the world position.
        var hit = Physics2D.Raycast( mp, direction, float.MaxValue, touchLayerMask );

        if ( hit && hit.collider.gameObject == gameObject )
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Unlike the touch path, this forces z to 0.
    /// </summary>
    public void UpdateY( float newY )
    {
        Vector3 pos = transform.position;
        pos.y = newY;
        pos.z = 0;

        nextPosition = pos;

        updatePosition();
    }

    /// <summary>
    /// This goes through UpdateY, so the floor and pairing rules apply to relative moves too.
    /// </summary>
    public void IncY( float delta )
    {
        Vector3 pos = transform.position;

        UpdateY( pos.y + delta );
    }
}

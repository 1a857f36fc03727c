/*
 * Slides the child "MovedItemContainer" back and forth along local x between 0 and Length at
 * MoveSpeed units per second, reversing at each end, once the scene is ready and the game is
 * unpaused. OnValidate lays out the editor view. It sizes the child sprite "track" to Length,
 * centres it, and places the mover at the StartOffset fraction of the track.
 */
using UnityEngine;

public class TrackedMover : MonoBehaviour
{
    [SerializeField]
    [Tooltip( "Speed to move tracked item." )]
    private float MoveSpeed;

    [SerializeField]
    [Tooltip( "Length of Track" )]
    private float Length = 1;

    [SerializeField]
    [Tooltip( "Tracked Item Start Offset" )]
    [Range( 0, 1 )]
    private float StartOffset;

    private Transform movedObject;

    // Use this for initialization
    void Start()
    {
        movedObject = transform.Find( "MovedItemContainer" );
    }

    void OnValidate()
    {
        UpdateTrackLength();
    }

    // Update is called once per frame
    void Update()
    {
        if ( GlobalGameManager.IsPaused() )
        {
            return;
        }

        if ( GlobalGameManager.SceneReady == false )
            return;

        var pos = movedObject.transform.localPosition;
        pos.x += MoveSpeed * Time.deltaTime;

        // An overshoot is clamped to the end and the direction flipped. Example: Length 4, at 3.9
        // with speed 2 and a 0.1-second frame gives 4.1, which is clamped to 4 with the speed set
        // to -2.
        if ( pos.x < 0 )
        {
            pos.x = 0;
            MoveSpeed = -MoveSpeed;
        }
        else if ( pos.x > Length )
        {
            pos.x = Length;
            MoveSpeed = -MoveSpeed;
        }

        movedObject.transform.localPosition = pos;
    }

    private void UpdateTrackLength()
    {
        var track = transform.Find( "track" );
        // Without a "track" child nothing is laid out, including the mover's start position.
        if ( track != null )
        {
            var sr = track.GetComponent<SpriteRenderer>();
            var size = sr.size;
            size.x = Length;
            sr.size = size;

            var trackPos = track.localPosition;
            // Example: Length 4 and StartOffset 0.25 centre the track at x 2 and put the mover at
            // x 1.
            trackPos.x = Length / 2;
            track.localPosition = trackPos;

            movedObject = transform.Find( "MovedItemContainer" );
            trackPos = movedObject.localPosition;
            trackPos.x = Length * StartOffset;
            movedObject.localPosition = trackPos;

        }
    }

}

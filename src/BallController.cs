/*
 * Watches one ball's Rigidbody2D and puts it to sleep while the game is paused. It raises
 * OnBallRolledOff once when the ball drops more than 2 units below the lower of the two pushers,
 * or leaves the x range -3.5 to 3.5. It raises OnGoalHit once on contact with a "Goal" tagged
 * object. SetControllPushPoints must run before the first unpaused Update, because Update reads
 * both pusher transforms every frame. Reset returns the ball to its Start position, zeroes its
 * motion and clears both one-shot latches.
 */
using UnityEngine;

public class BallCollideEvent : UnityEngine.Events.UnityEvent<GameObject>
{
}

public class BallController : MonoBehaviour
{

    [SerializeField]
    private AudioSource ObstacleBounceSound;

    [SerializeField]
    private AudioSource GoalHitSound;

    public BallCollideEvent OnGoalHit = new BallCollideEvent();
    public BallCollideEvent OnBallRolledOff = new BallCollideEvent();

    private Rigidbody2D rigidBody;
    private bool ballOffNotify;
    private Vector3 startingPos;

    private Transform pusher1;
    private Transform pusher2;

    void Start()
    {
        rigidBody = GetComponent<Rigidbody2D>();
        startingPos = transform.position;
    }

    void Update()
    {
        if ( GlobalGameManager.IsPaused() )
        {
            if ( rigidBody.IsSleeping() == false )
                rigidBody.Sleep();
            return;
        }
        else
        {
            if ( rigidBody.IsSleeping() == true )
                rigidBody.WakeUp();
        }

        var pos = transform.position;
        // find which is lower
        var val = pusher1.position.y;
        // Example: pushers at y 1 and y -0.5 give a floor of -0.5 - 2 = -2.5, so a ball at y -3
        // counts as rolled off.
        if ( pusher2.position.y < val )
            val = pusher2.position.y;
        val -= 2;
        if ( pos.y < val || pos.x < -3.5f || pos.x > 3.5f )
        {
            // The flag keeps the event to one call per fall; only Reset clears it.
            if ( ballOffNotify == false )
            {
                ballOffNotify = true;
                OnBallRolledOff.Invoke( this.gameObject );
            }
        }
    }

    public void Reset()
    {
        ballOffNotify = false;
        transform.position = startingPos;
        enabled = true;
        // Velocity and spin are cleared so the ball does not carry momentum from the previous
        // attempt into the restart.
        rigidBody.velocity = Vector2.zero;
        rigidBody.angularVelocity = 0;

        if ( rigidBody != null && rigidBody.IsSleeping() == true )
            rigidBody.WakeUp();
    }

    public void SetControllPushPoints( Transform t1, Transform t2 )
    {
        pusher1 = t1;
        pusher2 = t2;
    }

    private void OnCollisionEnter2D( Collision2D collision )
    {
        var collidedTag = collision.gameObject.tag;
        var otherBodyName = "[No other?]";
        // check what we have colliding
        if ( collision.otherCollider.gameObject != null )
        {
            otherBodyName = collision.otherCollider.gameObject.name;
        }

        // The enabled flag is the goal latch. Setting it false also stops Update, so there is no
        // roll-off check and no pause sleep until Reset sets it back to true.
        if ( collidedTag == "Goal" && enabled == true )
        {
            enabled = false;
            GoalHitSound.Play();
            OnGoalHit.Invoke( collision.gameObject );
        }
        else if ( collidedTag == "Obstacle" )
        {
            ObstacleBounceSound.Play();
        }
    }
}

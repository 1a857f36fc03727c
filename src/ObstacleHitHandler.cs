/*
 * Knocks a ball away with a randomised impulse when it hits this obstacle, and logs any other
 * contact.
 */
using UnityEngine;

public class ObstacleHitHandler : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    private void OnCollisionEnter2D( Collision2D collision )
    {
        var tag = collision.gameObject.tag;
        if ( tag == "Ball" )
        {
            // ok, bump it
            var diff = collision.transform.position - transform.position;
            var rigid = collision.gameObject.GetComponent<Rigidbody2D>();
            // The integer Range excludes 50. Example: a ball moving at 3 with a random roll of 20
            // gets a scale of 73.
            var force = 50.0f + rigid.velocity.magnitude + Random.Range( 0, 50 );
            rigid.AddForceAtPosition( diff * force, transform.position, ForceMode2D.Impulse );
        }
        else
        {
            Debug.Log( "Obstacle struck something: " + tag );
        }
    }
}

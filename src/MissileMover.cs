/*
 * Moves the object along its local right axis at Speed units per second while unpaused. After
 * LifeTime seconds it deactivates itself, zeroes its age and invokes OnMissileReachedEnd with
 * itself.
 */
using UnityEngine;

public class MissileEvent : UnityEngine.Events.UnityEvent<MissileMover>
{
}

public class MissileMover : MonoBehaviour
{
    public MissileEvent OnMissileReachedEnd = new MissileEvent();

    public float Speed = 1;
    public float LifeTime = 2;

    private float CurrentLife;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Unity also calls a method named Reset in the editor when the component is added or reset.
    /// </summary>
    private void Reset()
    {
        gameObject.SetActive( false );
        CurrentLife = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if ( GlobalGameManager.IsPaused() )
        {
            return;
        }

        transform.Translate( Vector3.right * ( Speed * Time.deltaTime ) );

        CurrentLife += Time.deltaTime;
        if ( CurrentLife > LifeTime )
        {
            // Reset runs before the event, so the listener receives an inactive missile with age
            // 0, ready to fire again.
            Reset();
            OnMissileReachedEnd.Invoke( this );
        }
    }
}

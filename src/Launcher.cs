/*
 * Fires pooled missiles from a fire point. Start creates FireAmount inactive copies of a prefab.
 * Once the scene is ready and StartDelay has run down, Update takes one from the pool every
 * FireDelay seconds, places it at FirePoint with its speed and rotation, and activates it. Each
 * MissileMover deactivates itself after its lifetime and invokes OnMissileReachedEnd, which
 * HandleMissileEnd uses to put it back into the pool. AllObjects holds every instance, pooled or
 * in flight, for OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Launcher : MonoBehaviour
{
    [SerializeField]
    private GameObject LaunchItemPrefab;

    [SerializeField]
    private Transform FirePoint;

    [SerializeField]
    [Tooltip( "Time to wait before firing" )]
    private float StartDelay = 2;

    [SerializeField]
    [Tooltip( "Number of Missiles to fire, total" )]
    private float FireAmount = 2;

    [SerializeField]
    [Tooltip( "Delay between Missile firings, total" )]
    private float FireDelay = 1;

    [SerializeField]
    [Tooltip( "Missle Move Speed" )]
    private float MissileMoveSpeed = 1;

    [SerializeField]
    [Tooltip( "Missle Existence Time" )]
    private float MissileLifetime = 1;

    private List<MissileMover> CachedObjects;
    private List<MissileMover> AllObjects;
    private float nextFire;

    private void Awake()
    {
        // Deactivating the prefab first makes every copy start inactive, so no missile moves
        // before it is fired.
        LaunchItemPrefab.SetActive( false );
        CachedObjects = new List<MissileMover>();
        AllObjects = new List<MissileMover>();
    }

    private void Start()
    {
        // FireAmount is a float, so the count is rounded up: 2.5 would create 3 missiles.
        for ( int i = 0; i < FireAmount; i++ )
        {
            var go = Instantiate<GameObject>( LaunchItemPrefab, null );
            var mover = go.GetComponent<MissileMover>();
            mover.OnMissileReachedEnd.AddListener( HandleMissileEnd );
            mover.LifeTime = MissileLifetime;

            CachedObjects.Add( mover );
            AllObjects.Add( mover );
        }
    }

    /// <summary>
    /// Missiles were created without a parent, so they are not removed along with the launcher.
    /// All of them go here, those in flight too.
    /// </summary>
    private void OnDestroy()
    {
        while ( AllObjects.Count > 0 )
        {
            var obj = AllObjects[0];
            if ( obj != null && obj.gameObject != null )
            {
                Destroy( obj.gameObject );
            }
            AllObjects.RemoveAt( 0 );
        }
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

        // StartDelay is counted down in place, so the wait happens only once per launcher.
        if ( StartDelay > 0 )
        {
            StartDelay -= Time.deltaTime;
        }

        if ( StartDelay <= 0 )
        {
            StartDelay = 0;
            nextFire += Time.deltaTime;

            // Example: with FireDelay 1 and 0.3-second frames, the sum exceeds 1 on the fourth
            // frame (1.2). Resetting to 0 drops the extra 0.2.
            if ( nextFire > FireDelay )
            {
                nextFire = 0;
                // With an empty pool, the tick is still used up and nothing fires. The next shot
                // waits another full FireDelay.
                if ( CachedObjects.Count > 0 )
                {
                    var mover = CachedObjects[0];
                    CachedObjects.RemoveAt( 0 );
                    mover.transform.position = FirePoint.position;
                    mover.Speed = MissileMoveSpeed;
                    mover.transform.rotation = FirePoint.rotation;
                    mover.gameObject.SetActive( true );
                }
            }
        }
    }

    public void HandleMissileEnd( MissileMover mm )
    {
        CachedObjects.Add( mm );

    }

}

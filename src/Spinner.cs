using UnityEngine;

public class Spinner : MonoBehaviour
{
    [SerializeField]
    private float SpinSpeed;

    // Use this for initialization
    void Start()
    {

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

        var angles = transform.eulerAngles;
        // SpinSpeed is degrees added per frame, not per second, so the spin rate follows the frame
        // rate.
        angles.z += SpinSpeed;
        transform.eulerAngles = angles;
    }
}

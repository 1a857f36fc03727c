/*
 * Sets up a scene for testing the ball: it links the ball to its two push points and marks the
 * game unpaused and ready without loading a level.
 */
using UnityEngine;

public class TestSceneLogic : MonoBehaviour {
    [SerializeField]
    private BallController playerBall;
    [SerializeField]
    private PushController LeftControlPoint;
    [SerializeField]
    private PushController RightControlPoint;

    void Start () {
        this.playerBall.SetControllPushPoints(LeftControlPoint.transform, RightControlPoint.transform);
        GlobalGameManager.Paused = false;
        GlobalGameManager.SceneReady = true;
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}

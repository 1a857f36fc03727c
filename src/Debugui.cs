using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Copies each pusher's DebugStr into its text field every frame.
/// </summary>
public class Debugui : MonoBehaviour
{
    public Text PushXYZ1;
    public Text PushXYZ2;
    public PushController PushLeft;
    public PushController PushRight;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        PushXYZ1.text = PushLeft.DebugStr;
        PushXYZ2.text = PushRight.DebugStr;

    }
}

using UnityEngine;
using UnityEngine.UI;

public class PlayButtonLabel : MonoBehaviour {
    [SerializeField]
    private Text DisplayText;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Refreshed every frame so the label follows progress changes at once.
        this.DisplayText.text = string.Format("Play ({0})", GlobalGameManager.GetNextPlayLevel());
    }
}

/*
 * Shows one level's number and best time on a selection button and raises OnLevelSelected with
 * that number when an unlocked button is clicked. Until SetLevelData runs, the level is -1 and the
 * button counts as locked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LevelSelectButton : MonoBehaviour
{
    public LevelSelectEvent OnLevelSelected = new LevelSelectEvent();
    
    [SerializeField]
    private Text LevelText;
    [SerializeField]
    private Text BestTimeText;
    [SerializeField]
    private Button ClickButton;

    [SerializeField]
    private GameObject LockImage;



    private int level = -1;
    private bool isLocked = true;

    void Start()
    {
        this.ClickButton.onClick.AddListener(OnButtonClick);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetLevelData(int inlevel, LevelCompleteData completeData)
    {
        this.level = inlevel;
        this.LevelText.text = this.level.ToString();
        this.BestTimeText.text = " ";

        // Null means the level has no stored entry, so the button is locked and its click handling
        // is disabled.
        if (completeData == null)
        {
            this.isLocked = true;
            this.LockImage.SetActive(true);
            this.ClickButton.enabled = false;
        }
        else {
            this.isLocked = false;
            this.LockImage.SetActive(false);
            this.ClickButton.enabled = true;
            // FastestTime stays -1 until a run is recorded, so an unlocked level with no finished
            // run keeps a blank time.
            if (completeData.FastestTime > 0.0f)
            {
                this.BestTimeText.text = completeData.BestTimeAsSecondsHundredths();
            }
        }
    }

    public void OnButtonClick()
    {
        if (!this.isLocked)
        {
            this.OnLevelSelected.Invoke(this.level);
        }
    }
}

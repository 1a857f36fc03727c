/*
 * Fills each level button with its saved times from the shared LevelTimesManager and shows or
 * hides the selection panel, refreshing the buttons every time it is shown.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public partial class LevelSelect : MonoBehaviour
{
    [SerializeField]
    private LevelSelectButton[] LevelSelectButtons;

    void Start()
    {
        this.updateLevelButtonData();
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void updateLevelButtonData()
    {
        if (this.LevelSelectButtons != null)
        {
            LevelTimesManager lMgr = GlobalGameManager.Instance.TimesManager;
            for (int i = 0; i < this.LevelSelectButtons.Length; i++)
            {
                LevelSelectButton lb = this.LevelSelectButtons[i];
                // Button index i maps to level i + 1. A level with no stored entry gets null,
                // which the button treats as locked.
                LevelCompleteData lData = lMgr.GetCompleteDataItem(i);
                lb.SetLevelData(i + 1, lData);
            }
        }
    }

    public void ShowSelect()
    {
        this.updateLevelButtonData();
        this.gameObject.SetActive(true);
    }

    public void HideSelect()
    {
        this.gameObject.SetActive(false);
    }

}

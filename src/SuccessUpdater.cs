/*
 * Shows a finished level's time and its best time, as formatted by LevelCompleteData, on two
 * indicators. Null data leaves both unchanged.
 */
using UnityEngine;

public class SuccessUpdater : MonoBehaviour
{
    [SerializeField]
    private RFLabelValueIndicator YourTimeIndicator;

    [SerializeField]
    private RFLabelValueIndicator BestTimeIndicator;

    void Start()
    {

    }

    void Update()
    {

    }

    public void SetLevelTimes( LevelCompleteData levelData )
    {
        if ( levelData != null )
        {
            YourTimeIndicator.SetValue( levelData.LevelTimeAsSecondsHundredths() );
            BestTimeIndicator.SetValue( levelData.BestTimeAsSecondsHundredths() );
        }
    }

}

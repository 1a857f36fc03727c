using UnityEngine;

/// <summary>
/// Shows a run's seconds as seconds.hundredths, the way level times are shown.
/// </summary>
public class TimeIndicator : RFLabelValueIndicator
{
    public void SetValue( float seconds )
    {
        SetValue( string.Format( "{0}.{1}", LevelCompleteData.GetSeconds( seconds ), LevelCompleteData.GetHundredths( seconds ) ) );
    }
}

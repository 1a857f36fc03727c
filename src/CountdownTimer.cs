/*
 * Counts a double down by Time.deltaTime each frame while unpaused and shows it on an
 * RFLabelValueIndicator as seconds and hundredths. It invokes OnTimerEnd when the count goes below
 * zero. The timer starts paused, and only BeginCountdown loads a time. Pause and Resume just flip
 * the flag.
 */
using UnityEngine;

public class CountdownTimer : MonoBehaviour
{
    public class CountdownTimerEvent : UnityEngine.Events.UnityEvent
    {
    }

    [SerializeField]
    private RFLabelValueIndicator DisplayIndicator;

    public CountdownTimerEvent OnTimerEnd = new CountdownTimerEvent();

    private double timeLeft;
    private bool paused = true;

    // public methods

    public void BeginCountdown( double timeLeftVal)
    {
        timeLeft = timeLeftVal;
        paused = false;
        updateDisplay();
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public double GetTimeRemaining()
    {
        return timeLeft;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Once timeLeft is clamped to 0, this guard stops further ticks, so OnTimerEnd is not
        // invoked again until BeginCountdown loads a new time.
        if (timeLeft > 0 && paused == false)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft < 0)
            {
                timeLeft = 0;
                OnTimerEnd.Invoke();
            }

            updateDisplay();
        }
    }

    private void updateDisplay()
    {
        // Rounding happens before splitting, so 9.996 becomes 10.00 and shows "10:00" rather than
        // a three-digit hundredths part.
        var tsec = System.Math.Round( timeLeft, 2 );
        var secLeft = System.Math.Truncate( tsec );
        // Shows whole seconds, then the hundredths, rounded and in two digits. For example, 12.05
        // displays as "12:05".
        var remainder = (tsec - secLeft) * 100;

        string val = string.Format("{0}:{1}", secLeft, remainder.ToString( "00" ) );

        DisplayIndicator.SetValue( val );
    }

}

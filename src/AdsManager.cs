/*
 * Decides, each time ShowAd is called, whether to play a video ad. When it plays one, it first
 * fades the shared overlay to opaque and calls the ad service only once that fade completes.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class AdsManager : MonoBehaviour
{

    [SerializeField]
    private DebugInfo Debuginfo;
    [SerializeField]
    private FaderOverlay Overlay;

    ShowOptions options;
    string placementID;

    void Start()
    {
        // Start must run before ShowAd, or the fade-in would finish with no listener and the ad
        // would never be shown.
        this.Overlay.FadeInDoneEvent.AddListener(showActualAd);
    }

    // Update is called once per frame
    void Update()
    {

    }


    public bool ShowAd(Action<ShowResult> adCallbackAction, bool isRetry = false)
    {
        this.placementID = "video";
        bool adWasShown = false;

        bool doShowAd = false;

        this.Overlay.gameObject.SetActive(false);

        GlobalGameManager.AdPlayCounter++;
        // With AdModCheck at 2, the first two calls give counters 1 and 2, so the second call is
        // the first to qualify for an ad.
        doShowAd = (GlobalGameManager.AdPlayCounter % GlobalGameManager.AdModCheck) == 0;

        if (doShowAd && Advertisement.IsReady(this.placementID))
        {
            this.options = new ShowOptions();
            this.options.resultCallback = adCallbackAction;

            GlobalGameManager.IsAdShowing = true;
            adWasShown = true;

            this.Overlay.FadeIn();
            GlobalGameManager.AdsViewed++;
            // After each ad the interval grows 2→6→10→11→12. Setting the counter to the new
            // interval means the next ad comes that many calls later; for example, counter 6
            // reaches 12 after six calls. From 12 on the interval stays fixed.
            if (GlobalGameManager.AdModCheck < 12)
            {
                int offset = GlobalGameManager.AdModCheck < 7 ? 4 : 1;
                GlobalGameManager.AdModCheck += offset;
                GlobalGameManager.AdPlayCounter = GlobalGameManager.AdModCheck;
            }
        }

        return adWasShown;
    }

    private void showActualAd()
    {
        Advertisement.Show(this.placementID, options);
    }
}

/*
 * Fades an overlay Image from transparent to opaque and back, each fade taking about one second,
 * and raises an event when a fade finishes. AdsManager waits on FadeInDoneEvent before playing an
 * ad.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class FadeEvent : UnityEvent{}

public class FaderOverlay : MonoBehaviour
{
    public FadeEvent FadeInDoneEvent = new FadeEvent();
    public FadeEvent FadeOutDoneEvent = new FadeEvent();

    [SerializeField]
    private Image OverlayImage;

    public void FadeIn()
    {
        Color tempColor = this.OverlayImage.color;
        // Alpha is reset to zero before activation, so a repeated FadeIn starts from transparent
        // rather than from wherever the last fade stopped.
        tempColor.a = 0f;
        this.OverlayImage.color = tempColor;

        this.gameObject.SetActive(true);
        StartCoroutine(this.fadeIn());
    }

    public void FadeOut()
    {
        StartCoroutine(this.fadeOut());
    }

    private IEnumerator fadeIn()
    {
        Color colorTrack = this.OverlayImage.color;
        while (colorTrack.a < 1)
        {
            // Alpha rises by elapsed seconds, about 0.0167 per frame at 60 fps, so it reaches 1
            // after roughly one second; the overshoot is clamped after the loop.
            colorTrack.a += Time.deltaTime;
            this.OverlayImage.color = colorTrack;

            yield return new WaitForEndOfFrame();
        }
        colorTrack.a = 1f;
        this.OverlayImage.color = colorTrack;
        this.FadeInDoneEvent.Invoke();
    }

    private IEnumerator fadeOut()
    {
        Color colorTrack = this.OverlayImage.color;
        while (colorTrack.a > 0)
        {
            colorTrack.a -= Time.deltaTime;
            this.OverlayImage.color = colorTrack;
            yield return new WaitForEndOfFrame();
        }
        colorTrack.a = 0f;
        this.OverlayImage.color = colorTrack;
        this.FadeOutDoneEvent.Invoke();
        // Deactivating after the event lets listeners run while the overlay is still active; the
        // next FadeIn reactivates it.
        this.gameObject.SetActive(false);
    }


    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

/*
 * Plays a separate clip when the pointer enters, clicks or leaves this UI element, through the
 * single AudioSource that RequireComponent guarantees on the same object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;



[RequireComponent(typeof(AudioSource))]
public class ButtonAudio : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler
{
    [SerializeField]
    private AudioClip ButtonClickSound;
    [SerializeField]
    private AudioClip ButtonEnterSound;
    [SerializeField]
    private AudioClip ButtonExitSound;

    private AudioSource localAudio;

    void Start()
    {
        this.localAudio = GetComponent<AudioSource>();

        if (this.localAudio == null)
        {
            Debug.Log("No AudioSource on ButtonAudio");
        }
    }

    private void playSound(AudioClip theClip)
    {
        // A missing clip leaves that event silent, and playback is skipped while the source or its
        // object is disabled. Because all three events share one source, a new event replaces the
        // sound still playing.
        if ((theClip != null) && (this.localAudio.isActiveAndEnabled))
        {
            this.localAudio.clip = theClip;
            this.localAudio.Play();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.playSound(this.ButtonEnterSound);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        this.playSound(this.ButtonClickSound);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.playSound(this.ButtonExitSound);
    }
}

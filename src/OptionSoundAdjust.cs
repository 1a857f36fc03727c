/*
 * Binds a slider to the exposed "MasterVolume" parameter of the mixer that this object's
 * AudioSource outputs to, and plays that source as a sample whenever the slider moves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class OptionSoundAdjust : MonoBehaviour
{
    [SerializeField]
    private Slider SoundSlider;

    private float currentMasterVolume;

    private AudioSource testSound;
    private AudioMixerGroup mixerGroup;



    public float MasterVolume
    {
        get
        {
            return this.currentMasterVolume;
        }
    }


    void Start()
    {
        this.testSound = GetComponent<AudioSource>();
        this.mixerGroup = this.testSound.outputAudioMixerGroup;
        // Reads the mixer's current value so the slider opens at the live setting.
        this.mixerGroup.audioMixer.GetFloat("MasterVolume", out this.currentMasterVolume);

        this.SoundSlider.value = this.currentMasterVolume;
    }

    // Update is called once per frame
    void Update()
    {

    }


    public void SoundSliderOnUpdateHandler()
    {
        this.currentMasterVolume = this.SoundSlider.value;
        this.mixerGroup.audioMixer.SetFloat("MasterVolume", this.currentMasterVolume );
        this.testSound.Play();
    }
}

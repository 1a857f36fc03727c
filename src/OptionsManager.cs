/*
 * Options panel that can pause the game while it is enabled. When closed through
 * HandleOptionsDone, it stores the chosen volume in the game manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsManager : MonoBehaviour
{
    [SerializeField]
    private bool PauseWhenActive;
    [SerializeField]
    private OptionSoundAdjust SoundAdjustmentController;

    void Start()
    {

    }

    private void OnEnable()
    {
        if (this.PauseWhenActive)
        {
            GlobalGameManager.Pause();
        }
    }

    private void OnDisable()
    {
        if (this.PauseWhenActive)
        {
            GlobalGameManager.Resume();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void HandleOptionsDone()
    {

        // SetMasterVolume persists by default, so closing the panel writes the volume to player
        // preferences.
        GlobalGameManager.Instance.SetMasterVolume(this.SoundAdjustmentController.MasterVolume);

        this.gameObject.SetActive(false);

    }
}

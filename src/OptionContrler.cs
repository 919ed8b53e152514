/*
 * Options panel that binds the music and effect sliders and the rumble toggle to the audio
 * manager, ZPlayerPrefs and the save data. It restores the stored values each time it is enabled
 * and shows the Android or iOS store icon.
 */
using UnityEngine;
using UnityEngine.UI;


public class OptionContrler : MonoBehaviour {

    [SerializeField]
    private AudioManager audioManager;

    [SerializeField]
    private SaveManager save;

    [SerializeField]
    private Slider music;

    [SerializeField]
    private Slider sound;

    [SerializeField]
    private Toggle rumbleBtn;

    [SerializeField]
    private Text musicText;

    [SerializeField]
    private Text soundText;

    [SerializeField]
    private Image gameCenter;

    [SerializeField]
    private Sprite androidIcon;
    
    [SerializeField]
    private Sprite iosIcon;

    [SerializeField]
    private Sprite[] rumbleImg;

    void Awake() {
        init();
    }

    private void init() {
        music.onValueChanged.AddListener(setMusicSlider);
        sound.onValueChanged.AddListener(setEffectSlider);
        // On any other platform the sprite set in the scene stays.
        if(Application.platform == RuntimePlatform.Android) {
            gameCenter.sprite = androidIcon;
        }
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            gameCenter.sprite = iosIcon;
        }
        rumbleBtn.onValueChanged.AddListener(setRumbleButton);
    }

	void OnEnable () {
        // Both volumes default to 100 when nothing has been saved.
        float musicValue = ZPlayerPrefs.GetFloat("MUSIC", 100, true);
        float effectValue = ZPlayerPrefs.GetFloat("EFFECT", 100, true);

        setMusicSlider(musicValue);
        setEffectSlider(effectValue);
        // The toggle is on when rumble is off. SetIsOnWithoutNotify syncs it without running
        // setRumbleButton, so opening the panel never vibrates.
        rumbleBtn.SetIsOnWithoutNotify(save.rumbleOFF);
        rumbleBtn.image.sprite = save.rumbleOFF ?  rumbleImg[0] : rumbleImg[1];
    }


    /// <summary>
    /// Called by the slider and by OnEnable; it stores the value at once, so every drag step is
    /// saved.
    /// </summary>
    private void setMusicSlider(float volume) {
        music.value = volume;
        musicText.text = volume.ToString();
        audioManager.changeMusicVolume(volume);
        ZPlayerPrefs.SetFloat("MUSIC", volume);
    }

    private void setEffectSlider(float volume) {
        sound.value = volume;
        soundText.text = volume.ToString();
        audioManager.changeEffectVolume(volume);
        ZPlayerPrefs.SetFloat("EFFECT", volume);
    }

    /// <summary>
    /// rumbleImg[0] is shown while rumble is off and rumbleImg[1] while it is on. Switching rumble
    /// back on vibrates once.
    /// </summary>
    private void setRumbleButton(bool value) {
        save.rumbleOFF = value;
        rumbleBtn.image.sprite = value ? rumbleImg[0] : rumbleImg[1];
        if(!value)
            Handheld.Vibrate();
    }
}

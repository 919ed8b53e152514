/*
 * Modal form of the options screen, with the same slider and rumble bindings as the options panel.
 * It shows the rumble state as ON/OFF text, closes from a confirm button, and can resize its title
 * image after a short delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionModal : MonoBehaviour {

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
    private Text rumbleText;

    [SerializeField]
    private Button confirmBtn;

    [SerializeField]
    private Image title;

    void Awake() {
        init();
    }

    private void init() {
        music.onValueChanged.AddListener(setMusicSlider);
        sound.onValueChanged.AddListener(setEffectSlider);
        rumbleBtn.onValueChanged.AddListener(setRumbleButton);
        confirmBtn.onClick.AddListener(closeModal);
    }

	void OnEnable () {
        float musicValue = ZPlayerPrefs.GetFloat("MUSIC", 100, true);
        float effectValue = ZPlayerPrefs.GetFloat("EFFECT", 100, true);

        setMusicSlider(musicValue);
        setEffectSlider(effectValue);
        // Unlike SetIsOnWithoutNotify, assigning isOn runs setRumbleButton whenever the toggle
        // state actually changes.
        rumbleBtn.isOn = save.rumbleOFF;
        // A toggle that is on means rumble is off, hence the inverted label.
        rumbleText.text = save.rumbleOFF ? "OFF" : "ON";
    }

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
    /// Keeps the label in step with the saved flag; turning rumble back on vibrates once.
    /// </summary>
    private void setRumbleButton(bool value) {
        save.rumbleOFF = value;
        rumbleText.text = value ? "OFF" : "ON";
        if(!value)
            Handheld.Vibrate();
    }

    private void closeModal() {
        // The modal is hidden first, then the click sound is played through the audio manager.
        gameObject.SetActive(false);
        audioManager.playSound("start_button");
    }

    /// <summary>
    /// Invoke looks the method up by its name, so renaming native breaks this call; SetNativeSize
    /// runs 0.3 seconds after the call.
    /// </summary>
    public void setTitleSizeNative() {
        Invoke("native", 0.3f);
    }

    private void native() {
        title.SetNativeSize();
    }



}

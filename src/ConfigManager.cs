/*
 * Drives the settings screen: two sliders edit the saved music and effects volumes, and each
 * slider's icon swaps to a muted sprite at zero. Changes are written to PlayerPrefs straight away;
 * music volume is also pushed to the shared audio manager, while effect volume is read from the
 * preference at play time. The mute buttons and the close button also play the button sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ConfigManager : MonoBehaviour {

	public GameObject mainMenu;
	public GameObject config;
	public Slider slider_music;
	public Slider slider_fx;
	public Image musicIcon;
	public Image fxIcon;
	/// <summary>
	/// Index 0 is shown for any non-zero volume and index 1 for zero.
	/// </summary>
	public Sprite[] volumeIcons;


	void Start () {
		// Values are applied before the listeners below are added, so loading the screen does not
		// write the preferences back.
		slider_music.value = PlayerPrefs.GetFloat ("MusicVolume", 1);
		slider_fx.value = PlayerPrefs.GetFloat ("FxVolume", 1);

		// Only the muted case is set here; a non-zero start keeps the sprite assigned in the
		// scene.
		if (slider_music.value == 0) {
			musicIcon.sprite = volumeIcons [1];
		}

		if (slider_fx.value == 0) {
			fxIcon.sprite = volumeIcons [1];
		}

		slider_music.onValueChanged.AddListener (Slider_Music_Change);
		slider_fx.onValueChanged.AddListener (Slider_Fx_Change);
	}

	public void Slider_Music_Change(float value){
		PlayerPrefs.SetFloat ("MusicVolume", value);
		// Music is the only volume that needs a direct push, because the playing source keeps its
		// volume until changed.
		AudioManager.instance.SetMusicVolume (slider_music.value);

		if (value == 0) {
			musicIcon.sprite = volumeIcons [1];
		} else {
			musicIcon.sprite = volumeIcons [0];
		}
	}

	public void Slider_Fx_Change(float value){
		PlayerPrefs.SetFloat ("FxVolume", value);

		if (value == 0) {
			fxIcon.sprite = volumeIcons [1];
		} else {
			fxIcon.sprite = volumeIcons [0];
		}
	}

	public void _MuteMusic(){
		// If the slider was already at 0 no change event fires, so the handler is called directly
		// to still save the preference.
		slider_music.value = 0;
		Slider_Music_Change (slider_music.value);
		musicIcon.sprite = volumeIcons [1];
		AudioManager.instance.PlayFxButton();
	}

	public void _MuteFX(){
		slider_fx.value = 0;
		Slider_Fx_Change(slider_fx.value);
		fxIcon.sprite = volumeIcons [1];
		AudioManager.instance.PlayFxButton();
	}

	public void _HideConfig(){
        config.SetActive (false);
		mainMenu.SetActive (true);
		AudioManager.instance.PlayFxButton();
	}
}

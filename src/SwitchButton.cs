/*
 * Turns a slider into a two-state switch where value 1 means on, and keeps the front sprite in
 * step with it; alwaysHilighted forces the on sprite regardless of state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchButton : MonoBehaviour {
	[SerializeField] Sprite on;
	[SerializeField] Sprite off;
	[SerializeField] Slider switchButton;
	[SerializeField] Image frontImage;
	[SerializeField] bool defaultState;
	[SerializeField] bool alwaysHilighted;

	void Awake() {
		switchButton.onValueChanged.AddListener(a => ValueChanged(switchButton));
		switchButton.value = defaultState ? 1 : 0;
		// Called directly, since setting an unchanged value raises no change event.
		UpdateBGColor();
	}

	void ValueChanged(Slider switchButton) {
		UpdateBGColor();
	}

	void UpdateBGColor() {
		bool isOn = switchButton.value == 1;
		frontImage.sprite = isOn ? on : alwaysHilighted ? on : off;
	}

	public void SwitchValue() {
		switchButton.value = switchButton.value == 0 ? 1 : 0;
	}

	public float GetValue() {
		return switchButton.value;
	}
}

/*
 * A numeric stepper: the less and plus buttons move value by increaseValue within minValue to
 * maxValue, and each button is hidden once its limit is reached. Intialize must run first so value
 * starts at defaultValue and the labels are filled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LessPlusPanelController : MonoBehaviour {

	[SerializeField]
	private Button buttonLess;
	[SerializeField]
	private Button buttonPlus;
	[SerializeField]
	private Text textValue;
	[SerializeField]
	private Text textMaxMin;

	[SerializeField]
	private float maxValue;
	[SerializeField]
	private float minValue;
	[SerializeField]
	private float increaseValue;
	[SerializeField]
	private float defaultValue;
	[HideInInspector]
	public float value;
	[SerializeField]
	private string unit;

	public void Intialize()
	{
		value = defaultValue;
		textMaxMin.text = "Mín: " + minValue.ToString () + " / Máx: " + maxValue.ToString () ;
		SetMinValue (minValue);
		SetMaxValue (maxValue);
		UpdateUI();
	}

	void UpdateUI()
	{
		buttonLess.gameObject.SetActive ((value > minValue));
		buttonPlus.gameObject.SetActive ((value < maxValue));
		textValue.text = (value).ToString () + " " + unit;
		textMaxMin.text = "Mín: " + minValue.ToString () + " / Máx: " + maxValue.ToString ();
	}

	public void Increase()
	{
		
		AudioManager.instance.PlayFxButton ();
		// E.g. with min 10, max 60 and step 5, from 58 the sum 63 is clamped to 60 and the plus
		// button hides.
		value = Mathf.Clamp (value+increaseValue,minValue, maxValue);
		UpdateUI ();
	}

	public void Decrease()
	{
		
		AudioManager.instance.PlayFxButton ();
		value = Mathf.Clamp (value-increaseValue, minValue, maxValue);
		UpdateUI ();
	}

	// Establecimiento del valor. Function usada para establecer valores predeterminados
	public void SetValue(float value){
		this.value = Mathf.Clamp (value, minValue, maxValue);
		UpdateUI ();
	}

	/// <summary>
	/// Lowering the maximum below the current value pulls the value down to it; SetMinValue pushes
	/// it up in the same way.
	/// </summary>
	public void SetMaxValue(float value)
	{
		maxValue = value;
		if(this.value > maxValue)
		{
			SetValue (maxValue);
		}
		UpdateUI ();
	}

	public void SetMinValue(float value)
	{
		minValue = value;
		textMaxMin.text = "Mín: " + minValue.ToString () + " / Máx: " + maxValue.ToString () ;
		if(this.value < minValue)
		{
			SetValue (minValue);
		}
		UpdateUI ();
	}
}

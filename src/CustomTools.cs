/*
 * Collects general helpers for screen scaling, string and time formatting, UI and rendering
 * queries, and a network check. Each method is static and independent, except SetScale, which
 * builds on the width-scaling helper. Several methods read Unity globals such as Screen, Input and
 * EventSystem.current, so they give meaningful results only while a scene is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.IO;
using System;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public static class CameraEx
{
	/// <summary>
	/// Tests the renderer's bounding box against the camera frustum, so a partly visible object
	/// counts as visible and objects hidden behind others are not detected.
	/// </summary>
	public static bool IsObjectVisible(this Camera @this, Renderer renderer)
	{
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(@this);
		if (GeometryUtility.TestPlanesAABB(planes, renderer.bounds))
			return true;
		else
			return false;

	}
}

public class CustomTools  {


	/// <summary>
	/// Returns true only for a string with at least one character; whitespace counts as defined.
	/// </summary>
	public static bool IsDefined(string value){
				
		if (value == null)
			return false;
		if (value == "")
			return false;

		return true;
	}

	public static float GetScaledValueFromWidth1024(float valueIn1024)
	{
		float value = Screen.width * valueIn1024 / 1024f;
		return value;
	}
	/// <summary>
	/// Multiplies before dividing to keep precision: with a 2048-pixel screen, 100 becomes 2048 *
	/// 100 / 1024 = 200, and any remainder is truncated.
	/// </summary>
	public static int GetScaledValueFromWidth1024(int valueIn1024)
	{
		int value = Screen.width * valueIn1024 / 1024;
		return value;
	}

	/// <summary>
	/// Keeps the rect's aspect ratio while scaling its width to the screen: a 200x100 rect on a
	/// 2048-wide screen becomes 400 wide and 400 * 0.5 = 200 high.
	/// </summary>
	public static void SetScale(RectTransform rectTransform){
		
		float sourceWidth = rectTransform.rect.width;
		float sourceHeight = rectTransform.rect.height;
		float aspectRatio = sourceHeight / sourceWidth;

		float newWidth = GetScaledValueFromWidth1024 (rectTransform.rect.width);
		rectTransform.sizeDelta = new Vector2 (newWidth, newWidth * aspectRatio);
	}

	/// <summary>
	/// Takes 0–255 channel values; the Color result is converted implicitly to Vector4.
	/// </summary>
	public static Vector4 convertColorRGBA(int r, int g, int b, int a){
		return new Color (r/255f, g/255f, b/255f, a/255f);
	}

	/// <summary>
	/// Left-pads with zeros to the requested length: 7 with length 3 gives "007". A value already
	/// at or past that length is returned unchanged.
	/// </summary>
	public static string AddZerosInFont(int value, int numberLegth){
		string strValue = value.ToString ();
		int strLengthValue = strValue.Length;

		int numZeros = numberLegth - strLengthValue;

		if (numZeros > 0) {

			char[] chars = new char[numberLegth];

			for (int i = 0; i < numberLegth; i++) {
				if (i < numZeros) {
					chars [i] = '0';
				} else {
					chars [i] = strValue [i - numZeros];
				}
			}
			return new string (chars);
		} else {
			return value.ToString ();
		}
	}

	/// <summary>
	/// Drops the fraction, then splits into two-digit minutes and seconds: 125.7 gives "02:05".
	/// </summary>
	public static string FormatTime(float time){
		int intTime = (int)time;
		int minutes = intTime / 60;
		int seconds = intTime % 60;

		return String.Format ("{0:00}:{1:00}", minutes, seconds);
	}

	public static bool IsTheSameDay(DateTime date1, DateTime date2)
	{
		try
		{
			// Compares calendar fields only, so any two times on the same date match regardless of
			// hour.
			return date1.Day == date2.Day &&
				date1.Month == date2.Month &&
				date1.Year == date2.Year;
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
		return false;
	}

	/// <summary>
	/// Treats the connection as available only when a plain HTTP request succeeds and its body
	/// contains a known marker text. Any exception, including a timeout or DNS failure, returns
	/// false.
	/// </summary>
	public static bool IsConnectionAvailable(){
		string url = "http://google.com";
		string datas = string.Empty;
		HttpWebRequest hwr = (HttpWebRequest)HttpWebRequest.Create(url);

		try
		{
			using (HttpWebResponse response = (HttpWebResponse)hwr.GetResponse())

				if (((int)response.StatusCode < 299) && (response.StatusCode >= HttpStatusCode.OK))
				{
					using (StreamReader sr = new StreamReader(response.GetResponseStream()))
					{
						char[] cs = new char[1024];
						// Reads only the first 1024 characters, so the marker must appear early in
						// the page.
						sr.Read(cs, 0, cs.Length);
						foreach (char ch in cs)
						{
							datas += ch.ToString();
						}
					}
				}
		}
		catch
		{
			return false;
		}

		if (datas == "")
			return false;

		if (!datas.Contains("schema.org/WebPage"))
			return false;
		
		return true;
	}

	/// <summary>
	/// Returns the animator's clip names in controller order, or null when the animator is missing,
	/// has no clips, or reading them throws.
	/// </summary>
	public static string[] ListAnimator(Animator animator){
		if (animator == null)
			return null;

		try {
			int lengthArray = animator.runtimeAnimatorController.animationClips.Length;
			if (lengthArray > 0) {
				string[] array = new string[lengthArray];

				for (int i = 0; i <animator.runtimeAnimatorController.animationClips.Length; i++) {
					array [i] = animator.runtimeAnimatorController.animationClips [i].name;
				}

				return array;
			}
			return null;
		} catch (SystemException e) {
			Debug.LogError ("No había animaciones " + e.ToString ());
			return null;
		}

	}

	/// <summary>
	/// Searches the object and its active descendants and returns the first whose name matches
	/// exactly, or null.
	/// </summary>
	public static GameObject GetTransformInChilds(GameObject go, string name)
	{
	
		Transform[] arrayTransforms = go.GetComponentsInChildren <Transform> ();
		foreach (Transform t in arrayTransforms) {						
			if (t.gameObject.name == name)
				return t.gameObject;			
		}
		return null;
	}

	/// <summary>
	/// Keeps the renderer's slot count but fills every slot with the same material.
	/// </summary>
	public static void ChangeMaterials(Renderer _renderer, Material materialFinal){
		Material[] rayMaterials = new Material[_renderer.materials.Length];

		for (int i = 0; i < rayMaterials.Length; i++) {
			rayMaterials [i] = materialFinal;
		}
		_renderer.materials = rayMaterials;
	}

	/// <summary>
	/// Raycasts all UI at the current mouse position and matches hits by GameObject name, so any
	/// element sharing that name counts.
	/// </summary>
	public static bool IsPointerOverUIElement(string name){
		PointerEventData cursor = new PointerEventData(EventSystem.current);
		cursor.position = Input.mousePosition;
		List<RaycastResult> raysastResults = new List<RaycastResult>();
		EventSystem.current.RaycastAll(cursor, raysastResults);
		foreach (RaycastResult curRaysastResult in raysastResults) {		
			if (curRaysastResult.gameObject.name.Equals(name)) 
				return true;
		}
		return false;
	}

}

/*
 * Holds four static values (CURSO, MATERIA, BLOQUE, PREGUNTA) that any code can set; each frame an
 * optional label shows them, and Reset sets all to -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoLog : MonoBehaviour {
	public static int CURSO;
	public static string MATERIA;
	public static int BLOQUE;
	public static int PREGUNTA;

	public Text infoText;

	void Update() {
		if (infoText != null) {
			infoText.text = "C " + CURSO.ToString() + " M " + MATERIA + " T " + BLOQUE.ToString() + " P " + PREGUNTA.ToString();
		}
	}

	public static void Reset() {
		CURSO = -1;
		MATERIA = "-1";
		BLOQUE = -1;
		PREGUNTA = -1;
	}
}

/*
 * Keeps per-subject counts of right and wrong answers, plus the time of each correct cheese
 * question, and writes them into UI Text fields. SetStat and SetStatCheese map a subject name to
 * index 0–5 and update both the arrays and the running right/wrong counters shown on screen.
 * ShowStats runs by name when EndChallengeMode sends "ShowStats". It fills the per-subject lines
 * with percentages, the cheese times or "---", the totals, and the score from the
 * ChallengeModeManager on the same GameObject. The textos and torres arrays need at least six
 * elements.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeStats : MonoBehaviour {
	public Text playerInfo;
	public Text gameTime;
	public Text[] textos;
	public Text[] torres;
	public Text torresTotal;
	public Text textoTotal;
	public Text puntos;
	public Text rightText;
	public Text wrongText;
	
	/// <summary>
	/// Index order follows SetStat: 0 Matematicas, 1 Fisica, 2 Geografia, 3 Literatura, 4 Cultura,
	/// 5 Electricidad.
	/// </summary>
	public int[] rightQuestions = new int[6];
	public int[] wrongQuestions = new int[6];
	public float[] cheeseQuestionsTime = new float[6];

	/// <summary>
	/// The field is public and serialized, so this zeroes any values set in the inspector. A time
	/// of 0 later means "no cheese question won".
	/// </summary>
	void Start(){
		for(int i=0;i<cheeseQuestionsTime.Length;i++){
			cheeseQuestionsTime[i] = 0;
		}
	}

	/// <summary>
	/// Builds the courses suffix, e.g. 1º and 3º selected gives " (1º, " + "3º, ", and the trailing
	/// ", " is cut before " de la ESO.)", giving " (1º, 3º de la ESO.)".
	/// </summary>
	string GetCoursesText(){
		int cursos = 0;
		for (int i = 0; i < ChallengeModeData.instance.cursosSeleccionados.Length; i++) {
			print ("curso "+ChallengeModeData.instance.cursosSeleccionados[i].ToString ());
			if (ChallengeModeData.instance.cursosSeleccionados [i])
				cursos+=1;
		}
		print ("cursos "+cursos.ToString ());
		string txt = (ChallengeModeData.instance.cursosSeleccionados[0] ? " (1º, " : " (") + (ChallengeModeData.instance.cursosSeleccionados[1] ? "2º, " : "")
		             + (ChallengeModeData.instance.cursosSeleccionados[2] ? "3º, " : "") + (ChallengeModeData.instance.cursosSeleccionados[3] ? "4º, " : "");

		// The list must have at least four entries. If no course is selected, txt is " (",
		// Remove(0) leaves "", and the result is " de la ESO.)".
		return  txt.Remove(txt.Length-2) + " de la ESO.)";
	}

	void ShowStats(){
		playerInfo.text=ChallengeModeData.instance.player.name+GetCoursesText ();

		// "#00:00" gives minutes:seconds. For example, 754.3 s becomes "12:34".
		gameTime.text = FloatToTime(Time.timeSinceLevelLoad,"#00:00");
		int rightQ = 0;
		int wrongQ = 0;
		int numTorres=0;
		for(int i=0;i<6;i++){
			int totalQuestions = rightQuestions[i]+wrongQuestions[i];

			if (totalQuestions > 0) {
				// For example, 7 right of 9 gives 7/9 × 100 = 77.8, which rounds to 78, so the
				// line reads "7 / 9 (78%)". With no answers, the branch below leaves out the
				// percentage.
				textos [i].text = rightQuestions [i].ToString () + " / " + totalQuestions.ToString () + " (" + (Mathf.RoundToInt (rightQuestions [i] / (totalQuestions * 1.0f) * 100.0f)).ToString () + "%)";
			} else {
				textos [i].text = rightQuestions [i].ToString () + " / " + totalQuestions.ToString ();
			}

			if (cheeseQuestionsTime [i] > 0) {
				torres[i].text = CustomTools.FormatTime (cheeseQuestionsTime [i]);
				numTorres+=1;
				print ("torre "+i.ToString ()+" " + torres [i].text + " total "+numTorres.ToString ());
			} else {
				torres[i].text = "---";
			}

			rightQ += rightQuestions [i];
			wrongQ += wrongQuestions [i];
		}

		// For example, 4 of 6 gives 66.7, shown as "4 / 6 (67%)".
		torresTotal.text=numTorres.ToString()+" / 6 ("+(Mathf.RoundToInt (numTorres / (6 * 1.0f) * 100.0f)).ToString () + "%)";


		int totalQ = rightQ+wrongQ;
		if (totalQ > 0) {
			textoTotal.text = rightQ.ToString () + " / " + totalQ.ToString () + " (" + (Mathf.RoundToInt (rightQ / (totalQ * 1.0f) * 100.0f)).ToString () + "%)";
		} else {
			textoTotal.text = rightQ.ToString () + " / " + totalQ.ToString ();
		}

		print ("GetComponent<ChallengeModeManager> ().score.ToString () "+GetComponent<ChallengeModeManager> ().score.ToString ());
		// The suffix is added only when the static LAST_QUESTION_RIGHT flag is set.
		puntos.text=GetComponent<ChallengeModeManager> ().score.ToString ()+(ChallengeModeManager.LAST_QUESTION_RIGHT ? " (100 puntos por infografía)" : "");
	}

	/// <summary>
	/// An unknown subject is counted at index 0. The on-screen counters are parsed back from their
	/// text, so they must hold an integer, or int.Parse throws.
	/// </summary>
	public void SetStat(string boxType,bool acierto){
		int qIndex = 0;

		switch (boxType) {
		case "Matematicas":
			qIndex = 0;
			break;
		case "Fisica":
		case "Fisica$":
			qIndex = 1;
			break;
		case "Geografia":
			qIndex = 2;
			break;
		case "Literatura":
			qIndex = 3;
			break;
		case "Cultura":
			qIndex = 4;
			break;
		case "Electricidad":
			qIndex = 5;
			break;
		}

		if (acierto)
			rightQuestions [qIndex] += 1;
		else
			wrongQuestions [qIndex] += 1;

		if (acierto)
			rightText.text = (int.Parse(rightText.text) + 1).ToString ();
		else
			wrongText.text = (int.Parse(wrongText.text) + 1).ToString ();
	}

	/// <summary>
	/// The same as SetStat, but a right answer also stores its time. A later right answer for the
	/// same subject overwrites the earlier time.
	/// </summary>
	public void SetStatCheese(string boxType,bool acierto,float cheeseTime){
		int qIndex = 0;

		switch (boxType) {
		case "Matematicas":
			qIndex = 0;
			break;
		case "Fisica":
		case "Fisica$":
			qIndex = 1;
			break;
		case "Geografia":
			qIndex = 2;
			break;
		case "Literatura":
			qIndex = 3;
			break;
		case "Cultura":
			qIndex = 4;
			break;
		case "Electricidad":
			qIndex = 5;
			break;
		}

		if (acierto){
			rightQuestions [qIndex] += 1;
			cheeseQuestionsTime [qIndex] = cheeseTime;
			print ("quesito de "+qIndex.ToString()+" tiempo "+cheeseTime.ToString ());
		}else
			wrongQuestions [qIndex] += 1;

		if (acierto)
			rightText.text = (int.Parse(rightText.text) + 1).ToString ();
		else
			wrongText.text = (int.Parse(wrongText.text) + 1).ToString ();
	}

	/// <summary>
	/// Picks a fixed pattern by the exact format string and returns "error" for any other string.
	/// For example, "#0:00.0" with 125.37 gives 2, then 05, then 3, so it returns "2:05.3". The
	/// "00.0"-style formats drop minutes, so 75.5 becomes "15:5".
	/// </summary>
	public string FloatToTime ( float toConvert,string format){

		switch( format )
		{
		case "00.0":
			return string.Format("{0:00}:{1:0}",  Mathf.Floor(toConvert)%60, Mathf.Floor((toConvert*10)%10));

		case "#0.0":
			return string.Format("{0:#0}:{1:0}",  Mathf.Floor(toConvert)%60, Mathf.Floor((toConvert*10)%10));

		case "00.00":
			return string.Format("{0:00}:{1:00}", Mathf.Floor(toConvert)%60, Mathf.Floor((toConvert*100)%100));

		case "00.000":
			return string.Format("{0:00}:{1:000}",  Mathf.Floor(toConvert)%60, Mathf.Floor((toConvert*1000)%1000));

		case "#00.000":
			return string.Format("{0:#00}:{1:000}",  Mathf.Floor(toConvert)%60, Mathf.Floor((toConvert*1000)%1000));

		case "#0:00":
			return string.Format("{0:#0}:{1:00}", Mathf.Floor(toConvert/60), Mathf.Floor(toConvert) % 60);

		case "#00:00":
			return string.Format("{0:#00}:{1:00}", Mathf.Floor(toConvert/60), Mathf.Floor(toConvert) % 60);

		case "0:00.0":
			return string.Format("{0:0}:{1:00}.{2:0}", Mathf.Floor(toConvert/60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert*10)%10));

		case "#0:00.0":
			return string.Format("{0:#0}:{1:00}.{2:0}", Mathf.Floor(toConvert/60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert*10)%10));

		case "0:00.00":
			return string.Format("{0:0}:{1:00}.{2:00}", Mathf.Floor(toConvert/60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert*100)%100));

		case "#0:00.00":
			return string.Format("{0:#0}:{1:00}.{2:00}", Mathf.Floor(toConvert/60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert*100)%100));

		case "0:00.000":
			return string.Format("{0:0}:{1:00}.{2:000}", Mathf.Floor(toConvert/60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert*1000)%1000));

		case "#0:00.000":
			return string.Format("{0:#0}:{1:00}.{2:000}", Mathf.Floor(toConvert/60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert*1000)%1000));

		default:
			return "error";
		}
	}
}

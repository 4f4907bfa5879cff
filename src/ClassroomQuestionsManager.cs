/*
 * Puts one multiple-choice question on screen per call and times the answer. DoQuestion picks a
 * category at random: either one of four school subjects, drawn from the selected courses and
 * topics in the XMLParseManager tree, or a culture or electricity question from a flat list. A
 * disabled or empty choice makes it pick again. Questions are loaded on demand and waited for
 * frame by frame, shown with shuffled answers, then removed from their list. A self-rescheduling
 * CountDown ticks once a second until _ReceiveAnswer gets an answer or time runs out, and either
 * way animateAnswerCharacter reports the result.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ClassroomQuestionsManager : MonoBehaviour {

	/// <summary>
	/// When set, a button counts as right if its name contains "1", instead of going by the
	/// Right_Answer tag.
	/// </summary>
	public static bool FORCE_FIRST_RIGHT_ANSWER = false;
	public Text question_Text;
	public Text[] answers_Texts;
	public Text CountDown_Text;
	public Image FillingObject;
	public ClassroomModeManager gameManager;
	public XMLParseManager xml;
	public Image icon;
	public Image iconBorder;
	public Sprite[] icons;
	
	/// <summary>
	/// Seconds per question; Awake replaces the inspector value with
	/// ClassroomModeData.instance.questionsTime.
	/// </summary>
	public int questionsTime = 40;
	private Color colorRightAnswer = new Color(156.0f/255.0f,255.0f/255.0f,156.0f/255.0f,255.0f/255.0f);
	private Color colorWrongAnswer = new Color(255.0f/255.0f,156.0f/255.0f,156.0f/255.0f,255.0f/255.0f);
	/// <summary>
	/// Seconds left on the current question; set when each question starts and decremented by
	/// CountDown.
	/// </summary>
	private int countdownNumber = 30;
	public Color colorClockPause;

	/// <summary>
	/// Set by ClassroomOptionsManager while the map, settings or exit prompt is open.
	/// </summary>
	public bool gamePausedByMap;
	private bool gamePaused;

	void Awake(){
		xml = GameObject.FindWithTag ("XML").GetComponent<XMLParseManager> ();
		questionsTime = ClassroomModeData.instance.questionsTime;

	}

	/// <summary>
	/// Assumes answers_Texts has at least four entries, each under a parent that carries an Image
	/// and a Button.
	/// </summary>
	private void ResetButtonColors(){

		for (int i = 0; i < 4; i++) {
			answers_Texts[i].transform.parent.GetComponent<Image>().color = Color.white;
			answers_Texts[i].transform.parent.GetComponent<Button>().interactable = true;
		}
	}

	public void DoQuestion(){
		StartCoroutine (DoQuestionCoroutine ());
	}

	public IEnumerator DoQuestionCoroutine (){
		
		// Elige la asignatura: 0.Mates, 1.Naturales, 2.Sociales, 3.Lingüística
		int asignatura = Random.Range(0,6);

		// Random.Range with ints excludes the upper bound, so asignatura is 0 to 5 with equal
		// odds. 0 to 3 are subjects, 4 gives a culture question and 5 an electricity question, and
		// each value doubles as the icons index.
		if (asignatura == 4) {
			DoCultureQuestion ();
		} else if (asignatura == 5) {
			DoElectricityQuestion ();
		} else if (!ClassroomModeData.instance.cursosSeleccionados [0] && !ClassroomModeData.instance.cursosSeleccionados [1] && !ClassroomModeData.instance.cursosSeleccionados [2] && !ClassroomModeData.instance.cursosSeleccionados [3]) {
			DoQuestion();
		} else {
			int curso = 0;
			bool seleccionado = false;

			// Elige un curso de entre los seleccionados (0-3) 1º a 4º
			while (!seleccionado) {
				// Courses are redrawn until a selected one comes up; e.g. with only courses 1 and
				// 3 selected, draws of 0 or 2 are retried.
				curso = Random.Range (0, 4);
				seleccionado = ClassroomModeData.instance.cursosSeleccionados [curso];
			}

			// Comprueba si en esa asignatura hay algún tema Selected. No se pide pregunta si no hay tema Selected
			bool temaSelected = false;

			// If the chosen subject in the chosen course has no selected topic, DoQuestion redraws
			// the whole choice from scratch.
			for (int i = 0; i < xml.cursos [curso].asignaturas [asignatura].temas.Length; i++) {
				if (xml.cursos [curso].asignaturas [asignatura].temas [i].selected) {
					temaSelected = true;
				}
			}

			if (temaSelected) {
		
				// Color del borde del icono según la asignatura
				Color borde = Color.white;
			
				switch (asignatura) {
				case 0: borde = new Color (255.0f / 255.0f, 0.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f); break;	// ROJO
				case 1: borde = new Color (0.0f / 255.0f, 255.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f); break;	// VERDE
				case 2: borde = new Color (0.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f); break;	// AZUL
				case 3: borde = new Color (219.0f / 255.0f, 122.0f / 255.0f, 47.0f / 255.0f, 255.0f / 255.0f); break; // MARRON
				default: break;
			}
		

			iconBorder.color = borde;
			icon.color = Color.white;
			icon.sprite = icons [asignatura];

			if (asignatura == 1 && curso == 0) {
				icon.sprite = icons [6];
			}

			// Elige un tema de la asignatura
			int tema = 0;
			bool selected = false;
		
			while (!selected) {
				// Topics are redrawn until a selected one comes up, which ends because the check
				// above found one.
				tema = Random.Range (0, xml.cursos [curso].asignaturas [asignatura].temas.Length);
				if (xml.cursos [curso].asignaturas [asignatura].temas [tema].selected) {
					selected = true;
				}
			}

			// An empty list starts loadXML as a separate coroutine, and the loop below yields one
			// frame at a time until the list fills. An empty list is also how a used-up topic
			// refills, since every shown question is removed.
			if (xml.cursos [curso].asignaturas [asignatura].temas [tema].questions.Count == 0) {

				StartCoroutine(xml.loadXML (curso,asignatura,tema));
			}

			int question = 0;
			bool questionSelected = false;

			while (!questionSelected) {
				if (xml.cursos [curso].asignaturas [asignatura].temas [tema].questions.Count > 0) {
					question = Random.Range (0, xml.cursos [curso].asignaturas [asignatura].temas [tema].questions.Count);

					// Entries whose id is -1 are skipped and another index is drawn.
					if (xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].id != -1) {
						questionSelected = true;
					}

				} else {
						yield return null;
				}
			}

			// answersOrder becomes a random permutation of 1 to 4, e.g. [3,1,4,2]: button 0 shows
			// answer3, button 1 shows answer1, and so on.
			List<int> answersOrder = new List<int> ();

			// 4 respuestas sin repetir
			while (answersOrder.Count<4){
				int numAnswer = Random.Range(1,5);
				if(!answersOrder.Contains(numAnswer)){
					answersOrder.Add (numAnswer);
				}
			}

			ResetButtonColors();

			question_Text.text = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].question;

			for (int i = 0; i < 4; i++) {

					string ans = "";

					switch (answersOrder [i]) {
					case 1: ans = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].answer1; break;
					case 2: ans = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].answer2; break;
					case 3: ans = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].answer3; break;
					case 4: ans = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].answer4; break;
					default: break;
					}

					answers_Texts [i].text = ans;

					// answer1 is always the right one, so only the button that receives it is
					// tagged Right_Answer; in the example above that is button 1. Every other
					// button is reset to Untagged, which clears the previous question's tag.
					answers_Texts [i].transform.parent.tag = answersOrder [i]==1?"Right_Answer":"Untagged";
			}

			// Removing the shown question stops it repeating until its list is loaded again.
			xml.cursos [curso].asignaturas [asignatura].temas [tema].questions.RemoveAt (question);

				// Inicio de cuenta atrás
			countdownNumber = questionsTime;
			FillingObject.fillAmount = 1.0f;
			SetTimerColor(Color.white);
			CountDown_Text.text = countdownNumber.ToString();
			// The first tick runs one second later, and each tick schedules the next.
			Invoke ("CountDown", 1);
			} else {
				DoQuestion();
			}

		}

	}

	private void DoCultureQuestion(){
		StartCoroutine (DoCultureQuestionCoroutine ());
	}

	private IEnumerator DoCultureQuestionCoroutine(){
		
		// Follows the subject flow, but reads from one flat list that LoadGenericQuestions refills
		// when it is empty. When culture questions are switched off in ClassroomModeData, a new
		// category is drawn instead.
		if (ClassroomModeData.instance.cultureQuestionsON) {

			Debug.Log ("Pregunta de Cultura");

			// Color del borde del icono según la asignatura

			iconBorder.color = new Color (255.0f / 255.0f, 75.0f / 255.0f, 210.0f / 255.0f, 255.0f / 255.0f);
			icon.sprite = icons [4];
			icon.color = Color.white;

			if(xml.cultureQuestions.Count == 0){
				StartCoroutine(xml.LoadGenericQuestions("Cultura"));
			}

			int question = 0;
			bool questionSelected = false;

			while (!questionSelected) {
				if (xml.cultureQuestions.Count > 0)
				{
					question = Random.Range (0, xml.cultureQuestions.Count);

					if (xml.cultureQuestions [question].id != -1) {
						questionSelected = true;
					}

				}
				else {
					yield return null;
				}
			}

			List<int> answersOrder = new List<int> ();

			// 4 respuestas sin repetir
			while (answersOrder.Count<4){
				int numAnswer = Random.Range(1,5);
				if(!answersOrder.Contains(numAnswer)){
					answersOrder.Add (numAnswer);
				}
			}

			ResetButtonColors();

			question_Text.text = xml.cultureQuestions [question].question;

			for (int i = 0; i < 4; i++) {

				string ans = "";

				switch (answersOrder [i]) {
				case 1: ans = xml.cultureQuestions [question].answer1; break;
				case 2: ans = xml.cultureQuestions [question].answer2; break;
				case 3: ans = xml.cultureQuestions [question].answer3; break;
				case 4: ans = xml.cultureQuestions [question].answer4; break;
				default: break;
				}

				answers_Texts [i].text = ans;

				answers_Texts [i].transform.parent.tag = answersOrder [i]==1?"Right_Answer":"Untagged";
			}

			xml.cultureQuestions.RemoveAt (question);

			// Inicio de cuenta atrás
			countdownNumber = questionsTime;
			FillingObject.fillAmount = 1.0f;
			SetTimerColor(Color.white);
			CountDown_Text.text = countdownNumber.ToString();
			Invoke ("CountDown", 1);

		} else {
			DoQuestion();
		}

	}


	private void DoElectricityQuestion() {
		StartCoroutine (DoElectricityQuestionCoroutine ());
	}

	private IEnumerator DoElectricityQuestionCoroutine(){

		if (ClassroomModeData.instance.electricityQuestionsON) {

			Debug.Log ("Pregunta de Electricidad");

			// Color del borde del icono según la asignatura

			iconBorder.color = new Color (255.0f / 255.0f, 255.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f);
			icon.sprite = icons [5];
			icon.color = Color.white;

			if(xml.electricityQuestions.Count == 0){
				StartCoroutine(xml.LoadGenericQuestions("Electricidad"));
			}

			int question = 0;
			bool questionSelected = false;

			while (!questionSelected) {
				if (xml.electricityQuestions.Count > 0)
				{
					question = Random.Range (0, xml.electricityQuestions.Count);

					if (xml.electricityQuestions [question].id != -1) {
						questionSelected = true;
					}
					
				}
				else {
					yield return null;
				}
			}

			List<int> answersOrder = new List<int> ();

			// 4 respuestas sin repetir
			while (answersOrder.Count<4){
				int numAnswer = Random.Range(1,5);
				if(!answersOrder.Contains(numAnswer)){
					answersOrder.Add (numAnswer);
				}
			}

			ResetButtonColors();

			question_Text.text = xml.electricityQuestions [question].question;

			for (int i = 0; i < 4; i++) {

				string ans = "";

				switch (answersOrder [i]) {
				case 1: ans = xml.electricityQuestions [question].answer1; break;
				case 2: ans = xml.electricityQuestions [question].answer2; break;
				case 3: ans = xml.electricityQuestions [question].answer3; break;
				case 4: ans = xml.electricityQuestions [question].answer4; break;
				default: break;
				}

				answers_Texts [i].text = ans;

				answers_Texts [i].transform.parent.tag = answersOrder [i]==1?"Right_Answer":"Untagged";
			}

			xml.electricityQuestions.RemoveAt (question);

			// Inicio de cuenta atrás
			countdownNumber = questionsTime;
			FillingObject.fillAmount = 1.0f;
			SetTimerColor(Color.white);
			CountDown_Text.text = countdownNumber.ToString();
			Invoke ("CountDown", 1);

		} else {
			DoQuestion();
		}
	}

	/// <summary>
	/// Reuses the question already on screen: its texts and Right_Answer tag stay as they are, and
	/// only the buttons and timer reset. The time is shortened by the manager's rebote value, e.g.
	/// 40 - 10 = 30 seconds.
	/// </summary>
	private void DoReboundQuestion(){

		Debug.Log ("Pregunta de Rebote!");

		ResetButtonColors();

		// Inicio de cuenta atrás. Invoca al contador antes
		countdownNumber = questionsTime - GameObject.FindWithTag ("GameController").GetComponent<ClassroomModeManager>().rebote;
		FillingObject.fillAmount = 1.0f;
		SetTimerColor(Color.white);
		CountDown_Text.text = countdownNumber.ToString();
		Invoke ("CountDown", 1);

	}
		

	/// <summary>
	/// Called with the pressed answer button. The countdown is cancelled first so no timeout can
	/// follow a given answer. Disabling every button afterwards also turns any stray CountDown tick
	/// into a no-op and blocks a second answer.
	/// </summary>
	public void _ReceiveAnswer(Transform button){

		// Acierto o fallo

		// Cancelar cuenta atras
		CancelInvoke ("CountDown");

		bool correct = button.tag == "Right_Answer";

		if (FORCE_FIRST_RIGHT_ANSWER) {
			correct = button.name.Contains("1");
		}

		// Llamada para indicar que el jugador ha respondido
		gameManager.animateAnswerCharacter (correct);

		button.GetComponent<Image> ().color = correct?colorRightAnswer:colorWrongAnswer;


		for (int i=0; i<4; i++){
			answers_Texts [i].transform.parent.GetComponent<Button> ().interactable = false;
		}
	}
		

	/// <summary>
	/// CancelInvoke with no argument cancels every pending Invoke on this component; in this class
	/// that is the CountDown chain.
	/// </summary>
	public void StopCountDown(){
		CancelInvoke ();
	}

	public void SetGamePause(){
		gamePaused = true;
		SetTimerColor (colorClockPause);
	}

	public void SetResume(){
		gamePaused = false;
		SetTimerColor (Color.white);
	}

	public void CountDown(){
		
		// While gamePausedByMap is set, or once the question is answered or timed out (its buttons
		// are off), the tick neither updates nor reschedules, so the chain stops until CountDown is
		// called again. With only gamePaused set, it keeps ticking every second without counting down.
		if (!gamePausedByMap && answers_Texts [0].transform.parent.GetComponent<Button> ().interactable) {

			if (!gamePaused) {
				countdownNumber--;
			}
		
			CountDown_Text.text = countdownNumber.ToString ();
			// The fill is the fraction of the full time left, with rebote taken off the total as
			// in DoReboundQuestion. With questionsTime 40 and rebote 0, the first tick gives 39 /
			// 40 = 0.975.
			FillingObject.fillAmount = countdownNumber / ((questionsTime-GameObject.FindWithTag ("GameController").GetComponent<ClassroomModeManager>().rebote) * 1.0f);

			// Red is reapplied on every tick from 5 down to 0, so the clock punch and its sound
			// repeat each second.
			if (countdownNumber <= 5) {
				SetTimerColor (Color.red);
			}
		
			// Reaching 0 ends the chain without rescheduling, and TimeOut counts it as a wrong
			// answer.
			if (countdownNumber == 0) {
				TimeOut ();
			} else {
				Invoke ("CountDown", 1);
			}
		}
	}

	private void SetTimerColor(Color c){

		CountDown_Text.color = c;
		FillingObject.color = c;
		FillingObject.transform.parent.GetComponent<Image> ().color = c;

		// Only red triggers the PunchClock tween and the clock sound; white and the pause colour
		// just recolour the text, the fill and its parent frame.
		if (c == Color.red) {
			iTweenEvent.GetEvent (FillingObject.transform.parent.gameObject, "PunchClock").Play ();
			AudioManager.instance.PlayFxClock ();
		}

	}


	/// <summary>
	/// Same outcome as a wrong answer, except that no button gets coloured.
	/// </summary>
	private void TimeOut(){
		// El jugador no ha respondido a tiempo (cuenta atrás)

		// Llamada para indicar que el jugador ha fallado
		gameManager.animateAnswerCharacter (false);

		for (int i=0; i<4; i++){
			answers_Texts [i].transform.parent.GetComponent<Button> ().interactable = false;
		}
	}
}

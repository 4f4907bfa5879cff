/*
 * Runs a four-option quiz screen: it draws a question from the lists held by XMLParseManager,
 * shuffles its answers onto the buttons, and runs a 40-second countdown. Each Do…Coroutine picks a
 * course, subject and topic (or a generic Cultura, Electricidad or Infografia list), loading from
 * XML and polling frame by frame until questions exist, then removes the drawn question from its
 * pool. The matching _Receive…Answer handler cancels the countdown, judges the pressed button by
 * its tag, colours it and tells ClassicModeManager. If nobody answers, TimeOut picks the manager
 * callback by this canvas's name. The quesito path stores its subtype in chesseBoxSubType for its
 * answer handler and for TimeOut.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestionsManager : MonoBehaviour {

	/// <summary>
	/// Static, so these flags act on every QuestionsManager at once and on all four answer
	/// handlers.
	/// </summary>
	public static bool FORCE_ALWAYS_RIGHT_ANSWER = false;
	public static bool FORCE_FIRST_RIGHT_ANSWER = false;

	public Button[] answerButtons;
	public Text question_Text;
	public Text[] answers_Texts;
	public Text CountDown_Text;
	public Image FillingObject;

	public ClassicModeManager gameManager;
	public XMLParseManager xml;
	public Image icon;
	public Image iconBorder;
	public Sprite[] icons;

	/// <summary>
	/// Light green and light red tints (156/255 ≈ 0.61 on the two muted channels) for the chosen
	/// button.
	/// </summary>
	private Color colorRightAnswer = new Color(156.0f/255.0f, 1.0f, 156.0f/ 255.0f,1);
	private Color colorWrongAnswer = new Color(1, 156.0f / 255.0f, 156.0f / 255.0f, 1);

	/// <summary>
	/// Seconds left; every question start sets it back to 40 before CountDown takes one off each
	/// second.
	/// </summary>
	private int countdownNumber = 40;

	/// <summary>
	/// Set by DoChesseQuestionCoroutine and read by _ReceiveChesseAnswer and TimeOut, so a quesito
	/// answer or timeout reports the subject that was asked; the answer handler clears it
	/// afterwards.
	/// </summary>
	private string chesseBoxSubType = "";

	/// <summary>
	/// The parser is looked up by tag, so whatever was assigned to xml in the inspector is replaced
	/// here.
	/// </summary>
	void Awake() {
		xml = GameObject.FindWithTag("XML").GetComponent<XMLParseManager>();

	}
	/// <summary>
	/// Assumes at least four answer texts, each parented to an object that has both an Image and a
	/// Button.
	/// </summary>
	private void ResetButtonColors(){

		for (int i = 0; i < 4; i++) {

			answers_Texts [i].transform.parent.GetComponent<Image> ().color = Color.white;
			answers_Texts [i].transform.parent.GetComponent<Button> ().interactable = true;
		}
	}
	/// <summary>
	/// A coroutine is needed because the question pool may have to load from XML first, which can
	/// take several frames.
	/// </summary>
	public void DoQuestion(string boxSubType){
		StartCoroutine (DoQuestionCoroutine(boxSubType));
	}
	public IEnumerator DoQuestionCoroutine(string boxSubType){

		Debug.Log ("------------------------------------ HAGO PREGUNTA DE " + boxSubType);
		// MATERIA is logged for every subtype, but CURSO, BLOQUE and PREGUNTA are only written on
		// the course-based path below.
		InfoLog.MATERIA = boxSubType;

		// The generic subjects run their own coroutine, and this one ends without yielding.
		if (boxSubType == "Cultura") {
			DoCultureQuestion ();
		} else if (boxSubType == "Electricidad") {
			DoElectricityQuestion ();
		} else {
			int curso = 0;
			bool cursoSelecionado = false;
			
			// A "$" subtype always uses course 0. Otherwise the draw repeats over courses 0 to 3
			// until it hits one whose cursosSeleccionados entry is true, so at least one must be
			// true.
			if (boxSubType.Contains ("$")) {
				curso = 0;
				cursoSelecionado = ClassicModeData.instance.cursosSeleccionados [curso];
			} else {
				while (!cursoSelecionado) {
					curso = Random.Range (0, 4);
					cursoSelecionado = ClassicModeData.instance.cursosSeleccionados [curso];
				}
			}

			


			Debug.Log ("------------------------------------ curso " + curso);
			InfoLog.CURSO = curso;

			int asignatura = 0;
			Color asigColor = Color.white;
			// Only these five strings give a subject index; any other subtype keeps index 0.
			switch (boxSubType) {
			case "Matematicas": 
				asignatura = 0; 
				asigColor = new Color (1, 0, 0, 1); 
				break;
			case "Fisica":
			case "Fisica$": 
				asignatura = 1; 
				asigColor = new Color (00f, 1.0f, 0.0f, 1f); 
				break;
			case "Geografia": 
				asignatura = 2; 
				asigColor = new Color (0.0f, 0.0f, 1.0f, 1f); 
				break;
			case "Literatura": 
				asignatura = 3; 
				asigColor = new Color (219.0f / 255.0f, 122.0f / 255.0f, 47.0f / 255.0f, 1f); 
				break;
			}
			icon.color = Color.white;

			print ("boxSubType " + boxSubType);
			// icons must hold at least seven sprites: 0–3 subjects, 4 Cultura, 5 Electricidad, 6
			// for "$" subtypes.
			if (boxSubType.Contains ("$")) {
				icon.sprite = icons [6];
				print ("icon.sprite  " + icon.sprite);
			} else {
				icon.sprite = icons [asignatura];
				print ("no icon.sprite  " + icon.sprite);
			}
				

			InfoLog.CURSO = curso;

			int tema = 0;
			bool temaSeleccionado = false;
			// Draws topics until one is marked selected, so the chosen subject needs at least one
			// selected topic.
			while (!temaSeleccionado) {
				tema = Random.Range (0, xml.cursos [curso].asignaturas [asignatura].temas.Length);
				if (xml.cursos [curso].asignaturas [asignatura].temas [tema].selected)
					temaSeleccionado = true;
			}
			InfoLog.BLOQUE = tema;

			int question = 0;
			bool questionSelected = false;


			// An empty pool starts loading here; the loop below then yields one frame at a time
			// until questions appear. Entries with id -1 are never shown: another index is drawn
			// instead.
			if (xml.cursos [curso].asignaturas [asignatura].temas [tema].questions.Count == 0) {
				StartCoroutine (xml.loadXML (curso, asignatura, tema));
			}

			while (!questionSelected) {
				if (xml.cursos [curso].asignaturas [asignatura].temas [tema].questions.Count > 0) {
					question = Random.Range (0, xml.cursos [curso].asignaturas [asignatura].temas [tema].questions.Count);
					if (xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].id != -1)
						questionSelected = true;
				} else {
					yield return null;
				}
			}
			InfoLog.PREGUNTA = question;

			List<int> numbers = new List<int> ();
			// Rejection sampling from 1–4 gives a random order of all four answers, for example
			// [3,1,4,2].
			while (numbers.Count < 4) {
				int v = Random.Range (1, 5);
				if (!numbers.Contains (v)) {
					numbers.Add (v);
				}
			}

			ResetButtonColors ();

			this.question_Text.text = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].question;
			// With [3,1,4,2], button 0 shows answer3 and button 1 shows answer1. answer1 is always
			// the correct one, so only the button that gets it is tagged Right_Answer.
			for (int i = 0; i < 4; i++) {
				string ans = "";
				switch (numbers [i]) {
				case 1: 
					ans = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].answer1;
					break;
				case 2: 
					ans = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].answer2;
					break;
				case 3: 
					ans = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].answer3;
					break;
				case 4: 
					ans = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].answer4;
					break;
				}
				answers_Texts [i].text = ans;
				answers_Texts [i].transform.parent.tag = (numbers [i] == 1) ? "Right_Answer" : "Untagged";
			}

			// Removing the question means it cannot repeat until the pool is empty, when the next
			// draw loads it again.
			xml.cursos [curso].asignaturas [asignatura].temas [tema].questions.RemoveAt (question);

			countdownNumber = 40;
			FillingObject.fillAmount = 1.0f;
			SetTimerColor (Color.white);
			CountDown_Text.text = countdownNumber.ToString ();
			// The first tick comes one second after the display, and each tick schedules the next.
			Invoke ("CountDown", 1.0f);
		}
	}

	void DoCultureQuestion(){
		StartCoroutine (DoCultureQuestionCoroutine ());
	}

	/// <summary>
	/// Same draw, shuffle and timer steps as the course path, but the pool is cultureQuestions,
	/// loaded under "Cultura", and the icon is sprite 4.
	/// </summary>
	IEnumerator DoCultureQuestionCoroutine(){
		Debug.Log ("Pregunta de Cultura");

		icon.color = Color.white;
		icon.sprite = icons [4];

		int question = 0;
		bool questionSelected = false;
		if (xml.cultureQuestions.Count == 0) {
			StartCoroutine (xml.LoadGenericQuestions ("Cultura"));
		}

		while (!questionSelected) {
			if (xml.cultureQuestions.Count > 0) {
				question = Random.Range (0, xml.cultureQuestions.Count);
				if (xml.cultureQuestions [question].id != -1)
					questionSelected = true;
			} else {
				yield return null;
			}
		}

		List<int> numbers = new List<int> ();
		while (numbers.Count < 4) {
			int v = Random.Range (1, 5);
			if (!numbers.Contains (v)) {
				numbers.Add (v);
			}
		}

		ResetButtonColors ();

		this.question_Text.text = xml.cultureQuestions [question].question;
		for (int i = 0; i < 4; i++) {
			string ans = "";
			switch (numbers [i]) {
			case 1: 
				ans = xml.cultureQuestions [question].answer1;
				break;
			case 2: 
				ans = xml.cultureQuestions [question].answer2;
				break;
			case 3: 
				ans = xml.cultureQuestions [question].answer3;
				break;
			case 4: 
				ans = xml.cultureQuestions [question].answer4;
				break;
			}
			answers_Texts [i].text = ans;
			answers_Texts [i].transform.parent.tag = (numbers [i] == 1) ? "Right_Answer" : "Untagged";
		}

		xml.cultureQuestions.RemoveAt (question);

		countdownNumber = 40;
		FillingObject.fillAmount = 1.0f;
		SetTimerColor (Color.white);
		CountDown_Text.text = countdownNumber.ToString ();
		Invoke ("CountDown", 1.0f);
	}

	void DoElectricityQuestion(){
		StartCoroutine (DoElectricityQuestionCoroutine ());
	}

	/// <summary>
	/// Electricity version: pool electricityQuestions, loaded under "Electricidad", icon sprite 5.
	/// </summary>
	IEnumerator DoElectricityQuestionCoroutine(){
		Debug.Log ("Pregunta de Electricidad");

		icon.color = Color.white;
		icon.sprite = icons [5];

		int question = 0;
		bool questionSelected = false;
		if (xml.electricityQuestions.Count == 0) {
			StartCoroutine (xml.LoadGenericQuestions ("Electricidad"));
		}
		while (!questionSelected) {
			if (xml.electricityQuestions.Count > 0) {
				question = Random.Range (0, xml.electricityQuestions.Count);
				if (xml.electricityQuestions [question].id != -1)
					questionSelected = true;
			} else {
				yield return null;
			}
		}

		List<int> numbers = new List<int> ();
		while (numbers.Count < 4) {
			int v = Random.Range (1, 5);
			if (!numbers.Contains (v)) {
				numbers.Add (v);
			}
		}

		ResetButtonColors ();

		this.question_Text.text = xml.electricityQuestions [question].question;
		for (int i = 0; i < 4; i++) {
			string ans = "";
			switch (numbers [i]) {
			case 1: 
				ans = xml.electricityQuestions [question].answer1;
				break;
			case 2: 
				ans = xml.electricityQuestions [question].answer2;
				break;
			case 3: 
				ans = xml.electricityQuestions [question].answer3;
				break;
			case 4: 
				ans = xml.electricityQuestions [question].answer4;
				break;
			}
			answers_Texts [i].text = ans;
			answers_Texts [i].transform.parent.tag = (numbers [i] == 1) ? "Right_Answer" : "Untagged";
		}

		xml.electricityQuestions.RemoveAt (question);

		countdownNumber = 40;
		FillingObject.fillAmount = 1.0f;
		SetTimerColor (Color.white);
		CountDown_Text.text = countdownNumber.ToString ();
		Invoke ("CountDown", 1.0f);
	}

	/// <summary>
	/// Answer handler for the ordinary question canvas; it is the only handler that calls
	/// InfoLog.Reset.
	/// </summary>
	public void _ReceiveAnswer(Transform button){

		// Cancelling the pending tick first stops TimeOut from firing after the player has
		// answered.
		CancelInvoke ("CountDown");

		bool tagCorrect = (button.tag == "Right_Answer");

		if (FORCE_ALWAYS_RIGHT_ANSWER)
			tagCorrect = true;

		// Checked after the always-right flag, so when both are set the result depends only on
		// whether the button name contains "1".
		if (FORCE_FIRST_RIGHT_ANSWER)
			tagCorrect = button.name.Contains ("1");

		gameManager.animateAnswerCharacter(tagCorrect);
		button.GetComponent<Image>().color = (tagCorrect) ? colorRightAnswer : colorWrongAnswer;
		for (int i = 0; i < 4; i++){
			answers_Texts[i].transform.parent.GetComponent<Button>().interactable = false;
		}

		InfoLog.Reset ();


		// Uses the real tag, not tagCorrect, so the true answer is still shown in green whenever
		// another button was pressed, even with a force flag set.
		if (button.tag != "Right_Answer") {
			HighlightRightAnswerNotSelected ();
		}
	}

	/// <summary>
	/// Scans answerButtons, not the parents of answers_Texts, and colours only the first
	/// Right_Answer button it finds.
	/// </summary>
	void HighlightRightAnswerNotSelected(){
		foreach (Button b in answerButtons) {
			if (b.tag == "Right_Answer") {
				b.GetComponent<Image> ().color = colorRightAnswer;
				return;
			} 
		}

		return;

	}

	/// <summary>
	/// fillAmount follows the remaining share, for example 20 / 40 = 0.5. Hitting 5 turns the timer
	/// red once. Hitting 0 calls TimeOut and schedules no further tick.
	/// </summary>
	void CountDown(){
		countdownNumber--;
		CountDown_Text.text = countdownNumber.ToString();
		FillingObject.fillAmount = countdownNumber / 40.0f;
		if(countdownNumber == 5) SetTimerColor(Color.red);
		if(countdownNumber == 0) { TimeOut(); return; }
		Invoke ("CountDown", 1.0f);
	}
	/// <summary>
	/// The fill's parent must have an Image. Red also plays that parent's PunchClock iTween event
	/// and the clock sound, and white resets the look at each question start.
	/// </summary>
	private void SetTimerColor(Color c){
		CountDown_Text.color = c;
		FillingObject.color = c;
		FillingObject.transform.parent.GetComponent<Image>().color = c;
		if(c == Color.red) {
			iTweenEvent.GetEvent(FillingObject.transform.parent.gameObject, "PunchClock").Play();
			AudioManager.instance.PlayFxClock();
		}
	}

	/// <summary>
	/// One component serves several canvases, so its object name picks the manager callback. Any
	/// other name only locks the buttons, and no button is coloured on timeout.
	/// </summary>
	void TimeOut(){
		switch (transform.name) {
		case "Canvas_Question":
			gameManager.animateAnswerCharacter (false);
			break;
		case "Canvas_Chesse_Question":
        gameManager.animateChesseAnswerCharacter(false, chesseBoxSubType);
			break;
		case "Canvas_QuestionsRound":
			gameManager.animateRoundAnswerCharacter (false);
			break;
		case "Canvas_LastQuestion":
			gameManager.animateLastAnswerCharacter (false);
			break;
		}

		for (int i = 0; i < 4; i++){
			answers_Texts[i].transform.parent.GetComponent<Button>().interactable = false;
		}
	}

	//-------------------- CHESSE ----------------------

	public void DoChesseQuestion(string boxSubType){
		StartCoroutine (DoChesseQuestionCoroutine(boxSubType));
	}
	/// <summary>
	/// Same selection, shuffle and timer steps as DoQuestionCoroutine, but the subtype is kept for
	/// the answer handler. The subject colour goes on icon and iconBorder instead of a sprite, and
	/// InfoLog is not written.
	/// </summary>
	public IEnumerator DoChesseQuestionCoroutine(string boxSubType){
		print ("c a");
		this.chesseBoxSubType = boxSubType;

		if (boxSubType == "Cultura") {
			DoCultureChesseQuestion ();
		} else if (boxSubType == "Electricidad") {
			DoElectricityChesseQuestion ();
		} else {
			int curso = 0;
			bool cursoSelecionado = false;

			if (boxSubType.Contains ("$")) {
				curso = 0;
				cursoSelecionado = ClassicModeData.instance.cursosSeleccionados [curso];
			} else {
				while (!cursoSelecionado) {
					curso = Random.Range (0, 4);
					cursoSelecionado = ClassicModeData.instance.cursosSeleccionados [curso];
				}
			}

			int asignatura = 0;
			Color asigColor = Color.white;
			switch (boxSubType) {
			case "Matematicas": 
				asignatura = 0; 
				asigColor = new Color (1, 0, 0, 1); 
				break;
			case "Fisica": 
			case "Fisica$": 
				asignatura = 1; 
				asigColor = new Color (00f, 1.0f, 0.0f, 1f); 
				break;
			case "Geografia": 
				asignatura = 2; 
				asigColor = new Color (0.0f, 0.0f, 1.0f, 1f); 
				break;
			case "Literatura": 
				asignatura = 3; 
				asigColor = new Color (219.0f / 255.0f, 122.0f / 255.0f, 47.0f / 255.0f, 1f); 
				break;
			}
			// An unmatched subtype leaves both white, because asigColor keeps its starting value.
			iconBorder.color = asigColor;
			icon.color = asigColor;

			int tema = 0;
			bool temaSeleccionado = false;
			while (!temaSeleccionado) {
				tema = Random.Range (0, xml.cursos [curso].asignaturas [asignatura].temas.Length);
				if (xml.cursos [curso].asignaturas [asignatura].temas [tema].selected)
					temaSeleccionado = true;
			}

			int question = 0;
			bool questionSelected = false;


			if (xml.cursos [curso].asignaturas [asignatura].temas [tema].questions.Count == 0) {
				StartCoroutine (xml.loadXML (curso, asignatura, tema));
			}

			while (!questionSelected) {
				if (xml.cursos [curso].asignaturas [asignatura].temas [tema].questions.Count > 0) {
					question = Random.Range (0, xml.cursos [curso].asignaturas [asignatura].temas [tema].questions.Count);
					if (xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].id != -1)
						questionSelected = true;
				} else {
					yield return null;
				}
			}

			List<int> numbers = new List<int> ();
			while (numbers.Count < 4) {
				int v = Random.Range (1, 5);
				if (!numbers.Contains (v)) {
					numbers.Add (v);
				}
			}

			ResetButtonColors ();

			this.question_Text.text = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].question;
			for (int i = 0; i < 4; i++) {
				string ans = "";
				switch (numbers [i]) {
				case 1: 
					ans = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].answer1;
					break;
				case 2: 
					ans = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].answer2;
					break;
				case 3: 
					ans = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].answer3;
					break;
				case 4: 
					ans = xml.cursos [curso].asignaturas [asignatura].temas [tema].questions [question].answer4;
					break;
				}
				answers_Texts [i].text = ans;
				answers_Texts [i].transform.parent.tag = (numbers [i] == 1) ? "Right_Answer" : "Untagged";
			}

			xml.cursos [curso].asignaturas [asignatura].temas [tema].questions.RemoveAt (question);

			countdownNumber = 40;
			FillingObject.fillAmount = 1.0f;
			SetTimerColor (Color.white);
			CountDown_Text.text = countdownNumber.ToString ();
			Invoke ("CountDown", 1.0f);
		}
	}

	void DoCultureChesseQuestion(){
		StartCoroutine (DoCultureChesseQuestionCoroutine ());
	}

	/// <summary>
	/// Quesito Cultura uses magenta on the icon and its border, and draws from cultureQuestions.
	/// </summary>
	IEnumerator DoCultureChesseQuestionCoroutine(){
		Debug.Log ("Pregunta Quesito de Cultura");

		icon.color = new Color (1.0f, 0.0f, 1.0f, 1.0f);
		iconBorder.color = new Color (1.0f, 0.0f, 1.0f, 1.0f);

		int question = 0;
		bool questionSelected = false;
		if (xml.cultureQuestions.Count == 0) {
			StartCoroutine (xml.LoadGenericQuestions ("Cultura"));
		}

		while (!questionSelected) {
			if (xml.cultureQuestions.Count > 0) {
				question = Random.Range (0, xml.cultureQuestions.Count);
				if (xml.cultureQuestions [question].id != -1)
					questionSelected = true;
			} else {
				yield return null;
			}
		}

		List<int> numbers = new List<int> ();
		while (numbers.Count < 4) {
			int v = Random.Range (1, 5);
			if (!numbers.Contains (v)) {
				numbers.Add (v);
			}
		}

		ResetButtonColors ();

		this.question_Text.text = xml.cultureQuestions [question].question;
		for (int i = 0; i < 4; i++) {
			string ans = "";
			switch (numbers [i]) {
			case 1: 
				ans = xml.cultureQuestions [question].answer1;
				break;
			case 2: 
				ans = xml.cultureQuestions [question].answer2;
				break;
			case 3: 
				ans = xml.cultureQuestions [question].answer3;
				break;
			case 4: 
				ans = xml.cultureQuestions [question].answer4;
				break;
			}
			answers_Texts [i].text = ans;
			answers_Texts [i].transform.parent.tag = (numbers [i] == 1) ? "Right_Answer" : "Untagged";
		}

		xml.cultureQuestions.RemoveAt (question);

		countdownNumber = 40;
		FillingObject.fillAmount = 1.0f;
		SetTimerColor (Color.white);
		CountDown_Text.text = countdownNumber.ToString ();
		Invoke ("CountDown", 1.0f);
	}

	void DoElectricityChesseQuestion(){
		StartCoroutine (DoElectricityChesseQuestionCoroutine ());
	}

	/// <summary>
	/// Quesito Electricidad uses yellow on the icon and its border, and draws from
	/// electricityQuestions.
	/// </summary>
	IEnumerator DoElectricityChesseQuestionCoroutine(){
		Debug.Log ("Pregunta Quesito de Electricidad");

		icon.color = Color.yellow;
		iconBorder.color = Color.yellow;

		int question = 0;
		bool questionSelected = false;
		if (xml.electricityQuestions.Count == 0) {
			StartCoroutine (xml.LoadGenericQuestions ("Electricidad"));
		}

		while (!questionSelected) {
			if (xml.electricityQuestions.Count > 0) {
				question = Random.Range (0, xml.electricityQuestions.Count);
				if (xml.electricityQuestions [question].id != -1)
					questionSelected = true;
			} else {
				yield return null;
			}
		}

		List<int> numbers = new List<int> ();
		while (numbers.Count < 4) {
			int v = Random.Range (1, 5);
			if (!numbers.Contains (v)) {
				numbers.Add (v);
			}
		}

		ResetButtonColors ();

		this.question_Text.text = xml.electricityQuestions [question].question;
		for (int i = 0; i < 4; i++) {
			string ans = "";
			switch (numbers [i]) {
			case 1: 
				ans = xml.electricityQuestions [question].answer1;
				break;
			case 2: 
				ans = xml.electricityQuestions [question].answer2;
				break;
			case 3: 
				ans = xml.electricityQuestions [question].answer3;
				break;
			case 4: 
				ans = xml.electricityQuestions [question].answer4;
				break;
			}
			answers_Texts [i].text = ans;
			answers_Texts [i].transform.parent.tag = (numbers [i] == 1) ? "Right_Answer" : "Untagged";
		}

		xml.electricityQuestions.RemoveAt (question);

		countdownNumber = 40;
		FillingObject.fillAmount = 1.0f;
		SetTimerColor (Color.white);
		CountDown_Text.text = countdownNumber.ToString ();
		Invoke ("CountDown", 1.0f);
	}

	/// <summary>
	/// Clears chesseBoxSubType only after passing it to the manager, so it stays set until this
	/// answer or a timeout reports it.
	/// </summary>
	public void _ReceiveChesseAnswer(Transform button){
		CancelInvoke ("CountDown");

		bool tagCorrect = (button.tag  == "Right_Answer");

		if (FORCE_ALWAYS_RIGHT_ANSWER)
			tagCorrect = true;

		if (FORCE_FIRST_RIGHT_ANSWER)
			tagCorrect = button.name.Contains ("1");

		gameManager.animateChesseAnswerCharacter(tagCorrect, chesseBoxSubType);
		button.GetComponent<Image>().color = (tagCorrect) ? colorRightAnswer : colorWrongAnswer;
		for (int i = 0; i < 4; i++){
			answers_Texts[i].transform.parent.GetComponent<Button>().interactable = false;
		}
		this.chesseBoxSubType = "";

		if (button.tag != "Right_Answer") {
			HighlightRightAnswerNotSelected ();
		}
	}
	//------------ RONDA --------------------
	public void _ReceiveRoundAnswer(Transform button){

		// Round answers follow the same steps: cancel the timer, judge by tag or force flag,
		// colour, lock, and reveal the right answer.
		CancelInvoke ("CountDown");

		bool tagCorrect = (button.tag  == "Right_Answer");

		if (FORCE_ALWAYS_RIGHT_ANSWER)
			tagCorrect = true;

		if (FORCE_FIRST_RIGHT_ANSWER)
			tagCorrect = button.name.Contains ("1");
		gameManager.animateRoundAnswerCharacter(tagCorrect);
		button.GetComponent<Image>().color = (tagCorrect) ? colorRightAnswer : colorWrongAnswer;
		for (int i = 0; i < 4; i++){
			answers_Texts[i].transform.parent.GetComponent<Button>().interactable = false;
		}

		if (button.tag != "Right_Answer") {
			HighlightRightAnswerNotSelected ();
		}
	}


	void DoLastQuestion(){
		StartCoroutine (DoLastQuestionCoroutine ());
	}


	/// <summary>
	/// Draws from infographicQuestions, loaded under "Infografia". The icon is left as the previous
	/// question set it.
	/// </summary>
	IEnumerator DoLastQuestionCoroutine(){
		Debug.Log ("Pregunta de INFOGRAFÍA");

		int question = 0;
		bool questionSelected = false;
		if (xml.infographicQuestions.Count == 0) {
			StartCoroutine(xml.LoadGenericQuestions("Infografia"));
		}
		while (!questionSelected) {
			if (xml.infographicQuestions.Count > 0) {
				question = Random.Range (0, xml.infographicQuestions.Count);
				if (xml.infographicQuestions [question].id != -1)
					questionSelected = true;
			} else {
				yield return null;
			}
		}

		List<int> numbers = new List<int> ();
		while (numbers.Count < 4) {
			int v = Random.Range (1, 5);
			if (!numbers.Contains (v)) {
				numbers.Add (v);
			}
		}

		ResetButtonColors ();

		this.question_Text.text = xml.infographicQuestions [question].question;
		for (int i = 0; i < 4; i++) {
			string ans = "";
			switch (numbers [i]) {
			case 1: 
				ans = xml.infographicQuestions [question].answer1;
				break;
			case 2: 
				ans = xml.infographicQuestions [question].answer2;
				break;
			case 3: 
				ans = xml.infographicQuestions [question].answer3;
				break;
			case 4: 
				ans = xml.infographicQuestions [question].answer4;
				break;
			}
			answers_Texts [i].text = ans;
			answers_Texts [i].transform.parent.tag = (numbers [i] == 1) ? "Right_Answer" : "Untagged";
		}

		xml.infographicQuestions.RemoveAt (question);

		countdownNumber = 40;
		FillingObject.fillAmount = 1.0f;
		SetTimerColor (Color.white);
		CountDown_Text.text = countdownNumber.ToString ();
		Invoke ("CountDown", 1.0f);
	}


	/// <summary>
	/// Reports to animateLastAnswerCharacter; otherwise it follows the same steps as the other
	/// answer handlers.
	/// </summary>
	public void _ReceiveLastAnswer(Transform button){

		CancelInvoke ("CountDown");

		bool tagCorrect = (button.tag  == "Right_Answer");

		if (FORCE_ALWAYS_RIGHT_ANSWER)
			tagCorrect = true;

		if (FORCE_FIRST_RIGHT_ANSWER)
			tagCorrect = button.name.Contains ("1");

		gameManager.animateLastAnswerCharacter(tagCorrect);
		button.GetComponent<Image>().color = (tagCorrect) ? colorRightAnswer : colorWrongAnswer;
		for (int i = 0; i < 4; i++){
			answers_Texts[i].transform.parent.GetComponent<Button>().interactable = false;
		}

		if (button.tag != "Right_Answer") {
			HighlightRightAnswerNotSelected ();
		}
	}
}

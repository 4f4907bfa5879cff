/*
 * Runs one multiple-choice question on screen. It picks a question from the lists held by the
 * XMLParseManager, shuffles its four answers into the answer buttons, runs a 40-second countdown
 * and reports the outcome to ChallengeModeManager. Each Do...Question entry point starts a
 * coroutine that sets the icon colours, draws a question, tags the button that got answer1 as
 * Right_Answer, removes the question from its list and schedules CountDown with Invoke. Answers
 * arrive through the _Receive... methods, which cancel the pending tick, colour the pressed button
 * and lock all four; if the clock reaches zero first, TimeOut reports a miss instead. The subtype
 * of the current question is kept in myBoxSubType or chesseBoxSubType until it is reported.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeQuestionsManager : MonoBehaviour
{
	/// <summary>
	/// Static, so it applies to every instance. When true, _ReceiveAnswer, _ReceiveChesseAnswer and
	/// _ReceiveRoundAnswer treat a button as right when its name contains "1", instead of checking
	/// its Right_Answer tag.
	/// </summary>
	public static bool FORCE_FIRST_RIGHT_ANSWER = false;

	public Text question_Text;

	/// <summary>
	/// Indexed 0..3. The parent of each text must carry an Image and a Button, because colouring,
	/// enabling and the Right_Answer tag all go through the parent, not the text.
	/// </summary>
	public Text[] answers_Texts;

	public Text CountDown_Text;

	public Image FillingObject;

	public ChallengeModeManager gameManager;

	public XMLParseManager xml;

	/// <summary>
	/// Colour of the pressed button when it was right; colorWrongAnswer marks a wrong press.
	/// </summary>
	private Color colorRightAnswer = new Color(0.6117647f, 1f, 0.6117647f, 1f);

	/// <summary>
	/// Same tint as colorRightAnswer at 0.4 alpha, shown on the right button when a different one
	/// was pressed.
	/// </summary>
	private Color colorRightAnswerNotSelected = new Color(0.6117647f, 1f, 0.6117647f, 0.4f);

	private Color colorWrongAnswer = new Color(1f, 0.6117647f, 0.6117647f, 1f);

	public Image icon;

	public Image iconBorder;

	/// <summary>
	/// The setup coroutines index this as 0..3 by asignatura, 4 for Cultura, 5 for Electricidad and
	/// 6 for subtypes containing "$"; the Chesse and last-question paths leave the sprite alone.
	/// </summary>
	public Sprite[] icons;

	/// <summary>
	/// HighlightRightAnswerNotSelected searches this array for the Right_Answer tag, so it must
	/// hold the same objects that are the parents of answers_Texts, where the tags are written.
	/// </summary>
	public Button[] answerButtons;

	/// <summary>
	/// Seconds left on the clock; every question setup resets it to 40 and CountDown lowers it by
	/// one per tick.
	/// </summary>
	private int countdownNumber = 40;

	/// <summary>
	/// Subtype of the question DoQuestion is showing. It is read when reporting through
	/// _ReceiveAnswer, _ReceiveRoundAnswer or TimeOut, and a press clears it.
	/// </summary>
	private string myBoxSubType = "";

	/// <summary>
	/// Counterpart of myBoxSubType for DoChesseQuestion, read by _ReceiveChesseAnswer and by
	/// TimeOut on the Canvas_Chesse_Question object.
	/// </summary>
	private string chesseBoxSubType = "";

	private void Awake()
	{
		// An object tagged XML must exist when this component wakes; otherwise FindWithTag returns
		// null and the GetComponent call throws.
		xml = GameObject.FindWithTag("XML").GetComponent<XMLParseManager>();
	}

	private void ResetButtonColors()
	{
		// Fixed count of four, so answers_Texts needs at least four entries.
		for (int i = 0; i < 4; i++)
		{
			answers_Texts[i].transform.parent.GetComponent<Image>().color = Color.white;
			answers_Texts[i].transform.parent.GetComponent<Button>().interactable = true;
		}
	}

	public void DoQuestion(string boxSubType)
	{
		// Returns at once. The question only appears when the coroutine has one to show, which may
		// be several frames later.
		StartCoroutine(DoQuestionCoroutine(boxSubType));
	}

	public IEnumerator DoQuestionCoroutine(string boxSubType)
	{
		// Stored before any branch, so a later press or timeout reports this subtype even for
		// Cultura and Electricidad.
		myBoxSubType = boxSubType;
		// Cultura and Electricidad are handled by their own coroutines. This coroutine then ends
		// without touching the timer.
		if (boxSubType == "Cultura")
		{
			DoCultureQuestion();
		}
		else if (boxSubType == "Electricidad")
		{
			DoElectricityQuestion();
		}
		else
		{
			int curso = 0;
			// Subtypes containing "$" always use curso 0. Other subtypes redraw a curso in 0..3
			// until cursosSeleccionados marks it, so at least one of the four must be true for the
			// loop to finish.
			if (boxSubType.Contains("$"))
			{
				curso = 0;
			}
			else
			{
				do
				{
					curso = Random.Range(0, 4);
				}
				while (!ChallengeModeData.instance.cursosSeleccionados[curso]);
			}
			int asignatura = 0;
			Color color = Color.white;
			// An unmatched subtype keeps asignatura 0 and a white border. "Fisica$" shares
			// asignatura 1 with "Fisica".
			switch (boxSubType)
			{
			case "Matematicas":
				asignatura = 0;
				color = new Color(1f, 0f, 0f, 1f);
				break;
			case "Fisica":
			case "Fisica$":
				asignatura = 1;
				color = new Color(0f, 1f, 0f, 1f);
				break;
			case "Geografia":
				asignatura = 2;
				color = new Color(0f, 0f, 1f, 1f);
				break;
			case "Literatura":
				asignatura = 3;
				color = new Color(0.85882354f, 0.47843137f, 0.18431373f, 1f);
				break;
			}
			iconBorder.color = color;
			icon.color = Color.white;
			if (boxSubType.Contains("$"))
			{
				icon.sprite = icons[6];
			}
			else
			{
				icon.sprite = icons[asignatura];
			}
			int tema = 0;
			bool temaSeleccionado = false;
			// Redraws a tema at random until one with selected true comes up, so at least one tema
			// of this asignatura must be selected for the loop to finish.
			while (!temaSeleccionado)
			{
				tema = Random.Range(0, xml.cursos[curso].asignaturas[asignatura].temas.Length);
				if (xml.cursos[curso].asignaturas[asignatura].temas[tema].selected)
				{
					temaSeleccionado = true;
				}
			}
			int question = 0;
			bool questionSelected = false;
			// An exhausted tema starts a reload. The loop below then yields one frame at a time
			// while the list is still empty, so it waits for a load that finishes on a later
			// frame.
			if (xml.cursos[curso].asignaturas[asignatura].temas[tema].questions.Count == 0)
			{
				StartCoroutine(xml.loadXML(curso, asignatura, tema));
			}
			while (!questionSelected)
			{
				if (xml.cursos[curso].asignaturas[asignatura].temas[tema].questions.Count > 0)
				{
					question = Random.Range(0, xml.cursos[curso].asignaturas[asignatura].temas[tema].questions.Count);
					// Entries with id -1 are never shown; another index is drawn in their place.
					if (xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[question].id != -1)
					{
						questionSelected = true;
					}
				}
				else
				{
					yield return null;
				}
			}
			// Builds a random permutation of 1..4 by rejection; numbers[j] names which source answer
			// goes into on-screen slot j, e.g. [3,1,4,2] puts answer1 in slot 1.
			List<int> numbers = new List<int>();
			while (numbers.Count < 4)
			{
				int v = Random.Range(1, 5);
				if (!numbers.Contains(v))
				{
					numbers.Add(v);
				}
			}
			// Clears the colours and re-enables the buttons that the previous answer or timeout
			// locked.
			ResetButtonColors();
			question_Text.text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[question].question;
			for (int j = 0; j < 4; j++)
			{
				string text = "";
				switch (numbers[j])
				{
				case 1:
					text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[question].answer1;
					break;
				case 2:
					text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[question].answer2;
					break;
				case 3:
					text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[question].answer3;
					break;
				case 4:
					text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[question].answer4;
					break;
				}
				answers_Texts[j].text = text;
				// Only the slot that received answer1 gets Right_Answer, so the code treats
				// answer1 as the correct answer. The other slots are set to Untagged, which clears
				// any tag left from the previous question.
				answers_Texts[j].transform.parent.tag = (numbers[j] == 1) ? "Right_Answer" : "Untagged";
			}
			// Removing the asked question stops it from coming up again until the list empties and
			// is reloaded.
			xml.cursos[curso].asignaturas[asignatura].temas[tema].questions.RemoveAt(question);
			countdownNumber = 40;
			FillingObject.fillAmount = 1f;
			SetTimerColor(Color.white);
			CountDown_Text.text = countdownNumber.ToString();
			// First tick after one second, and each CountDown schedules the next until zero.
			// Example: the fill is 1 at 40 and 0.5 after twenty ticks.
			Invoke("CountDown", 1f);
		}
	}

	private void DoCultureQuestion()
	{
		StartCoroutine(DoCultureQuestionCoroutine());
	}

	private IEnumerator DoCultureQuestionCoroutine()
	{
		// Same flow as the subject branch of DoQuestionCoroutine, but it draws from
		// xml.cultureQuestions with no curso or tema to choose.
		Debug.Log("Pregunta de Cultura");
		iconBorder.color = new Color(1f, 0.29411766f, 0.8235294f, 1f);
		icon.color = Color.white;
		icon.sprite = icons[4];
		int question = 0;
		bool questionSelected = false;
		// When every Cultura question has been used, it logs a warning and reloads the set; the
		// loop below waits frame by frame until entries are back.
		if (xml.cultureQuestions.Count == 0)
		{
			Debug.LogWarning("No quedan preguntas disponibles. Recargo el fichero");
			StartCoroutine(xml.LoadGenericQuestions("Cultura"));
		}
		while (!questionSelected)
		{
			if (xml.cultureQuestions.Count > 0)
			{
				question = Random.Range(0, xml.cultureQuestions.Count);
				if (xml.cultureQuestions[question].id != -1)
				{
					questionSelected = true;
				}
			}
			else
			{
				yield return null;
			}
		}
		List<int> numbers = new List<int>();
		while (numbers.Count < 4)
		{
			int v = Random.Range(1, 5);
			if (!numbers.Contains(v))
			{
				numbers.Add(v);
			}
		}
		ResetButtonColors();
		question_Text.text = xml.cultureQuestions[question].question;
		for (int j = 0; j < 4; j++)
		{
			string text = "";
			switch (numbers[j])
			{
			case 1:
				text = xml.cultureQuestions[question].answer1;
				break;
			case 2:
				text = xml.cultureQuestions[question].answer2;
				break;
			case 3:
				text = xml.cultureQuestions[question].answer3;
				break;
			case 4:
				text = xml.cultureQuestions[question].answer4;
				break;
			}
			answers_Texts[j].text = text;
			answers_Texts[j].transform.parent.tag = (numbers[j] == 1) ? "Right_Answer" : "Untagged";
		}
		xml.cultureQuestions.RemoveAt(question);
		countdownNumber = 40;
		FillingObject.fillAmount = 1f;
		SetTimerColor(Color.white);
		CountDown_Text.text = countdownNumber.ToString();
		Invoke("CountDown", 1f);
	}

	private void DoElectricityQuestion()
	{
		StartCoroutine(DoElectricityQuestionCoroutine());
	}

	private IEnumerator DoElectricityQuestionCoroutine()
	{
		// Mirrors DoCultureQuestionCoroutine over xml.electricityQuestions, with sprite 5 and a
		// yellow border.
		Debug.Log("Pregunta de Electricidad");
		iconBorder.color = new Color(1f, 1f, 0f, 1f);
		icon.sprite = icons[5];
		icon.color = Color.white;
		int question = 0;
		bool questionSelected = false;
		if (xml.electricityQuestions.Count == 0)
		{
			Debug.LogWarning("No quedan preguntas disponibles. Recargo el fichero");
			StartCoroutine(xml.LoadGenericQuestions("Electricidad"));
		}
		while (!questionSelected)
		{
			if (xml.electricityQuestions.Count > 0)
			{
				question = Random.Range(0, xml.electricityQuestions.Count);
				if (xml.electricityQuestions[question].id != -1)
				{
					questionSelected = true;
				}
			}
			else
			{
				yield return null;
			}
		}
		List<int> numbers = new List<int>();
		while (numbers.Count < 4)
		{
			int v = Random.Range(1, 5);
			if (!numbers.Contains(v))
			{
				numbers.Add(v);
			}
		}
		ResetButtonColors();
		question_Text.text = xml.electricityQuestions[question].question;
		for (int j = 0; j < 4; j++)
		{
			string text = "";
			switch (numbers[j])
			{
			case 1:
				text = xml.electricityQuestions[question].answer1;
				break;
			case 2:
				text = xml.electricityQuestions[question].answer2;
				break;
			case 3:
				text = xml.electricityQuestions[question].answer3;
				break;
			case 4:
				text = xml.electricityQuestions[question].answer4;
				break;
			}
			answers_Texts[j].text = text;
			answers_Texts[j].transform.parent.tag = (numbers[j] == 1) ? "Right_Answer" : "Untagged";
		}
		xml.electricityQuestions.RemoveAt(question);
		countdownNumber = 40;
		FillingObject.fillAmount = 1f;
		SetTimerColor(Color.white);
		CountDown_Text.text = countdownNumber.ToString();
		Invoke("CountDown", 1f);
	}

	public void _ReceiveAnswer(Transform button)
	{
		// Stops the pending tick first, so TimeOut cannot fire after the player has answered.
		CancelInvoke("CountDown");
		bool tagCorrect = button.tag == "Right_Answer";
		if (FORCE_FIRST_RIGHT_ANSWER)
		{
			// Overrides the tag check, so which button counts as right depends only on its name.
			tagCorrect = button.name.Contains("1");
		}
		// Reports before myBoxSubType is cleared, so the manager receives the subtype of this
		// question.
		gameManager.animateAnswerCharacter(tagCorrect, myBoxSubType);
		button.GetComponent<Image>().color = tagCorrect ? colorRightAnswer : colorWrongAnswer;
		// Locks all four buttons, so a second press cannot report again before the next question
		// resets them.
		for (int i = 0; i < 4; i++)
		{
			answers_Texts[i].transform.parent.GetComponent<Button>().interactable = false;
		}
		myBoxSubType = "";
		if (!tagCorrect)
		{
			// After a wrong press the right slot is shown at reduced alpha next to the red pressed
			// button.
			HighlightRightAnswerNotSelected();
		}
	}

	private void HighlightRightAnswerNotSelected()
	{
		foreach (Button button in answerButtons)
		{
			if (button.tag == "Right_Answer")
			{
				button.GetComponent<Image>().color = colorRightAnswerNotSelected;
				// Stops at the first match; each question tags only one slot.
				break;
			}
		}
	}

	private void CountDown()
	{
		// Runs through Invoke once per second. Example: at 5 the timer turns red; at 0 TimeOut
		// runs and no further tick is scheduled, so the countdown ends by itself.
		countdownNumber--;
		CountDown_Text.text = countdownNumber.ToString();
		// Float division gives the remaining fraction, e.g. 30 / 40f = 0.75.
		FillingObject.fillAmount = countdownNumber / 40f;
		if (countdownNumber == 5)
		{
			SetTimerColor(Color.red);
		}
		if (countdownNumber == 0)
		{
			TimeOut();
		}
		else
		{
			Invoke("CountDown", 1f);
		}
	}

	private void SetTimerColor(Color c)
	{
		CountDown_Text.color = c;
		FillingObject.color = c;
		FillingObject.transform.parent.GetComponent<Image>().color = c;
		// Only the switch to red plays the PunchClock tween and the clock sound; the white reset
		// at question start stays silent.
		if (c == Color.red)
		{
			iTweenEvent.GetEvent(FillingObject.transform.parent.gameObject, "PunchClock").Play();
			AudioManager.instance.PlayFxClock();
		}
	}

	private void TimeOut()
	{
		// One component serves several canvases, told apart by their GameObject name, and each
		// reports a miss to its own ChallengeModeManager method. Under any other name nothing is
		// reported and the buttons are only locked.
		switch (transform.name)
		{
		case "Canvas_Question":
			gameManager.animateAnswerCharacter(false, myBoxSubType);
			break;
		case "Canvas_Chesse_Question":
			gameManager.animateChesseAnswerCharacter(false, chesseBoxSubType);
			break;
		case "Canvas_QuestionsRound":
			gameManager.animateRoundAnswerCharacter(false, myBoxSubType);
			break;
		case "Canvas_LastQuestion":
			gameManager.animateLastAnswerCharacter(false);
			break;
		}
		for (int i = 0; i < 4; i++)
		{
			answers_Texts[i].transform.parent.GetComponent<Button>().interactable = false;
		}
	}

	public void DoChesseQuestion(string boxSubType)
	{
		StartCoroutine(DoChesseQuestionCoroutine(boxSubType));
	}

	public IEnumerator DoChesseQuestionCoroutine(string boxSubType)
	{
		// Same selection as DoQuestionCoroutine, but the subtype goes into chesseBoxSubType and
		// the icon is tinted with the subject colour instead of getting a new sprite.
		chesseBoxSubType = boxSubType;
		if (boxSubType == "Cultura")
		{
			DoCultureChesseQuestion();
		}
		else if (boxSubType == "Electricidad")
		{
			DoElectricityChesseQuestion();
		}
		else
		{
			int curso = 0;
			if (boxSubType.Contains("$"))
			{
				curso = 0;
			}
			else
			{
				do
				{
					curso = Random.Range(0, 4);
				}
				while (!ChallengeModeData.instance.cursosSeleccionados[curso]);
			}
			int asignatura = 0;
			Color color = Color.white;
			switch (boxSubType)
			{
			case "Matematicas":
				asignatura = 0;
				color = new Color(1f, 0f, 0f, 1f);
				break;
			case "Fisica":
			case "Fisica$":
				asignatura = 1;
				color = new Color(0f, 1f, 0f, 1f);
				break;
			case "Geografia":
				asignatura = 2;
				color = new Color(0f, 0f, 1f, 1f);
				break;
			case "Literatura":
				asignatura = 3;
				color = new Color(0.85882354f, 0.47843137f, 0.18431373f, 1f);
				break;
			}
			iconBorder.color = color;
			// The sprite is left as it was; only its tint changes.
			icon.color = color;
			int tema = 0;
			bool temaSeleccionado = false;
			while (!temaSeleccionado)
			{
				tema = Random.Range(0, xml.cursos[curso].asignaturas[asignatura].temas.Length);
				if (xml.cursos[curso].asignaturas[asignatura].temas[tema].selected)
				{
					temaSeleccionado = true;
				}
			}
			int question = 0;
			bool questionSelected = false;
			if (xml.cursos[curso].asignaturas[asignatura].temas[tema].questions.Count == 0)
			{
				StartCoroutine(xml.loadXML(curso, asignatura, tema));
			}
			while (!questionSelected)
			{
				if (xml.cursos[curso].asignaturas[asignatura].temas[tema].questions.Count > 0)
				{
					question = Random.Range(0, xml.cursos[curso].asignaturas[asignatura].temas[tema].questions.Count);
					if (xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[question].id != -1)
					{
						questionSelected = true;
					}
				}
				else
				{
					yield return null;
				}
			}
			List<int> numbers = new List<int>();
			while (numbers.Count < 4)
			{
				int v = Random.Range(1, 5);
				if (!numbers.Contains(v))
				{
					numbers.Add(v);
				}
			}
			ResetButtonColors();
			question_Text.text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[question].question;
			for (int j = 0; j < 4; j++)
			{
				string text = "";
				switch (numbers[j])
				{
				case 1:
					text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[question].answer1;
					break;
				case 2:
					text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[question].answer2;
					break;
				case 3:
					text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[question].answer3;
					break;
				case 4:
					text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[question].answer4;
					break;
				}
				answers_Texts[j].text = text;
				answers_Texts[j].transform.parent.tag = (numbers[j] == 1) ? "Right_Answer" : "Untagged";
			}
			xml.cursos[curso].asignaturas[asignatura].temas[tema].questions.RemoveAt(question);
			countdownNumber = 40;
			FillingObject.fillAmount = 1f;
			SetTimerColor(Color.white);
			CountDown_Text.text = countdownNumber.ToString();
			Invoke("CountDown", 1f);
		}
	}

	private void DoCultureChesseQuestion()
	{
		StartCoroutine(DoCultureChesseQuestionCoroutine());
	}

	private IEnumerator DoCultureChesseQuestionCoroutine()
	{
		Debug.Log("Pregunta Quesito de Cultura");
		// The border is set twice, and the later magenta value is the one that stays. The sprite
		// is not changed.
		iconBorder.color = new Color(1f, 0.29411766f, 0.8235294f, 1f);
		icon.color = new Color(1f, 0f, 1f, 1f);
		iconBorder.color = new Color(1f, 0f, 1f, 1f);
		int question = 0;
		bool questionSelected = false;
		// Reloads the Cultura set without the warning that DoCultureQuestionCoroutine logs.
		if (xml.cultureQuestions.Count == 0)
		{
			StartCoroutine(xml.LoadGenericQuestions("Cultura"));
		}
		while (!questionSelected)
		{
			if (xml.cultureQuestions.Count > 0)
			{
				question = Random.Range(0, xml.cultureQuestions.Count);
				if (xml.cultureQuestions[question].id != -1)
				{
					questionSelected = true;
				}
			}
			else
			{
				yield return null;
			}
		}
		List<int> numbers = new List<int>();
		while (numbers.Count < 4)
		{
			int v = Random.Range(1, 5);
			if (!numbers.Contains(v))
			{
				numbers.Add(v);
			}
		}
		ResetButtonColors();
		question_Text.text = xml.cultureQuestions[question].question;
		for (int j = 0; j < 4; j++)
		{
			string text = "";
			switch (numbers[j])
			{
			case 1:
				text = xml.cultureQuestions[question].answer1;
				break;
			case 2:
				text = xml.cultureQuestions[question].answer2;
				break;
			case 3:
				text = xml.cultureQuestions[question].answer3;
				break;
			case 4:
				text = xml.cultureQuestions[question].answer4;
				break;
			}
			answers_Texts[j].text = text;
			answers_Texts[j].transform.parent.tag = (numbers[j] == 1) ? "Right_Answer" : "Untagged";
		}
		xml.cultureQuestions.RemoveAt(question);
		countdownNumber = 40;
		FillingObject.fillAmount = 1f;
		SetTimerColor(Color.white);
		CountDown_Text.text = countdownNumber.ToString();
		Invoke("CountDown", 1f);
	}

	private void DoElectricityChesseQuestion()
	{
		StartCoroutine(DoElectricityChesseQuestionCoroutine());
	}

	private IEnumerator DoElectricityChesseQuestionCoroutine()
	{
		Debug.Log("Pregunta Quesito de Electricidad");
		// Tints both the icon and the border yellow and keeps the current sprite.
		icon.color = Color.yellow;
		iconBorder.color = Color.yellow;
		int question = 0;
		bool questionSelected = false;
		if (xml.electricityQuestions.Count == 0)
		{
			StartCoroutine(xml.LoadGenericQuestions("Electricidad"));
		}
		while (!questionSelected)
		{
			if (xml.electricityQuestions.Count > 0)
			{
				question = Random.Range(0, xml.electricityQuestions.Count);
				if (xml.electricityQuestions[question].id != -1)
				{
					questionSelected = true;
				}
			}
			else
			{
				yield return null;
			}
		}
		List<int> numbers = new List<int>();
		while (numbers.Count < 4)
		{
			int v = Random.Range(1, 5);
			if (!numbers.Contains(v))
			{
				numbers.Add(v);
			}
		}
		ResetButtonColors();
		question_Text.text = xml.electricityQuestions[question].question;
		for (int j = 0; j < 4; j++)
		{
			string text = "";
			switch (numbers[j])
			{
			case 1:
				text = xml.electricityQuestions[question].answer1;
				break;
			case 2:
				text = xml.electricityQuestions[question].answer2;
				break;
			case 3:
				text = xml.electricityQuestions[question].answer3;
				break;
			case 4:
				text = xml.electricityQuestions[question].answer4;
				break;
			}
			answers_Texts[j].text = text;
			answers_Texts[j].transform.parent.tag = (numbers[j] == 1) ? "Right_Answer" : "Untagged";
		}
		xml.electricityQuestions.RemoveAt(question);
		countdownNumber = 40;
		FillingObject.fillAmount = 1f;
		SetTimerColor(Color.white);
		CountDown_Text.text = countdownNumber.ToString();
		Invoke("CountDown", 1f);
	}

	public void _ReceiveChesseAnswer(Transform button)
	{
		// Same override as _ReceiveAnswer. The tick is cancelled right after the check, before
		// anything is reported.
		bool tagCorrect = button.tag == "Right_Answer";
		if (FORCE_FIRST_RIGHT_ANSWER)
		{
			tagCorrect = button.name.Contains("1");
		}
		CancelInvoke("CountDown");
		// Reports through the Chesse method with chesseBoxSubType, which is cleared just after.
		gameManager.animateChesseAnswerCharacter(tagCorrect, chesseBoxSubType);
		button.GetComponent<Image>().color = tagCorrect ? colorRightAnswer : colorWrongAnswer;
		for (int i = 0; i < 4; i++)
		{
			answers_Texts[i].transform.parent.GetComponent<Button>().interactable = false;
		}
		chesseBoxSubType = "";
		if (!tagCorrect)
		{
			HighlightRightAnswerNotSelected();
		}
	}

	public void _ReceiveRoundAnswer(Transform button)
	{
		// Reports through animateRoundAnswerCharacter with myBoxSubType, the same field
		// DoQuestionCoroutine fills.
		bool tagCorrect = button.tag == "Right_Answer";
		if (FORCE_FIRST_RIGHT_ANSWER)
		{
			tagCorrect = button.name.Contains("1");
		}
		CancelInvoke("CountDown");
		gameManager.animateRoundAnswerCharacter(tagCorrect, myBoxSubType);
		button.GetComponent<Image>().color = tagCorrect ? colorRightAnswer : colorWrongAnswer;
		for (int i = 0; i < 4; i++)
		{
			answers_Texts[i].transform.parent.GetComponent<Button>().interactable = false;
		}
		myBoxSubType = "";
		if (!tagCorrect)
		{
			HighlightRightAnswerNotSelected();
		}
	}

	private void DoLastQuestion()
	{
		StartCoroutine(DoLastQuestionCoroutine());
	}

	private IEnumerator DoLastQuestionCoroutine()
	{
		// Started by DoLastQuestion. It draws from xml.infographicQuestions and leaves the icon
		// and border as they are.
		Debug.Log("Pregunta de INFOGRAFÍA");
		int question = 0;
		bool questionSelected = false;
		// When every infographic question has been used, it logs a warning and reloads the
		// "Infografia" set.
		if (xml.infographicQuestions.Count == 0)
		{
			Debug.LogWarning("No quedan preguntas disponibles. Recargo el fichero");
			StartCoroutine(xml.LoadGenericQuestions("Infografia"));
		}
		while (!questionSelected)
		{
			if (xml.infographicQuestions.Count > 0)
			{
				question = Random.Range(0, xml.infographicQuestions.Count);
				if (xml.infographicQuestions[question].id != -1)
				{
					questionSelected = true;
				}
			}
			else
			{
				yield return null;
			}
		}
		List<int> numbers = new List<int>();
		while (numbers.Count < 4)
		{
			int v = Random.Range(1, 5);
			if (!numbers.Contains(v))
			{
				numbers.Add(v);
			}
		}
		ResetButtonColors();
		question_Text.text = xml.infographicQuestions[question].question;
		for (int j = 0; j < 4; j++)
		{
			string text = "";
			switch (numbers[j])
			{
			case 1:
				text = xml.infographicQuestions[question].answer1;
				break;
			case 2:
				text = xml.infographicQuestions[question].answer2;
				break;
			case 3:
				text = xml.infographicQuestions[question].answer3;
				break;
			case 4:
				text = xml.infographicQuestions[question].answer4;
				break;
			}
			answers_Texts[j].text = text;
			answers_Texts[j].transform.parent.tag = (numbers[j] == 1) ? "Right_Answer" : "Untagged";
		}
		xml.infographicQuestions.RemoveAt(question);
		countdownNumber = 40;
		FillingObject.fillAmount = 1f;
		SetTimerColor(Color.white);
		CountDown_Text.text = countdownNumber.ToString();
		Invoke("CountDown", 1f);
	}

	public void _ReceiveLastAnswer(Transform button)
	{
		// Unlike the other receivers, it ignores FORCE_FIRST_RIGHT_ANSWER, passes no subtype and
		// does not highlight the right answer after a miss.
		CancelInvoke("CountDown");
		gameManager.animateLastAnswerCharacter(button.tag == "Right_Answer");
		button.GetComponent<Image>().color = (button.tag == "Right_Answer") ? colorRightAnswer : colorWrongAnswer;
		for (int i = 0; i < 4; i++)
		{
			answers_Texts[i].transform.parent.GetComponent<Button>().interactable = false;
		}
	}
}

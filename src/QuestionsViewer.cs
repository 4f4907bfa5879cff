/*
 * Shows questions from the parsed XML data one at a time, for browsing a subject's topic or the
 * culture or electricity sets. A show method sets the source and resets to the first question;
 * next and previous then step through it with wrap-around. Subject value 4 selects the culture
 * list and 5 the electricity list; any other value indexes the course, subject and topic tree.
 * Each display sets the icon, its colour, the question, four answers and a one-based counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestionsViewer : MonoBehaviour {

	public Text question_Text;
	public Text[] answers_Texts;
	public XMLParseManager xml;
	public Image icon;
	public Image iconBorder;
	public Sprite[] icons;
	public Text numQuestionText;


	/// <summary>
	/// Course, subject and topic indices into the XML data, the current question index, and the
	/// size of the current set.
	/// </summary>
	private int curso;
	private int asignatura;
	private int tema;
	private int numQuestion;
	private int numQuestionsTema;

	// Use this for initialization
	void Awake () {
		// Replaces any inspector reference with the object tagged "XML", which must exist when
		// this wakes.
		xml = GameObject.FindWithTag ("XML").GetComponent<XMLParseManager>();
	}


	public void _SHOW_CANVAS_DEBUG_QUESTION(int c, int a, int t)
	{
		curso = c;
		asignatura = a;
		tema = t;
		numQuestion = 0;

		// The count is taken once here and used by next/previous to wrap.
		numQuestionsTema = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions.Count;

		DoDebugQuestion();
	}

	public void _SHOW_CANVAS_CULTURE_QUESTION()
	{
		numQuestion = 0;
        // 4 is the marker the navigation switch uses for culture questions, matching icons[4].
        asignatura = 4;

		numQuestionsTema = xml.cultureQuestions.Count;

		DoDebugCultureQuestion();	
	}

	public void _SHOW_CANVAS_ELECTRICITY_QUESTION()
	{
		numQuestion = 0;
        asignatura = 5;

        numQuestionsTema = xml.electricityQuestions.Count;

		DoDebugElectricityQuestion();
	}

	public void _NEXT_QUESTION()
	{
		numQuestion++;

		// Wraps past the end: with 10 questions, stepping from index 9 goes to 10 and resets to 0.
		if (numQuestion == numQuestionsTema)
			numQuestion = 0;

		switch (asignatura) {
		case 4:
			DoDebugCultureQuestion ();
			break;

		case 5:
			DoDebugElectricityQuestion ();
			break;

		default:
			DoDebugQuestion ();
			break;
		}

		AudioManager.instance.PlayFxButton();
	}

	public void _PREV_QUESTION()
	{
		numQuestion--;

		if (numQuestion < 0)
			numQuestion = numQuestionsTema - 1;

		switch (asignatura) {
		case 4:
			DoDebugCultureQuestion ();
			break;

		case 5:
			DoDebugElectricityQuestion ();
			break;

		default:
			DoDebugQuestion ();
			break;
		}

		AudioManager.instance.PlayFxButton();
	}

	void DoDebugQuestion(){
		Color color = Color.white;

		// Subjects 0–3 each get a fixed colour; any other value stays white.
		switch (asignatura) {
		case 0:
			color = new Color(1f,0f,0f,1f);
			break;
		case 1:
			color = new Color(0f,1f,0f,1f);
			break;
		case 2:
			color = new Color(0f,0f,1f,1f);
			break;
		case 3:
			color = new Color(219f/255f,122f/255f,47f/255f,1f);
			break;
		}

		iconBorder.color = color;
		icon.color = color;

		icon.sprite = icons[asignatura];

		question_Text.text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[numQuestion].question;
		answers_Texts[0].text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[numQuestion].answer1;
		answers_Texts[1].text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[numQuestion].answer2;
		answers_Texts[2].text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[numQuestion].answer3;
		answers_Texts[3].text = xml.cursos[curso].asignaturas[asignatura].temas[tema].questions[numQuestion].answer4;

		// Shown one-based, so index 0 of 12 reads "Pregunta 1 de 12".
		numQuestionText.text = "Pregunta " + (numQuestion+1).ToString() + " de " + numQuestionsTema.ToString();
	}

	void DoDebugCultureQuestion(){

			Color color = new Color(255f/255f,75f/255f,210f/255f,1f);
			iconBorder.color = color;
			icon.color = color;

			icon.sprite = icons[4];

			question_Text.text = xml.cultureQuestions[numQuestion].question;
			answers_Texts[0].text = xml.cultureQuestions [numQuestion].answer1;
			answers_Texts[1].text = xml.cultureQuestions [numQuestion].answer2;
			answers_Texts[2].text = xml.cultureQuestions [numQuestion].answer3;
			answers_Texts[3].text = xml.cultureQuestions [numQuestion].answer4;

			numQuestionText.text = "Pregunta " + (numQuestion+1).ToString() + " de " + numQuestionsTema.ToString();
	}

	void DoDebugElectricityQuestion(){

		Color color = new Color(255f/255f,255f/255f,0f,1f);
		iconBorder.color = color;
		icon.color = color;

		icon.sprite = icons[5];

		question_Text.text = xml.electricityQuestions[numQuestion].question;
		answers_Texts[0].text = xml.electricityQuestions [numQuestion].answer1;
		answers_Texts[1].text = xml.electricityQuestions [numQuestion].answer2;
		answers_Texts[2].text = xml.electricityQuestions [numQuestion].answer3;
		answers_Texts[3].text = xml.electricityQuestions [numQuestion].answer4;

		numQuestionText.text = "Pregunta " + (numQuestion+1).ToString() + " de " + numQuestionsTema.ToString();
	}

}

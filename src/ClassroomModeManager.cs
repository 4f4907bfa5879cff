using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Runs the classroom game: one timed question a turn. A right answer moves the player one cell
/// on; a wrong one rebounds the same question to the next player with less time.
/// </summary>
public class ClassroomModeManager : MonoBehaviour
{
	public Transform hud;
	public Sprite[] avatars;
	public Transform[] characters;
	/// <summary>
	/// One board a map, indexed by ClassroomModeData.mapType; the chosen one becomes casillas.
	/// </summary>
	public Transform[] tableros;
	public Transform casillas;

	public GameObject gameCamera;
	public GameObject canvasQuestion;

	/// <summary>
	/// Seconds taken off a rebound question; 0 for a new question.
	/// </summary>
	public int rebote;
	public int gameTurn = 1;
	public int idPlayerTurn;

	FaceAnimator faceAnim;

	void Start()
	{
		SetUpGame();
	}

	/// <summary>
	/// Shows only the chosen map's board, fills the HUD slots by turn order and puts every character
	/// on its Casilla_0. Slots above numPlayers are destroyed.
	/// </summary>
	void SetUpGame()
	{
		for (int m = 0; m < tableros.Length; m++)
		{
			tableros[m].gameObject.SetActive(m == ClassroomModeData.instance.mapType);
		}
		casillas = tableros[ClassroomModeData.instance.mapType];

		for (int i = 1; i <= 6; i++)
		{
			if (i <= ClassroomModeData.instance.numPlayers)
			{
				int playerActual = 0;
				// The player whose turn is i
				for (int j = 0; j < ClassroomModeData.instance.numPlayers; j++)
				{
					if (ClassroomModeData.instance.players[j].turn == i)
					{
						playerActual = j;
					}
				}

				ClassroomModeData.Player player = ClassroomModeData.instance.players[playerActual];
				hud.Find("Ficha" + i.ToString() + "/PlayerName").GetComponent<Text>().text = player.name;
				hud.Find("Ficha" + i.ToString() + "/Avatar").GetComponent<Image>().sprite = avatars[player.idCharacter - 1];

				player.casillaActual = 0;
				characters[player.idCharacter - 1].parent = FreePosition(0);
				characters[player.idCharacter - 1].localPosition = Vector3.zero;
			}
			else
			{
				Destroy(hud.Find("Ficha" + i.ToString()).gameObject);
			}
		}

		Transition.instance.Fade("FadeIN", null, "");
	}

	/// <summary>
	/// First Positions/PosN of the cell with no character on it. Cells hold six positions, one per
	/// possible player.
	/// </summary>
	Transform FreePosition(int casilla)
	{
		Transform positions = casillas.Find("Casilla_" + casilla.ToString() + "/Positions");
		int pos = 0;
		while (positions.Find("Pos" + pos.ToString()).childCount != 0)
		{
			pos++;
		}
		return positions.Find("Pos" + pos.ToString());
	}

	public void _StartGame(GameObject g)
	{
		AudioManager.instance.PlayFxButton();
		g.SetActive(false);
		PlayTurn();
	}

	/// <summary>
	/// Picks the player whose turn equals gameTurn and lets their cell ask the question. CasillaAula
	/// answers with DoQuestion, or DoReboundQuestion while rebote is above 0.
	/// </summary>
	void PlayTurn()
	{
		for (int i = 0; i < ClassroomModeData.instance.numPlayers; i++)
		{
			if (ClassroomModeData.instance.players[i].turn == gameTurn)
			{
				idPlayerTurn = i;
			}
		}

		Transform character = characters[ClassroomModeData.instance.players[idPlayerTurn].idCharacter - 1];
		faceAnim = character.Find("Model").GetComponentInChildren<FaceAnimator>();

		casillas.Find("Casilla_" + ClassroomModeData.instance.players[idPlayerTurn].casillaActual.ToString()).SendMessage("ExecuteBox", character.gameObject);
	}

	public void DoQuestion()
	{
		// Options HUD and pause button while the question runs, the question unpaused
		SendMessage("ShowOptionsHUD");
		SendMessage("_Resume");
		canvasQuestion.SetActive(true);
		canvasQuestion.SendMessage("DoQuestion");

		characters[ClassroomModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", true);
		faceAnim.Think();
	}

	/// <summary>
	/// Shows the same question again; its clock restarts at questionsTime - rebote.
	/// </summary>
	public void DoReboundQuestion()
	{
		SendMessage("ShowOptionsHUD");
		SendMessage("_Resume");
		canvasQuestion.SetActive(true);
		canvasQuestion.SendMessage("DoReboundQuestion");

		characters[ClassroomModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", true);
		faceAnim.Think();
	}

	/// <summary>
	/// Called by ClassroomQuestionsManager on an answer, and with false on time out.
	/// </summary>
	public void animateAnswerCharacter(bool acierto)
	{
		characters[ClassroomModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetTrigger(acierto ? "Right_answer" : "Wrong_answer");
		characters[ClassroomModeData.instance.players[idPlayerTurn].idCharacter - 1].Find("Model").GetComponentInChildren<Animator>().SetBool("Thinking", false);
		if (acierto)
			faceAnim.Right_answer();
		else
			faceAnim.Wrong_answer();

		if (acierto)
			AudioManager.instance.PlayFxRightAnswer();
		else
			AudioManager.instance.PlayFxWrongAnswer();

		AudioManager.instance.StopFxClock();

		SendMessage("HideOptionsHUD");
		SendMessage("HidePauseResumeButtons");

		StartCoroutine(ContinueAfterQuestion(acierto));
	}

	IEnumerator ContinueAfterQuestion(bool acierto)
	{
		yield return new WaitForSeconds(1.5f);

		canvasQuestion.SetActive(false);

		if (acierto)
		{
			rebote = 0;

			// One cell on
			ClassroomModeData.Player player = ClassroomModeData.instance.players[idPlayerTurn];
			player.casillaActual++;

			Transform character = characters[player.idCharacter - 1];
			Transform pos = FreePosition(player.casillaActual);
			character.parent = pos;
			iTween.MoveTo(character.gameObject, pos.position, 1.0f);

			yield return new WaitForSeconds(1.2f);
			character.localPosition = Vector3.zero;

			// The last cell is the goal.
			if (player.casillaActual >= ClassroomModeData.instance.cells - 1)
			{
				SendMessage("ShowEndClassroomMode");
				yield break;
			}
		}
		else
		{
			// Rebound: the next player gets the same question with 5 s less. After numPlayers
			// askings it would come back to the first player, who gets a new question instead.
			rebote += 5;
			if (rebote >= 5 * ClassroomModeData.instance.numPlayers)
			{
				rebote = 0;
			}
		}

		gameTurn++;
		if (gameTurn > ClassroomModeData.instance.numPlayers)
		{
			gameTurn = 1;
		}

		PlayTurn();
	}
}

/*
 * Moves a board character square by square along a list of square transforms by chaining iTween
 * completion callbacks and one coroutine. PreTravelPath reads the die face and starts TravelPath,
 * which tweens to a free slot on the next square. From the square type it picks the next step:
 * itself again for ordinary squares, DownCharacter then MoveCharacterToTeleporter for teleporters,
 * and StartTravelBoat then DockBoat for boats. All of these share the field i as the index of the
 * square to reach next, and the counter diceNumberInt with its TextMesh. Once i passes the end,
 * the character settles into a slot on the last square and that square is told to execute.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager : MonoBehaviour {

	/// <summary>
	/// Index into the path of the square to reach next; index 0 is the square the trip starts from,
	/// so every trip begins at 1 and arrival resets it to 1.
	/// </summary>
	private int i=1;
	/// <summary>
	/// Slot number found by the latest free-slot search in TravelPath.
	/// </summary>
	private int j;
	private Transform model;
	private TextMesh diceNumber;
	/// <summary>
	/// Numeric die counter, set from the text once per trip and stepped by each move; the shown
	/// text is written from it.
	/// </summary>
	private int diceNumberInt;
	/// <summary>
	/// World rotation saved on boarding a boat and put back by DockBoat.
	/// </summary>
	private Vector3 characterRotation;

	void Start () {
		// Both lookups are relative to this object, so the Model/Dado/Number hierarchy must exist
		// before a path is travelled.
		model=transform.Find("Model");
		diceNumber=transform.Find("Model/Dado/Number").GetComponent<TextMesh>();
	}



    /// <summary>
    /// Starts a trip; the die text must hold an integer or int.Parse throws before any movement.
    /// </summary>
    private void PreTravelPath(List<Transform> pathList) {

        diceNumberInt = int.Parse(diceNumber.text);
        string st = "";
        foreach(Transform normalT in pathList) {
            st += normalT.name + " ";
        }
        Debug.LogWarning("VOY A VIAJAR POR UN CAMINO DE LONGITUD: " + pathList.Count.ToString() + ". ES: " + st);
        TravelPath(pathList);
    }

    /// <summary>
    /// Second half of a teleport; i already indexes the destination teleporter. Post-increment
    /// shows the counter before raising it, e.g. 1 is shown and it becomes 2. The character jumps
    /// 1.3 units above the destination while the camera is detached with looser damping, then the
    /// sunk model rises back spinning, i moves past the destination and TravelPath resumes.
    /// </summary>
    private void MoveCharacterToTeleporter(List<Transform> pathList) {
        diceNumber.text = (diceNumberInt++).ToString();
        Camera.main.transform.parent=null;
		Camera.main.GetComponent<CameraFollow>().damping=0.7f;
		Camera.main.GetComponent<CameraFollow>().rotationDamping=1;
		transform.position=pathList[i].GetComponent<Casilla>().transform.position+new Vector3(0,1.3f,0);
		Debug.Log("Subo al personaje");
		pathList[i].Find("DonutParticles").GetComponent<ParticleSystem>().Play();
		Hashtable hash=new Hashtable();
		Vector3 posicion=transform.position;
		hash.Add("position",posicion);
		hash.Add("delay",0.5f);
		hash.Add("time",0.8f);
		hash.Add("easetype",iTween.EaseType.linear);
		hash.Add("oncomplete","TravelPath");
		// The tween runs on the child model, so the target must be named for TravelPath to be
		// found on this object.
		hash.Add("oncompletetarget",this.gameObject);
		hash.Add("oncompleteparams",pathList);

		iTween.MoveTo(model.gameObject,hash);
		iTween.RotateAdd(model.gameObject, iTween.Hash("amount",new Vector3(0,2400f,0), "time",1,"easetype", iTween.EaseType.linear));
		
		i++;
		
	}

	/// <summary>
	/// First half of a teleport; i-1 is the teleporter just reached. The die is hidden and the
	/// model sinks 3 units while spinning, then MoveCharacterToTeleporter runs.
	/// </summary>
	void DownCharacter(List<Transform> pathList){
		pathList[i-1].Find("DonutParticles").GetComponent<ParticleSystem>().Play();
		model.GetComponentInChildren<Animator>().SetBool("Running",false);
		diceNumber.GetComponent<Renderer>().enabled=false;
		Hashtable hash=new Hashtable();
		Vector3 posicion=transform.position-new Vector3(0,3.0f,0);
		hash.Add("position",posicion);
		hash.Add("delay",0.6f);
		hash.Add("time",0.6f);
		hash.Add("easetype",iTween.EaseType.linear);
		hash.Add("oncomplete","MoveCharacterToTeleporter");
		hash.Add("oncompletetarget",this.gameObject);
		hash.Add("oncompleteparams",pathList);
			
		iTween.MoveTo(model.gameObject,hash);
		iTween.RotateAdd(model.gameObject, iTween.Hash("amount",new Vector3(0,1800f,0), "time",2,"easetype", iTween.EaseType.easeInCirc));

	}

	/// <summary>
	/// Runs when the tween onto a boat square ends; i-1 is that square and i the landing square.
	/// The character rides under Barco_Model and the camera is handed to its Animator. A negative
	/// local x at either end picks the BoatCam clips, otherwise the Melilla ones, and moving toward
	/// larger x picks the clips ending in 2, e.g. x -5 to 3 plays BoatCamTravel2 and Barco2.
	/// </summary>
	void StartTravelBoat(List<Transform> pathList){
		transform.parent=pathList[i-1];
		characterRotation=transform.eulerAngles;
		Camera.main.transform.parent = null;
		Camera.main.GetComponent<Animator>().enabled = true;
		Camera.main.GetComponent<Animator>().Rebind();
		transform.parent = pathList[i-1].Find("Barco_Model");

		print ("posiciones "+pathList[i-1].localPosition.x+" pathList [i].localPosition.x "+pathList[i].localPosition.x);

		bool boatToMadrid = false;

		if (pathList[i-1].localPosition.x < 0 || pathList[i].localPosition.x < 0){
			boatToMadrid = true;
		}

		bool direction1 = pathList[i-1].localPosition.x < pathList[i].localPosition.x;
		if (boatToMadrid){
			Camera.main.GetComponent<Animator>().Play(direction1 ? "BoatCamTravel2" : "BoatCamTravel");
		}else{
			Camera.main.GetComponent<Animator>().Play(direction1 ? "BoatCameraMelilla2" : "BoatCameraMelilla");
		}

		pathList[i - 1].GetComponent<Animator>().Play(direction1 ? "Barco2":"Barco");
		model.GetComponentInChildren<Animator>().SetBool("Running",false);
		diceNumber.GetComponent<Renderer>().enabled=false;
		// The counter rises by one and the text shows one more than that, e.g. 1 becomes 2 and 3
		// is shown.
		diceNumberInt++;
		diceNumber.text = (diceNumberInt +1).ToString();

		// Started by name so the coroutine receives the list.
		StartCoroutine("DockBoat",pathList);
	}

	IEnumerator DockBoat(List<Transform> pathList){
		// The wait is fixed and not tied to the clip length.
		yield return new WaitForSeconds(5.3f);
		// Reparenting to the landing square takes the character off the boat before the saved
		// rotation is restored and the camera follows it again.
		transform.parent=pathList[i];
		transform.eulerAngles = characterRotation;
		Camera.main.GetComponent<Animator>().enabled = false;
		Camera.main.transform.parent= transform;
		// Advances past the landing boat square, as MoveCharacterToTeleporter does past the teleporter.
		i++;
		TravelPath(pathList);
		
	}


	/// <summary>
	/// Each branch lowers the counter, finds the lowest-numbered slot Pos0, Pos1 and so on with no
	/// children on square i, faces it and tweens the character there, then raises i before
	/// returning so the callback sees i one past that square.
	/// </summary>
	void TravelPath(List<Transform> pathList){
        if (i < pathList.Count) {
            Debug.LogWarning(pathList[i].name);

            if (pathList[i].GetComponent<Casilla>().boxType == "Teletransporte") {
                // Teleporter and boat branches run only while the die is shown; DownCharacter and
                // StartTravelBoat hide it and an ordinary square shows it again.
                if (diceNumber.GetComponent<Renderer>().enabled) {
                    Debug.Log("========= NO MODIFICO EL DADO. CAMINO HACIA EL Teletransporte " + i + " =======");
                    // Leaving a Locked square keeps the counter unless it is the trip's first
                    // step; post-decrement shows the value before lowering, e.g. 3 is shown and it
                    // becomes 2.
                    if (pathList[i - 1].GetComponent<Casilla>().boxType != "Locked") {
                        diceNumber.text = (diceNumberInt--).ToString();
                    } else if (i == 1) {
                        diceNumber.text = (diceNumberInt--).ToString();
                    }
                    bool foundPosition = false;
                    j = 0;
                    while (foundPosition == false) {
                        // A slot with children is held by a character parented there on arrival,
                        // so the search tries the next number.
                        if (pathList[i].Find("Positions/Pos" + j).childCount == 0) {
                            foundPosition = true;
                        } else {
                            j++;
                        }
                    }
                    model.LookAt(pathList[i].Find("Positions/Pos" + j));
                    Vector3 posicion = pathList[i].Find("Positions/Pos" + j).position;
                    Hashtable hash = new Hashtable();
                    hash.Add("position", posicion);
                    hash.Add("time", 0.5f);
                    hash.Add("easetype", iTween.EaseType.linear);
                    hash.Add("oncomplete", "DownCharacter");
                    hash.Add("oncompleteparams", pathList);

                    // With no target given, iTween calls DownCharacter on this object, the one
                    // being tweened.
                    iTween.MoveTo(this.gameObject, hash);
                    i++;
                    return;
                }
            } else if (pathList[i].GetComponent<Casilla>().boxType == "Barco") {
                if (diceNumber.GetComponent<Renderer>().enabled) {
                    print("muestroooooooooo " + pathList[i].GetComponent<Casilla>()+ " link 0 "+ pathList[i].GetComponent<Casilla>().links[0]);
                    Debug.Log("========= NO MODIFICO EL DADO. CAMINO HACIA EL BARCO " + i + " =======");
                    if (pathList[i - 1].GetComponent<Casilla>().boxType != "Locked") {
                        diceNumber.text = (diceNumberInt--).ToString();
                    } else if (i == 1) {
                        diceNumber.text = (diceNumberInt--).ToString();
                    }
                    bool foundPosition = false;
                    j = 0;
                    while (foundPosition == false) {
                        if (pathList[i].Find("Positions/Pos" + j).childCount == 0) {
                            foundPosition = true;
                        } else {
                            j++;
                        }
                    }
                    model.LookAt(pathList[i].Find("Positions/Pos" + j));
                    Vector3 posicion = pathList[i].Find("Positions/Pos" + j).position;
                    Hashtable hash = new Hashtable();
                    hash.Add("position", posicion);
                    hash.Add("time", 0.4f);
                    hash.Add("easetype", iTween.EaseType.linear);
                    hash.Add("oncomplete", "StartTravelBoat");
                    hash.Add("oncompleteparams", pathList);

                    iTween.MoveTo(this.gameObject, hash);
                    i++;
                    return;
                }
            } else {
                // The camera is parented to the character with tight damping, the die is shown,
                // the run animation starts and TravelPath runs again when the tween ends.
                Camera.main.transform.parent = this.transform;
                Camera.main.GetComponent<CameraFollow>().damping = 5f;
                Camera.main.GetComponent<CameraFollow>().rotationDamping = 30;
                diceNumber.GetComponent<Renderer>().enabled = true;
                model.GetComponentInChildren<Animator>().SetBool("Running", true);
                if (pathList[i - 1].GetComponent<Casilla>().boxType != "Locked") {
                    diceNumber.text = (diceNumberInt--).ToString();
                } else if (i == 1) {
                    diceNumber.text = (diceNumberInt--).ToString();
                }
                bool foundPosition = false;
                j = 0;
                while (foundPosition == false) {
                    if (pathList[i].Find("Positions/Pos" + j).childCount == 0) {
                        foundPosition = true;
                    } else {
                        j++;
                    }
                }
                model.LookAt(pathList[i].Find("Positions/Pos" + j));
                Vector3 posicion = pathList[i].Find("Positions/Pos" + j).position;
                Hashtable hash = new Hashtable();
                hash.Add("position", posicion);
                hash.Add("time", 0.6f);
                hash.Add("easetype", iTween.EaseType.linear);
                hash.Add("oncomplete", "TravelPath");
                hash.Add("oncompleteparams", pathList);

                iTween.MoveTo(this.gameObject, hash);
                i++;
                return;
            }
        }else{
			// i is reset for the next trip and the character is parented to the first free slot on
			// the last square, which marks that slot taken for later searches.
			Debug.Log("HE LLEGADO");
			i=1;
			diceNumber.GetComponent<MeshRenderer>().enabled=false;
			model.GetComponentInChildren<Animator>().SetBool("Running",false);
			GameObject.FindWithTag("GameController").SendMessage("LimpiarCaminos");
			bool foundPosition=false;
			int k=0;
			while(foundPosition==false){
				if(pathList[pathList.Count-1].Find("Positions/Pos"+k).childCount==0){
					foundPosition=true;
				}else{
					k++;
				}
			}
			transform.parent=pathList[pathList.Count-1].Find("Positions/Pos"+k);
			model.localEulerAngles=new Vector3(0,180.0f,0);
			// The last square receives ExecuteBox with this object after the model is turned to
			// face 180 degrees.
			pathList[pathList.Count-1].SendMessage("ExecuteBox",this.gameObject);

		}
	}
}

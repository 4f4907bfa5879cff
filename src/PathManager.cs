/*
 * Finds every box a piece can reach with a given number of moves and sends the piece along the
 * chosen route. CalculatePaths walks the graph of Casilla links depth-first through ExplorePath,
 * copying the route at each fork, stores each finished route in caminos and marks its last box
 * with tag Proposal, layer 8 and a particle effect. TravelPath then clears those marks, picks the
 * stored route that ends at the chosen box and sends it to the character. Boxes are matched by
 * GameObject name throughout, so names must be unique in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathManager : MonoBehaviour {

	/// <summary>
	/// Needs at least two prefabs: index 1 is used for CheeseQuestion and CentralBox boxes, index 0
	/// for all others.
	/// </summary>
	public GameObject[] particlesCasilla;

	ClassicModeManager gameManager;

	/// <summary>
	/// Finished routes from the last CalculatePaths call; each list runs from the starting box to
	/// the box where the moves ran out.
	/// </summary>
	public List<Path> caminos;

	void Start(){
		gameManager = GetComponent<ClassicModeManager> ();
		caminos = new List<Path> ();
	}

	/// <summary>
	/// One route; for routes started in CalculatePaths idPath is the index of the first link taken.
	/// </summary>
	public class Path {
		public int idPath;
		public List<Transform> pathList;
	}

	/// <summary>
	/// Starts one route per link of the starting box, each beginning with that box. Example: from
	/// box A with links B and C and a roll of 1, it yields routes [A,B] and [A,C] and marks B and
	/// C, unless B or C is a teleport or boat box, which would not use up the move.
	/// </summary>
	public void CalculatePaths(Transform casilla, int movimientos){

		print ("A");
		// caminos is replaced on every call, so routes from an earlier roll are dropped.
		caminos = new List<Path>();

		for (int i = 0; i < casilla.GetComponent<Casilla>().links.Length; i++) {

			Debug.Log("CREO UN CAMINO QUE EMPIEZA EN LA CASILLA "+casilla.GetComponent<Casilla>().links[i].name);

			Path tempPath = new Path ();
			tempPath.idPath = i;
			tempPath.pathList = new List<Transform>();
			tempPath.pathList.Add (casilla);

			ExplorePath (tempPath, casilla.GetComponent<Casilla>().links [i], casilla.name,movimientos, false);
		}

		Debug.Log ("CAMINOS: " + caminos.Count.ToString () + ". CASILLAS MARCADAS: " + GameObject.FindGameObjectsWithTag("Proposal").Length.ToString());
	}

	/// <summary>
	/// Recursive step: adds this box to the route, spends a move unless it is a teleport or boat
	/// box, then either branches on to the neighbours or, at zero or fewer moves, records the
	/// route. Because the box is added before the count is checked, a roll of 0 or less still ends
	/// one box away.
	/// </summary>
	private void ExplorePath(Path p, Transform casilla, string casillaPrevia, int movimientos, bool teleporting){

		p.pathList.Add (casilla);

		//NO DESCUENTO EL MOVIMIENTO SI ES UNA CASILLA DE TELETRANSPORTE O DE BARCO
		if (casilla.GetComponent<Casilla>().boxType == "Teletransporte") {
			Debug.Log ("NO CUENTO LA CASILLA: " + casilla.name);
			teleporting = true;
		}else if (casilla.GetComponent<Casilla> ().boxType == "Barco") {

			Debug.Log ("NO CUENTO LA CASILLA: " + casilla.name);
		} 
		else {
			movimientos--;
		}

		if (movimientos > 0) {

			//comprueba si estabas teleportandote y la casilla previa es de teletransporte
			if (teleporting && GameObject.Find(casillaPrevia).GetComponent<Casilla>().boxType == "Teletransporte") {

				teleporting = false;

				//es el teleporte del mar
				if (casilla.name == "Casilla_117") {
					Path p2 = new Path();
					p2.pathList = new List<Transform>();
					// The copy is taken before links[0] is explored, because that call keeps
					// appending to p itself.
					foreach (Transform t in p.pathList) {
						p2.pathList.Add (t);
					}


					ExplorePath (p2, casilla.GetComponent<Casilla>().links[1], casilla.name, movimientos, teleporting); 
				}

				ExplorePath (p, casilla.GetComponent<Casilla>().links[0], casilla.name, movimientos, teleporting); 
				return;
			}
		
			// With exactly one link the route follows it even back to the previous box; with more,
			// the link back is skipped and each remaining allowed link gets its own copy of the
			// route, so branches never share a list.
			for (int i = 0; i < casilla.GetComponent<Casilla>().links.Length; i++) { 

				//solo estaba esta casilla enlazada, sigo explorando por ella
				if (casilla.GetComponent<Casilla>().links.Length==1){
					ExplorePath (p, casilla.GetComponent<Casilla>().links [i], casilla.name, movimientos, teleporting);

				}

				else if (casilla.GetComponent<Casilla>().links [i].name != casillaPrevia) { //La casilla de siguiente no es la misma de donde vengo

					if(AllowedPath(casilla.name,casillaPrevia,casilla.GetComponent<Casilla>().links [i].name)){


						Path p2 = new Path();
						p2.pathList = new List<Transform>();
						foreach (Transform t in p.pathList) {
							p2.pathList.Add (t);
						}

						ExplorePath (p2, casilla.GetComponent<Casilla>().links [i], casilla.name, movimientos, teleporting); //Exploro esta casilla a ver que encuentro
					}
				}
			
			}

		} else {

			// Moves used up: the route is stored and its last box marked; a box reached by several
			// routes is marked once per route.
			Debug.Log ("HE TERMINADO DE EXPLORAR EL PATH: " + p.idPath + ". Tiene " + p.pathList.Count+" objetos. SON: ");
			for (int i=0; i<p.pathList.Count; i++)
				Debug.Log (p.pathList [i].name);

			caminos.Add (p);

			MarcarCasilla (casilla);
		}
	
	}

	/// <summary>
	/// Marks a reachable box for selection: layer 8, tag Proposal, and a particle child named
	/// Particles placed at local z 0.0102 for prefab 0 or 0.017 for prefab 1.
	/// </summary>
	void MarcarCasilla(Transform c){
		c.gameObject.layer = 8;
		c.tag = "Proposal";

		int particleID = (c.GetComponent<Casilla> ().boxType == "CheeseQuestion" || c.GetComponent<Casilla> ().boxType == "CentralBox" ) ? 1 : 0;

		GameObject particula = Instantiate (particlesCasilla[particleID], Vector3.zero, particlesCasilla[particleID].transform.rotation);
		particula.name = "Particles";
		particula.tag = "CellParticles";

		particula.transform.parent = c;
		particula.transform.localPosition = new Vector3 (0, 0, particleID==0?.0102f : .017f);


		particula.GetComponent<ParticleSystem> ().Play ();
	}

	/// <summary>
	/// Undoes every mark: CheeseQuestion boxes go back to layer 11, others to layer 0. The second
	/// loop removes every CellParticles object, which also catches the extra particle children left
	/// when one box was marked by several routes, since Find returns only one Particles child.
	/// </summary>
	void DesmarcarCasillas(){
		GameObject[] casillas = GameObject.FindGameObjectsWithTag ("Proposal");

		foreach (GameObject c in casillas) {
			if (c.GetComponent<Casilla> ().boxType == "CheeseQuestion")
				c.layer = 11;
			else
				c.layer = 0;
			c.tag = "Untagged";

			Destroy (c.transform.Find ("Particles").gameObject);
		}

		foreach (GameObject particula in GameObject.FindGameObjectsWithTag ("CellParticles")) {
			Destroy(particula);
		}
	}

	/// <summary>
	/// Marks are cleared first, then the first route in caminos whose last box has the
	/// destination's name is chosen. The destination must end some stored route; otherwise i runs
	/// past the list and the indexer throws ArgumentOutOfRangeException.
	/// </summary>
	public void TravelPath(Transform casillaDestino, Transform character){
		Debug.Log ("HAGO EL TRAVEL Y VOY A DESMARCAR CASILLAS");
		DesmarcarCasillas ();
		bool seguir = false;
		int i = 0;

		while (!seguir) {
			
			if (casillaDestino.name == caminos [i].pathList [caminos [i].pathList.Count-1].name) {

				seguir = true;
			} else {
				i++;
			}
		
		}

		Debug.Log ("La casilla: "+casillaDestino+" está en el camino "+i + ". Voy con :" + character.name);

		character.SendMessage ("PreTravelPath", caminos [i].pathList); //TENGO QUE CALCULAR AQUI EL CAMINO COMPLETO PORQUE SI NO SE HAN DESMARCADO YA Y NO SALE

		// Running is set to true here; nothing in this class sets it back.
		character.Find ("Model").GetComponentInChildren<Animator> ().SetBool ("Running", true);
	}

	public void LimpiarCaminos(){

		caminos.Clear ();
		Debug.Log (caminos.Count);
	}


	/// <summary>
	/// Blocks turning inside six groups of three boxes: at any box of a group, coming from one of
	/// the other two and going on to the third is refused, in both directions. For example at
	/// Casilla_124, 101 to 125 and 125 to 101 are refused, while heading to a box outside the group
	/// is allowed. Names outside the switch always return true.
	/// </summary>
	bool AllowedPath(string cActual, string cAnterior, string cSiguiente){

		bool allowed = true;

		switch (cActual){

			case "Casilla_124":
				if (cAnterior == "Casilla_101" && cSiguiente == "Casilla_125") {
					allowed = false;
				}

				if (cAnterior == "Casilla_125" && cSiguiente == "Casilla_101") {
					allowed = false;
				}
				break;
			case "Casilla_125":
				if (cAnterior == "Casilla_124" && cSiguiente == "Casilla_101") {
					allowed = false;
				}

				if (cAnterior == "Casilla_101" && cSiguiente == "Casilla_124") {
					allowed = false;
				}
				break;
			case "Casilla_101":
				if (cAnterior == "Casilla_124" && cSiguiente == "Casilla_125") {
					allowed = false;
				}

				if (cAnterior == "Casilla_125" && cSiguiente == "Casilla_124") {
					allowed = false;
				}
				break;
			case "Casilla_182":
				if (cAnterior == "Casilla_183" && cSiguiente == "Casilla_188") {
					allowed = false;
				}

				if (cAnterior == "Casilla_188" && cSiguiente == "Casilla_183") {
					allowed = false;
				}
				break;
			case "Casilla_183":
				if (cAnterior == "Casilla_182" && cSiguiente == "Casilla_188") {
					allowed = false;
				}

				if (cAnterior == "Casilla_188" && cSiguiente == "Casilla_182") {
					allowed = false;
				}
				break;
			case "Casilla_188":
				if (cAnterior == "Casilla_182" && cSiguiente == "Casilla_183") {
					allowed = false;
				}

				if (cAnterior == "Casilla_183" && cSiguiente == "Casilla_182") {
					allowed = false;
				}
				break;
			case "Casilla_194":
				if (cAnterior == "Casilla_195" && cSiguiente == "Casilla_198") {
					allowed = false;
				}

				if (cAnterior == "Casilla_198" && cSiguiente == "Casilla_195") {
					allowed = false;
				}
				break;
			case "Casilla_195":
				if (cAnterior == "Casilla_194" && cSiguiente == "Casilla_198") {
					allowed = false;
				}

				if (cAnterior == "Casilla_198" && cSiguiente == "Casilla_194") {
					allowed = false;
				}
				break;
			case "Casilla_198":
				if (cAnterior == "Casilla_194" && cSiguiente == "Casilla_195") {
					allowed = false;
				}

				if (cAnterior == "Casilla_195" && cSiguiente == "Casilla_194") {
					allowed = false;
				}
				break;
			case "Casilla_116":
				if (cAnterior == "Casilla_117" && cSiguiente == "Casilla_118") {
					allowed = false;
				}

				if (cAnterior == "Casilla_118" && cSiguiente == "Casilla_117") {
					allowed = false;
				}
				break;
			case "Casilla_117":
				if (cAnterior == "Casilla_116" && cSiguiente == "Casilla_118") {
					allowed = false;
				}

				if (cAnterior == "Casilla_118" && cSiguiente == "Casilla_116") {
					allowed = false;
				}
				break;
			case "Casilla_118":
				if (cAnterior == "Casilla_116" && cSiguiente == "Casilla_117") {
					allowed = false;
				}

				if (cAnterior == "Casilla_117" && cSiguiente == "Casilla_116") {
					allowed = false;
				}
				break;
			case "Casilla_40":
				if (cAnterior == "Casilla_41" && cSiguiente == "Casilla_44") {
					allowed = false;
				}

				if (cAnterior == "Casilla_44" && cSiguiente == "Casilla_41") {
					allowed = false;
				}
				break;
			case "Casilla_41":
				if (cAnterior == "Casilla_40" && cSiguiente == "Casilla_44") {
					allowed = false;
				}

				if (cAnterior == "Casilla_44" && cSiguiente == "Casilla_40") {
					allowed = false;
				}
				break;
			case "Casilla_44":
				if (cAnterior == "Casilla_40" && cSiguiente == "Casilla_41") {
					allowed = false;
				}

				if (cAnterior == "Casilla_41" && cSiguiente == "Casilla_40") {
					allowed = false;
				}
				break;
			case "Casilla_29":
				if (cAnterior == "Casilla_30" && cSiguiente == "Casilla_34") {
					allowed = false;
				}

				if (cAnterior == "Casilla_34" && cSiguiente == "Casilla_30") {
					allowed = false;
				}
				break;
			case "Casilla_30":
				if (cAnterior == "Casilla_29" && cSiguiente == "Casilla_34") {
					allowed = false;
				}

				if (cAnterior == "Casilla_34" && cSiguiente == "Casilla_29") {
					allowed = false;
				}
				break;
			case "Casilla_34":
				if (cAnterior == "Casilla_29" && cSiguiente == "Casilla_30") {
					allowed = false;
				}

				if (cAnterior == "Casilla_30" && cSiguiente == "Casilla_29") {
					allowed = false;
				}
				break;
		}



		return allowed;
	}
}

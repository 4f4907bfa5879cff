/*
 * Finds every square reachable with an exact dice count and walks a character along the chosen
 * route. CalculatePaths starts one depth-first ExplorePath per exit of the start square. Each
 * branch copies the route so far and spends one move per ordinary square. When the moves run out,
 * the branch stores its route in caminos and marks the last square with a tag, layer and particle
 * effect. TravelPath then clears those marks, picks the stored route ending at the clicked square
 * and hands it to the character.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengePathManager : MonoBehaviour
{
   	
	/// <summary>
	/// Holds two particle prefabs: index 1 for CheeseQuestion and CentralBox squares, index 0 for
	/// all others.
	/// </summary>
	public GameObject[] particlesCasilla;
	private ClassicModeManager gameManager;

	/// <summary>
	/// Holds the routes found by the latest CalculatePaths; each list starts with the start square
	/// and ends with a reachable destination, and TravelPath looks destinations up here.
	/// </summary>
	public List<Path> caminos;

	private void Start() 
	{
		gameManager=GetComponent<ClassicModeManager>();
		caminos = new List<Path>();
	}

	/// <summary>
	/// Describes one candidate route; idPath is set only for routes created directly in
	/// CalculatePaths, while branch copies keep the default 0.
	/// </summary>
	public class Path
    {
        public int idPath;
        public List<Transform> pathList;
    }
	

	public void CalculatePaths (Transform casilla, int movimientos)
	{
		// Previous routes are discarded here, but squares marked by an earlier call keep their
		// Proposal tag until DesmarcarCasillas runs in TravelPath.
		caminos = new List<Path>();

		for(int i = 0; i < casilla.GetComponent<Casilla>().links.Length; i++)
		{
			//El id del path irá en consonancia con el de los links de cada casilla como si fuere un árbol.

			print("CREO UN CAMINO QUE EMPIEZA EN LA CASILLA " + casilla.GetComponent<Casilla>().links[i].name);
			//Creo un path
			Path path = new Path();
			path.idPath = i;

			//Y le creo una lista y le meto la casilla a la que apunto
			path.pathList = new List<Transform>();
			// The start square is stored but not counted as a move; ExplorePath then appends the
			// first neighbour and spends from movimientos.
			path.pathList.Add(casilla);
				
			ExplorePath(path, casilla.GetComponent<Casilla>().links[i], casilla.name, movimientos, false);
		}

		print("CAMINOS: " + caminos.Count + ". CASILLAS MARCADAS: " + GameObject.FindGameObjectsWithTag("Proposal").Length);
	}

	void ExplorePath(Path p, Transform casilla, string casillaPrevia, int movimientos, bool teleporting)
	{
		// Every visited square is appended, but only squares whose boxType is not Teletransporte,
		// Barco or Locked cost a move. Example: with 2 moves from A through ordinary B to ordinary
		// D, the route is [A, B, D] and ends at D. An uncounted Barco square between them would be
		// added without cost, pushing the end one square further.
		p.pathList.Add(casilla);

		//si soy teletransporte o barco, NO gasto tirada, en caso contrario, SI gasto tirada		
		if (casilla.GetComponent<Casilla>().boxType == "Teletransporte")
		{
			print("NO CUENTO LA CASILLA: " + casilla.name);
			teleporting = true;
		}
		else if(casilla.GetComponent<Casilla>().boxType == "Barco")
		{
			print("NO CUENTO LA CASILLA: " + casilla.name);
		}
        else if (casilla.GetComponent<Casilla>().boxType == "Locked")
        {
            print("NO CUENTO LA CASILLA: " + casilla.name);
        }
        else
		{
			movimientos--;
		}

		//Compruebo que aún me queda tirada
		if(movimientos>0)
		{
			//En el caso que esté flasheado y me encuentre con la casilla del flasheo otra vez
			if(teleporting && GameObject.Find(casillaPrevia).GetComponent<Casilla>().boxType == "Teletransporte")
			{
				// This is reached on the square right after a teleport square. The route is forced
				// out along links[0], skipping the previous-square and AllowedPath filters.
				// Resetting teleporting makes this happen once per teleport.
				teleporting=false;

				//Caso especial en el que hay que copar la lista anterior porque se teleporta a varias casillas
				if(casilla.name == "Casilla_117")
				{
					// Casilla_117 also continues along links[1], so that branch gets its own copy
					// of the list instead of sharing p.
					Path p2 = new Path();
					p2.pathList = new List<Transform>();
					foreach(Transform t in p.pathList)
					{
						p2.pathList.Add(t);
					}

					ExplorePath(p2, casilla.GetComponent<Casilla>().links[1], casilla.name, movimientos, teleporting);
				}

				ExplorePath(p, casilla.GetComponent<Casilla>().links[0], casilla.name, movimientos, teleporting);

				return;
			}

			//Cojo solo el primero si no tengo que elegir
			//Sino elijo por pattern matching
			for(int i = 0; i < casilla.GetComponent<Casilla>().links.Length; i++)
			{
				//Si tengo solo una salida en esta casilla, como es lógico solo queda ir hacia adelante
				if(casilla.GetComponent<Casilla>().links.Length == 1)
				{
					// With a single exit, the same list is extended without copying and without
					// checking the previous square.
					ExplorePath(p, casilla.GetComponent<Casilla>().links[i], casilla.name, movimientos, teleporting);
				}

				else
				{
                    // At a fork, the square just left is skipped so the route does not turn back,
                    // and AllowedPath drops the listed turns. Each surviving exit gets its own
                    // copy, so sibling branches never append to each other's list.
                    if(casilla.GetComponent<Casilla>().links[i].name!=casillaPrevia && AllowedPath(casilla.name, casillaPrevia, casilla.GetComponent<Casilla>().links[i].name))
					{
						//Creo un path
						Path p2 = new Path();
						p2.pathList = new List<Transform>();
						foreach(Transform t in p.pathList)
						{
							p2.pathList.Add(t);
						}

						ExplorePath(p2, casilla.GetComponent<Casilla>().links[i], casilla.name, movimientos, teleporting);
					}
				}
			}
		}
		//Caso en el que he gastado ya todos los movimientos, por lo que guardo mi camino
		else
		{
			// The moves are spent (zero or below), so the route is complete. Several routes can
			// end on the same square; each one is stored and marks that square again.
			for(int i = 0; i < p.pathList.Count; i++)
			{
				print(p.pathList[i].name);
			}

			caminos.Add(p);
			MarcarCasilla(casilla);

		}

	}

	private void MarcarCasilla (Transform c)
    {
        // Layer 8 and the Proposal tag flag the square as a selectable destination;
        // DesmarcarCasillas resets both.
        c.gameObject.layer = 8;
        c.tag = "Proposal";

        // CheeseQuestion and CentralBox squares use prefab 1 with a z offset of 0.017; all other
        // squares use prefab 0 with 0.0102.
        int particleID = c.GetComponent<Casilla>().boxType=="CheeseQuestion" || c.GetComponent<Casilla>().boxType=="CentralBox" ? 1 : 0;

        GameObject go = Instantiate(particlesCasilla[particleID], Vector3.zero, particlesCasilla[particleID].transform.rotation);
        // DesmarcarCasillas finds and removes this object by the name Particles and the tag
        // CellParticles.
        go.name = "Particles";
        go.tag = "CellParticles";

        go.transform.parent = c;
        go.transform.localPosition = new Vector3(0, 0, particleID==0 ? 0.0102f : 0.017f);

        go.GetComponent<ParticleSystem>().Play();
    }

    private void DesmarcarCasillas ()
    {
        foreach (GameObject temp in GameObject.FindGameObjectsWithTag("Proposal"))
        {
            if(temp.GetComponent<Casilla>().boxType=="CheeseQuestion")
            {
                // The layer the square had before marking is not restored; CheeseQuestion squares
                // get layer 11 and all others layer 0.
                temp.layer = 11;
            }

            else
            {
                temp.layer = 0;
            }

            temp.tag = "Untagged";
            Destroy(temp.transform.Find("Particles").gameObject);
        }
        // The first loop destroys only one Particles child per square, so this loop catches the
        // rest, such as the extra copies left when two routes end on the same square.
        foreach (GameObject temp in GameObject.FindGameObjectsWithTag("CellParticles"))
        {
            Destroy(temp);
        }
    }

	public void TravelPath(Transform casillaDestino, Transform character)
	{
		print("HAGO EL TRAVEL Y VOY A DESMARCAR CASILLAS");
		DesmarcarCasillas();	
		//Identifico mi camino

        //Guardo cual es el path
        bool pathFound = false;
		// This is a linear scan for the first stored route whose last square has the destination's
		// name. Example: with routes [A,B,D] and [A,C,E] and destination E, p ends at 1. The
		// destination must end some route; otherwise p runs past the list end and indexing throws.
		int p=0;
		while(!pathFound)
		{
			if(casillaDestino.name == caminos[p].pathList[caminos[p].pathList.Count-1].name)
			{
				pathFound = true;
			}
			else
			{
				p++;
			}
		}

		print("La casilla: " + casillaDestino + " está en el camino " + p.ToString() + ". Voy con :" + character.name);
		// The character receives the whole list, start square first, and the Animator under its
		// Model child is switched to running.
		character.SendMessage("PreTravelPath", caminos[p].pathList);
		character.Find("Model").GetComponentInChildren<Animator>().SetBool("Running", true);
	}

	public void LimpiarCaminos()
	{
		caminos.Clear();
		print(caminos.Count);
	}

    /// <summary>
    /// Returns false only for the listed turns. Within each group of three squares (124/125/101,
    /// 182/183/188, 194/195/198, 116/117/118, 40/41/44, 29/30/34), arriving from one member and
    /// leaving to another member is rejected. For example, at Casilla_124, coming from Casilla_101
    /// and going to Casilla_125 is refused. Squares not listed always allow the move.
    /// </summary>
    private bool AllowedPath(string cActual, string cAnterior, string cSiguiente)
    {
        bool allowed = true;

        switch (cActual)
        {
            case "Casilla_124":

                if (cAnterior == "Casilla_101" && cSiguiente == "Casilla_125")
                    allowed = false;

                if (cAnterior == "Casilla_125" && cSiguiente == "Casilla_101")
                    allowed = false;
                
                break;

            case "Casilla_125":

                if (cAnterior == "Casilla_124" && cSiguiente == "Casilla_101")
                    allowed = false;

                if (cAnterior == "Casilla_101" && cSiguiente == "Casilla_124")
                    allowed = false;
                
                break;

            case "Casilla_101":

                if (cAnterior == "Casilla_124" && cSiguiente == "Casilla_125")
                    allowed = false;

                if (cAnterior == "Casilla_125" && cSiguiente == "Casilla_124")
                    allowed = false;
                
                break;


            case "Casilla_182":

                if (cAnterior == "Casilla_183" && cSiguiente == "Casilla_188")
                    allowed = false;

                if (cAnterior == "Casilla_188" && cSiguiente == "Casilla_183")
                    allowed = false;
               
                break;

            case "Casilla_183":

                if (cAnterior == "Casilla_182" && cSiguiente == "Casilla_188")
                    allowed = false;

                if (cAnterior == "Casilla_188" && cSiguiente == "Casilla_182")
                    allowed = false;
                
                break;

            case "Casilla_188":

                if (cAnterior == "Casilla_182" && cSiguiente == "Casilla_183")
                    allowed = false;

                if (cAnterior == "Casilla_183" && cSiguiente == "Casilla_182")
                    allowed = false;

                break;


            case "Casilla_194":

                if (cAnterior == "Casilla_195" && cSiguiente == "Casilla_198")
                    allowed = false;

                if (cAnterior == "Casilla_198" && cSiguiente == "Casilla_195")
                    allowed = false;
                
                break;

            case "Casilla_195":

                if (cAnterior == "Casilla_194" && cSiguiente == "Casilla_198")
                    allowed = false;

                if (cAnterior == "Casilla_198" && cSiguiente == "Casilla_194")
                    allowed = false;
                
                break;

            case "Casilla_198":

                if (cAnterior == "Casilla_194" && cSiguiente == "Casilla_195")
                    allowed = false;

                if (cAnterior == "Casilla_195" && cSiguiente == "Casilla_194")
                    allowed = false;
                
                break;


            case "Casilla_116":

                if (cAnterior == "Casilla_117" && cSiguiente == "Casilla_118")
                    allowed = false;

                if (cAnterior == "Casilla_118" && cSiguiente == "Casilla_117")
                    allowed = false;
                
                break;

            case "Casilla_117":

                if (cAnterior == "Casilla_116" && cSiguiente == "Casilla_118")
                    allowed = false;

                if (cAnterior == "Casilla_118" && cSiguiente == "Casilla_116")
                    allowed = false;
                
                break;

            case "Casilla_118":

                if (cAnterior == "Casilla_116" && cSiguiente == "Casilla_117")
                    allowed = false;

                if (cAnterior == "Casilla_117" && cSiguiente == "Casilla_116")
                    allowed = false;
                
                break;


            case "Casilla_40":

                if (cAnterior == "Casilla_41" && cSiguiente == "Casilla_44")
                    allowed = false;

                if (cAnterior == "Casilla_44" && cSiguiente == "Casilla_41")
                    allowed = false;
                
                break;

            case "Casilla_41":

                if (cAnterior == "Casilla_40" && cSiguiente == "Casilla_44")
                    allowed = false;

                if (cAnterior == "Casilla_44" && cSiguiente == "Casilla_40")
                    allowed = false;
                
                break;

            case "Casilla_44":

                if (cAnterior == "Casilla_40" && cSiguiente == "Casilla_41")
                    allowed = false;

                if (cAnterior == "Casilla_41" && cSiguiente == "Casilla_40")
                    allowed = false;
                
                break;


            case "Casilla_29":

                if (cAnterior == "Casilla_30" && cSiguiente == "Casilla_34")
                    allowed = false;

                if (cAnterior == "Casilla_34" && cSiguiente == "Casilla_30")
                    allowed = false;
                
                break;

            case "Casilla_30":

                if (cAnterior == "Casilla_29" && cSiguiente == "Casilla_34")
                    allowed = false;

                if (cAnterior == "Casilla_34" && cSiguiente == "Casilla_29")
                    allowed = false;
                
                break;

            case "Casilla_34":

                if (cAnterior == "Casilla_29" && cSiguiente == "Casilla_30")
                    allowed = false;

                if (cAnterior == "Casilla_30" && cSiguiente == "Casilla_29")
                    allowed = false;
                
                break;

        }

        return allowed;
    }

}

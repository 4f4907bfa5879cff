/*
 * Holds the classic-mode setup, selected courses and per-player state in one instance kept across
 * scene loads, and copies it to and from PlayerPrefs. SaveData and LoadData also move the game
 * turn held by ClassicModeManager on the GameController object, so that object must exist when
 * either runs.
 */
using UnityEngine;

public class ClassicModeData : MonoBehaviour
{
    public static ClassicModeData instance;
    public static int BIO_PERCENT;
    
    public int numPlayers;
    public bool[] cursosSeleccionados;
    public Player[] players;

    [System.Serializable]
    public class Player{
        public string name;
        public int idCharacter;
        public int turn;
        /// <summary>
        /// Defaults for a new player; LoadData replaces them with an empty string when the keys
        /// were never saved, since GetString returns that for missing keys.
        /// </summary>
        public string quesitos="000000";
        public string casillaActual="Casilla_0";
    }

    /// <summary>
    /// The first instance survives scene loads and any later copy destroys its own GameObject, so
    /// instance keeps pointing to the first.
    /// </summary>
    void Awake(){
        if(instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Replaces the whole array with n fresh players holding the defaults.
    /// </summary>
    public void SetPlayers(int n){
        players=new Player[n];
        for(int i=0;i<n;i++){
            players[i]=new Player();
        }
    }

    public void SaveData(){

        // Marks that a saved game exists; cursosSeleccionados needs four entries and players at
        // least numPlayers.
        PlayerPrefs.SetInt ("GameCreated", 1);
       

        PlayerPrefs.SetInt ("NumPlayers", numPlayers);
        PlayerPrefs.SetInt ("PrimeroESO", cursosSeleccionados[0]?1:0);
        PlayerPrefs.SetInt ("SegundoESO", cursosSeleccionados[1]?1:0);
        PlayerPrefs.SetInt ("TerceroESO", cursosSeleccionados[2]?1:0);
        PlayerPrefs.SetInt ("CuartoESO", cursosSeleccionados[3]?1:0);
        PlayerPrefs.SetInt ("GameTurn", GameObject.FindWithTag("GameController").GetComponent<ClassicModeManager>().gameTurn);

       // Player keys are numbered from 1, e.g. the first name goes under P1_name.
       for(int i = 1; i <= numPlayers; i++){
            PlayerPrefs.SetString("P"+i+"_name",players[i-1].name);
            PlayerPrefs.SetInt("P"+i+"_idCharacter",players[i-1].idCharacter);
            PlayerPrefs.SetInt("P"+i+"_turn",players[i-1].turn);
            PlayerPrefs.SetString("P"+i+"_quesitos",players[i-1].quesitos);
            PlayerPrefs.SetString("P"+i+"_casillaActual",players[i-1].casillaActual);
       }

       Debug.Log("DATOS GUARDADOS!!!");
    }

    public void LoadData(){
        // Missing keys read as 0, so without a save numPlayers is 0 and every course false.
        numPlayers = PlayerPrefs.GetInt("NumPlayers");
        SetPlayers(numPlayers);

        Debug.Log("CARGAR DATOS");
        cursosSeleccionados=new bool[4];
        cursosSeleccionados[0] = ((PlayerPrefs.GetInt("PrimeroESO")==1)?true:false);
        cursosSeleccionados[1] = ((PlayerPrefs.GetInt("SegundoESO")==1)?true:false);
        cursosSeleccionados[2] = ((PlayerPrefs.GetInt("TerceroESO")==1)?true:false);
        cursosSeleccionados[3] = ((PlayerPrefs.GetInt("CuartoESO")==1)?true:false);

        GameObject.FindWithTag("GameController").GetComponent<ClassicModeManager>().gameTurn = PlayerPrefs.GetInt ("GameTurn");
        Debug.Log(PlayerPrefs.GetInt("GameTurn")+" y "+GameObject.FindWithTag("GameController").GetComponent<ClassicModeManager>().gameTurn);

        for(int i = 1; i <= numPlayers; i++){
            players[i-1].name = PlayerPrefs.GetString("P"+i+"_name");
            players[i-1].idCharacter = PlayerPrefs.GetInt("P"+i+"_idCharacter");
            players[i-1].turn = PlayerPrefs.GetInt("P"+i+"_turn");
            players[i-1].quesitos = PlayerPrefs.GetString("P"+i+"_quesitos");
            players[i-1].casillaActual = PlayerPrefs.GetString("P"+i+"_casillaActual");
        }

        Debug.Log("DATOS CARGADOS!!!");
    }

    public void SetBioPercent(){
        // Without the first course the value is 0; with it, it starts at 4 and drops by one for
        // each selected course from index 1 to Length-2, which with four courses is the second and
        // third, e.g. true, true, false, true gives 3.
        if(!cursosSeleccionados[0]){
            BIO_PERCENT = 0;
        }else{
            BIO_PERCENT =4;
            for(int i=1;i<cursosSeleccionados.Length-1;i++){
                if(cursosSeleccionados[i]){
                    BIO_PERCENT--;
                }
            }
        }
        print("------------BIO_PERCENT "+BIO_PERCENT);

    }
}

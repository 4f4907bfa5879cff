using UnityEngine;

public class ClassroomModeData : MonoBehaviour
{
    /// <summary>
    /// Single instance kept across scene loads. Any later copy destroys itself in Awake.
    /// </summary>
    public static ClassroomModeData instance;

    public int numPlayers;
    public int cells;
    /// <summary>
    /// Seconds per question.
    /// </summary>
    public int questionsTime;
    public bool cultureQuestionsON;
    public bool electricityQuestionsON;
    /// <summary>
    /// -1 until a map is chosen.
    /// </summary>
    public int mapType = -1;
    public bool[] cursosSeleccionados;
    public Player[] players;

    [System.Serializable]
    public class Player{
        /// <summary>
        /// Null while the slot is free.
        /// </summary>
        public string name;
        public int idCharacter;
        public int turn;
        /// <summary>
        /// Index of the cell the player stands on, 0 at start.
        /// </summary>
        public int casillaActual;
    }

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
    /// Replaces the whole array with fresh default players, discarding any existing ones.
    /// </summary>
    public void SetPlayers(int n){
        players=new Player[n];
        for(int i=0;i<n;i++){
            players[i]=new Player();
        }
    }
}

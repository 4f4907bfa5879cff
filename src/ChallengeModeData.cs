using UnityEngine;

public class ChallengeModeData : MonoBehaviour
{
    /// <summary>
    /// Single instance kept across scene loads. Any later copy destroys itself in Awake.
    /// </summary>
    public static ChallengeModeData instance;
    public static int BIO_PERCENT;

    public Player player;
    public bool[] cursosSeleccionados;
    public bool enabledGameTimeLimit;
    public bool showInfo;
    /// <summary>
    /// Game time limit in seconds.
    /// </summary>
    public float gameTimeLimit;

    [System.Serializable]
    public class Player{
        public string name;
        public int idCharacter;
        /// <summary>
        /// Six characters, one per quesito, defaulting to all zeros.
        /// </summary>
        public string quesitos="000000";
        public string casillaActual="Casilla_0";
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
    /// Replaces the player with a fresh default one.
    /// </summary>
    public void SetPlayer(){
        player=new Player();
    }

    /// <summary>
    /// Same rule as ClassicModeData.SetBioPercent: 0 with the first course unselected, otherwise 4
    /// minus one for each selected flag at indices 1 to Length-2.
    /// </summary>
    public void SetBioPercent(){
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

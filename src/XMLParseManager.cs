/*
 * Loads quiz questions from XML files in the streaming assets folder into a course, subject and
 * topic tree and into three category lists, and keeps this object alive across scene loads.
 * StartParser starts one loadXML coroutine per topic and one LoadGenericQuestions coroutine per
 * category. Each coroutine builds a path with getPath, reads the file through WWW when the path is
 * a URL or from disk otherwise, and turns every Table/Row element into a Question from its first
 * six child nodes. A disk read finishes inside its StartCoroutine call, while WWW data arrives in
 * later frames, after StartParser has returned.
 */
using System.Collections;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class XMLParseManager : MonoBehaviour {

    /// <summary>
    /// One question row: the id, the question text and four answers, in the column order of the XML
    /// row.
    /// </summary>
    [System.Serializable]
    public struct Question
    {
        public int id;
        public string question;
        public string answer1;
        public string answer2;
        public string answer3;
        public string answer4;
    }

    [System.Serializable]
    public struct Tema
    {
        public string tema;
        public string temaIng;
        public bool selected;
        /// <summary>
        /// Filled by loadXML, which adds rows to this list rather than creating one, so the list
        /// must already exist.
        /// </summary>
        public System.Collections.Generic.List<Question> questions;
    }

    [System.Serializable]
    public struct Asignatura
    {
        public string asignatura;
        public Tema[] temas;
    }

    [System.Serializable]
    public struct Curso
    {
        public string curso;
        public Asignatura[] asignaturas;
    }

    /// <summary>
    /// Serialized tree whose curso, asignatura and tema strings become folder and file names in
    /// loadXML.
    /// </summary>
    public Curso[] cursos;
    public System.Collections.Generic.List<Question> cultureQuestions;
    public System.Collections.Generic.List<Question> electricityQuestions;
    public System.Collections.Generic.List<Question> infographicQuestions;
    private float loadingPart;
    /// <summary>
    /// Counts rows read through the WWW branch of loadXML only; nothing resets it after Awake.
    /// </summary>
    private int customCounter;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        customCounter = 0;
    }

    public void StartParser()
    {
        print("incio parser");
        print("Reincio parser");
        LoadQuestions();
        // The lists are replaced before the category coroutines start, because those coroutines
        // add to them; questions from an earlier call are dropped.
        cultureQuestions = new System.Collections.Generic.List<Question>();
        electricityQuestions = new System.Collections.Generic.List<Question>();
        infographicQuestions = new System.Collections.Generic.List<Question>();
        // The single string argument selects both the file (Cultura.xml in streaming assets) and
        // the list the rows go to.
        StartCoroutine("LoadGenericQuestions", "Cultura");
        StartCoroutine("LoadGenericQuestions", "Electricidad");
        StartCoroutine("LoadGenericQuestions", "Infografia");
    }

    public IEnumerator LoadGenericQuestions(string questionsType)
    {
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, DTDs and external entities referenced by the XML are not fetched.
        xmlDoc.XmlResolver = null;
        string file = questionsType;
        // When streaming assets sit behind a URL, System.IO cannot read them, so the file is
        // downloaded with WWW and the coroutine resumes after the download.
        if (getPath(file).Contains("://")) {
            WWW www = new WWW(getPath(file));
            yield return www;
            xmlDoc.LoadXml(www.text);
            foreach (XmlElement node in xmlDoc.SelectNodes("Table/Row")) {
                Question thisQuestion;
                // Columns are read by position: id, question, then four answers. A row with fewer
                // than six children, or with a non-numeric id, throws and ends the coroutine, and
                // the rows before it stay in the list.
                thisQuestion.id = int.Parse(node.ChildNodes.Item(0).InnerText);
                thisQuestion.question = node.ChildNodes.Item(1).InnerText;
                thisQuestion.answer1 = node.ChildNodes.Item(2).InnerText;
                thisQuestion.answer2 = node.ChildNodes.Item(3).InnerText;
                thisQuestion.answer3 = node.ChildNodes.Item(4).InnerText;
                thisQuestion.answer4 = node.ChildNodes.Item(5).InnerText;
                // Any type other than the first two goes to the infographic list.
                if (questionsType == "Cultura") cultureQuestions.Add(thisQuestion);
                else if (questionsType == "Electricidad") electricityQuestions.Add(thisQuestion);
                else infographicQuestions.Add(thisQuestion);
            }
        }
        else {
            if (System.IO.File.Exists(getPath(file))) {
                xmlDoc.LoadXml(System.IO.File.ReadAllText(getPath(file)));
                foreach (XmlElement node in xmlDoc.SelectNodes("Table/Row")) {
                    Question thisQuestion;
                    thisQuestion.id = int.Parse(node.ChildNodes.Item(0).InnerText);
                    thisQuestion.question = node.ChildNodes.Item(1).InnerText;
                    thisQuestion.answer1 = node.ChildNodes.Item(2).InnerText;
                    thisQuestion.answer2 = node.ChildNodes.Item(3).InnerText;
                    thisQuestion.answer3 = node.ChildNodes.Item(4).InnerText;
                    thisQuestion.answer4 = node.ChildNodes.Item(5).InnerText;
                    if (questionsType == "Cultura") cultureQuestions.Add(thisQuestion);
                    else if (questionsType == "Electricidad") electricityQuestions.Add(thisQuestion);
                    else infographicQuestions.Add(thisQuestion);
                }
                // Status goes to an optional UI Text on an object named Debug; nothing is shown
                // when that object is absent.
                if (GameObject.Find("Debug")) {
                    GameObject.Find("Debug").GetComponent<Text>().text = "[PC] Fichero: " + questionsType + " cargado a memoria!";
                }
            }
            else {
                if (GameObject.Find("Debug")) {
                    GameObject.Find("Debug").GetComponent<Text>().text = "[PC] ERROR. No existe el archivo xml de la categoría: " + questionsType;
                }
            }
        }
    }

    /// <summary>
    /// Starts one loadXML per topic across every course and subject. Each topic fills its own list,
    /// so the order in which they finish does not matter.
    /// </summary>
    void LoadQuestions()
    {
        for (int i = 0; i < cursos.Length; i++)
        {
            for (int j = 0; j < cursos[i].asignaturas.Length; j++)
            {
                for (int k = 0; k < cursos[i].asignaturas[j].temas.Length; k++)
                {
                    StartCoroutine(loadXML(i, j, k));
                }
            }
        }   
    }

    /// <summary>
    /// Needs at least one course, subject, topic and question; otherwise the indexing throws.
    /// </summary>
    void ShowFirstQuestionInDebug()
    {
        if (GameObject.Find("Debug"))
        {
            GameObject.Find("Debug").GetComponent<Text>().text = cursos[0].asignaturas[0].temas[0].questions[0].question;
        }
    }

    /// <summary>
    /// True only for Fisica or Geografia when that subject's language in MenuManager is set to ING.
    /// </summary>
    public static bool IsIngTema(string asignatura)
    {
        return (asignatura.Equals("Fisica") && MenuManager.FIS_LANG.Equals(MenuManager.Languages.ING))
            || (asignatura.Equals("Geografia") && MenuManager.GEO_LANG.Equals(MenuManager.Languages.ING));
    }
    /// <summary>
    /// Same test as IsIngTema, but it matches "1" against FIS_LANG and "2" against GEO_LANG.
    /// </summary>
    public static bool IsIngTemaById(string asignatura)
    {
        return (asignatura.Equals("1") && MenuManager.FIS_LANG.Equals(MenuManager.Languages.ING))
            || (asignatura.Equals("2") && MenuManager.GEO_LANG.Equals(MenuManager.Languages.ING));
    }
    public IEnumerator loadXML(int cursoID, int asignaturaID, int temaID)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        string asignatura = cursos[cursoID].asignaturas[asignaturaID].asignatura;
        // Example: curso "C1", asignatura "Fisica" and tema "T1" give "C1/Fisica/C1-Fisica-T1",
        // which getPath turns into the streaming assets path plus "/C1/Fisica/C1-Fisica-T1.xml".
        string file = cursos[cursoID].curso + "/" + asignatura + "/" +
                      cursos[cursoID].curso + "-" +
                      cursos[cursoID].asignaturas[asignaturaID].asignatura + "-" +
                      cursos[cursoID].asignaturas[asignaturaID].temas[temaID].tema;
        // The English variant changes the folder to the subject name plus "Ing" and uses temaIng,
        // while the file name keeps the plain subject name, e.g. "C1/FisicaIng/C1-Fisica-T1en" for
        // temaIng "T1en".
        if (asignatura.Equals("Fisica"))
        {
            if (MenuManager.FIS_LANG.Equals(MenuManager.Languages.ING))
            {//Es de fisica y hay que cargar el Idioma Ingles
                file = cursos[cursoID].curso + "/" +asignatura + "Ing/" +
                      cursos[cursoID].curso + "-" +
                      cursos[cursoID].asignaturas[asignaturaID].asignatura + "-" +
                      cursos[cursoID].asignaturas[asignaturaID].temas[temaID].temaIng;
            }
        }
        else if(asignatura.Equals("Geografia"))
        {
            if (MenuManager.GEO_LANG.Equals(MenuManager.Languages.ING))
            {//Es de geografia y hay que cargar el Idioma Ingles
                file = cursos[cursoID].curso + "/" + asignatura + "Ing/" +
                      cursos[cursoID].curso + "-" +
                      cursos[cursoID].asignaturas[asignaturaID].asignatura + "-" +
                      cursos[cursoID].asignaturas[asignaturaID].temas[temaID].temaIng;
            }
        }


        if (getPath(file).Contains("://")) {
            string strPath = getPath(file);
            WWW www = new WWW(strPath);
            yield return www;

            // Only this branch catches errors: a parse failure logs the file and stops reading,
            // keeping the rows added before it.
            try {
                xmlDoc.LoadXml(www.text);
                foreach (XmlElement node in xmlDoc.SelectNodes("Table/Row")) {
                    customCounter++;
                    Question thisQuestion;
                    thisQuestion.id = int.Parse(node.ChildNodes.Item(0).InnerText);
                    thisQuestion.question = node.ChildNodes.Item(1).InnerText;
                    thisQuestion.answer1 = node.ChildNodes.Item(2).InnerText;
                    thisQuestion.answer2 = node.ChildNodes.Item(3).InnerText;
                    thisQuestion.answer3 = node.ChildNodes.Item(4).InnerText;
                    thisQuestion.answer4 = node.ChildNodes.Item(5).InnerText;
                    cursos[cursoID].asignaturas[asignaturaID].temas[temaID].questions.Add(thisQuestion);
                }
            }
            catch (System.Exception) {
                Debug.Log("------------Excepcion pregunta " + file);
            }
            // Ends here so that a URL path never falls through to the disk check below.
            yield break;
        }

        // Unlike the WWW branch there is no catch here, so a malformed file or row throws out of
        // the coroutine.
        if (System.IO.File.Exists(getPath(file)))
        {
            xmlDoc.LoadXml(System.IO.File.ReadAllText(getPath(file)));
            foreach (XmlElement node in xmlDoc.SelectNodes("Table/Row"))
            {
                Question thisQuestion;
                thisQuestion.id = int.Parse(node.ChildNodes.Item(0).InnerText);
                thisQuestion.question = node.ChildNodes.Item(1).InnerText;
                thisQuestion.answer1 = node.ChildNodes.Item(2).InnerText;
                thisQuestion.answer2 = node.ChildNodes.Item(3).InnerText;
                thisQuestion.answer3 = node.ChildNodes.Item(4).InnerText;
                thisQuestion.answer4 = node.ChildNodes.Item(5).InnerText;
                cursos[cursoID].asignaturas[asignaturaID].temas[temaID].questions.Add(thisQuestion);
            }
            if (GameObject.Find("Debug"))
            {
                GameObject.Find("Debug").GetComponent<Text>().text = "[PC] Fichero: " + cursos[cursoID].asignaturas[asignaturaID].temas[temaID].tema + " cargado a memoria!";
            }
        }
        else
        {
            // A missing file leaves the topic's list unchanged.
            Debug.LogError("loadXMS: No se encuentra " + file);
            if (GameObject.Find("Debug"))
            {
                GameObject.Find("Debug").GetComponent<Text>().text = "[PC] ERROR. No existe el archivo xml de la categoría: " + cursos[cursoID].asignaturas[asignaturaID].temas[temaID].tema;
            }
        }
    }

    string getPath(string file)
    {
        // Every loader gets its .xml extension here, so callers pass paths relative to streaming
        // assets without the extension.
        return Application.streamingAssetsPath + "/" + file + ".xml";
    }

    string GetiPhoneDocumentsPath()
    {
        return Application.dataPath + "/Raw";
    }

    public void SelectAllQuestions(bool v)
    {
        for (int i = 0; i < cursos.Length; i++)
        {
            for (int j = 0; j < cursos[i].asignaturas.Length; j++)
            {
                for (int k = 0; k < cursos[i].asignaturas[j].temas.Length; k++)
                {
                    // Assigning through the array indexers writes into the stored structs; copying
                    // an element to a local first would change only the copy.
                    cursos[i].asignaturas[j].temas[k].selected = v;
                }
            }
        }    
    }
}

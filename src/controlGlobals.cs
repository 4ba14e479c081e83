/*
 * Holds state shared between scenes on an object that survives scene loads: the puzzle XML loaded
 * from resources at start, the selected puzzle id, the language's orientation and the progress
 * string. Progress is saved per puzzle as a binary file in the persistent data folder, holding two
 * length-prefixed strings, and LoadData reads them back into the fields.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;

public class controlGlobals : MonoBehaviour {

    [Serializable]
    public class GameData
    {

        public string partFeta { get; set; }
        public string percAcabat { get; set; }

        public GameData()
        {
        }
        
    }

    private TextAsset CrosswordXML_FILE;
    public int idCrucigrama;


    public XmlDocument crosswordXML = new XmlDocument();
    
    public string partFeta;
    public string percAcabat;
    public int languageOrientation;

    // Use this for initialization
    void Awake()
    {
       
        // Keeps this object and its state alive across scene changes; other scripts find it by
        // name.
        DontDestroyOnLoad(transform.gameObject);
        
    }

    
    void Start () {
        
        loadXMLCrossword();
        
    }
	
    void Update()
    {
	}

    void loadXMLCrossword()
    {

        CrosswordXML_FILE = Resources.Load("crossword") as TextAsset;
        crosswordXML.LoadXml(CrosswordXML_FILE.text);
        
    }
        public void ResetData(int crucigrama)
    {
        File.Delete(Application.persistentDataPath + "/cw"+ crucigrama + ".dat");

    }

    public void SaveData(string partFeta, int crucigrama)
    {
        FileStream file = File.Create(Application.persistentDataPath + "/cw" + crucigrama + ".dat");
        BinaryWriter writer = new BinaryWriter(file);

        GameData data = new GameData();
        data.partFeta = partFeta;
        data.percAcabat = "0";

        // BinaryWriter writes each string with its length first, which is what ReadString expects
        // on load. The completion value is always written as "0".
        writer.Write(data.partFeta ?? "");
        writer.Write(data.percAcabat ?? "");
        writer.Flush();
        file.Close();
    }

    public void LoadData(int crucigrama)
    {
        // Cleared first so that a missing, empty or unreadable file leaves no progress, which the
        // crossword scene then pads with spaces.
        partFeta = "";


        if (File.Exists(Application.persistentDataPath + "/cw" + crucigrama + ".dat"))
        {
            FileStream file = File.Open(Application.persistentDataPath + "/cw" + crucigrama + ".dat", FileMode.Open);
            if (file.Length != 0)
            {
                try
                {
                    BinaryReader reader = new BinaryReader(file);
                    GameData data = new GameData();
                    data.partFeta = reader.ReadString();
                    data.percAcabat = reader.ReadString();
                    partFeta = data.partFeta;
                    percAcabat = data.percAcabat;
                }
                catch (IOException)
                {
                    partFeta = "";
                }
            }

            file.Close();
        }
    }
}

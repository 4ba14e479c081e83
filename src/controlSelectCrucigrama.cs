/*
 * Builds the puzzle list. For each crossword node in the shared XML it clones a list-item
 * template, tags it with the puzzle id for its click handler, and shows the puzzle's name and
 * size. Escape quits the app.
 */
using System;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class controlSelectCrucigrama : MonoBehaviour {

    private controlGlobals globals;

    public GameObject CrucigramaContainer;
    
    // Use this for initialization
    void Start ()
    {
		globals = GameObject.Find("BasicGlobalVariable").GetComponent<controlGlobals>();
        crearCrucigramesItems();
	}
	
	// Update is called once per frame
	void Update ()
    {
		if (Input.GetKeyDown("escape"))
        {
            Application.Quit();
        }
	}



    /// <summary>
    /// Creates one cell per solution character under parent. White cells are named "casella" plus
    /// their 1-based position; black cells come from the black template.
    /// </summary>
    void loadGraella(int cols, String solucio, Transform parent)
    {
        GameObject casella = GameObject.Find("casella");
        GameObject casellaNegra = GameObject.Find("casellaNegra");

        int x = 1;

        foreach (Char c in solucio)
        {
            GameObject element;
            if (c != '#')
            {
                element = Instantiate(casella);
                element.name = "casella" + x;
            }
            else
            {
                element = Instantiate(casellaNegra);
            }
            element.transform.SetParent(parent);
            element.transform.localScale = new Vector3(1, 1, 1);

            x++;
        }
    }

    void crearCrucigramesItems()
    {
        GameObject crucigramaItem = GameObject.Find("elementCrucigrama");


        foreach (XmlNode crucigrama in globals.crosswordXML.SelectNodes("//Crosswords/Crossword"))
        {

            GameObject element = Instantiate(crucigramaItem);
            element.transform.SetParent(CrucigramaContainer.transform);

            // The id attribute becomes the number the item stores in globals when clicked.
            element.transform.GetComponent<controlCrucigramaItem>().crucigrama = Int32.Parse(crucigrama.Attributes["id"].Value);

            element.transform.Find("PanelNom/Text").GetComponent<Text>().text = crucigrama["name"].InnerText;
            // The size is shown as columns by rows, for example "10x8".
            element.transform.Find("PanelSize/Text").GetComponent<Text>().text = (crucigrama["cols"].InnerText + "x" + crucigrama["rows"].InnerText);
            element.transform.localScale = new Vector3(1, 1, 1);
        }

        // 1 scrolls the list to the top.
        GameObject.Find("ScrollPanel").GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;

    }

}

/*
 * Loads the keyboard layout and the orientation for a fixed language from the languages XML in
 * resources. The layout is one string holding three keyboard rows separated by '#', and each row
 * getter splits it again on every call, so loadKeyboardLayout must run first.
 */
using System;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;


public class controlLanguages : MonoBehaviour {

    String defaultLanguage = "es-es";
    String keyboardLayout = "";
    private int orientation;
    
	// Use this for initialization
	void Start ()
    {

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public String getFirstKeyboardLayoutRow()
    {
        return keyboardLayout.Split('#')[0];
    }

    public String getSecondKeyboardLayoutRow()
    {
        return keyboardLayout.Split('#')[1];
    }

    public String getThirdKeyboardLayoutRow()
    {
        return keyboardLayout.Split('#')[2];
    }
    
    public int getLanguageOrientation()
    {
        return orientation;
    }

    public void loadKeyboardLayout()
    {
        TextAsset languages = Resources.Load("Config/languages") as TextAsset;
        XmlDocument languagesXML = new XmlDocument();
        languagesXML.LoadXml(languages.text);

        XmlNode node = languagesXML.SelectSingleNode("//Languages/Language[@id='" + defaultLanguage + "']");

        keyboardLayout = node.Attributes["keywordlayout"].Value;
        // Read as an integer; the crossword scene uses it as the cursor's step across.
        orientation = Int32.Parse(node.Attributes["orientation"].Value);
    }
}

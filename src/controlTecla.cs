using UnityEngine;
using UnityEngine.UI;

public class controlTecla : MonoBehaviour
{
    
    private controlCrossword controlCrossword;

    // Use this for initialization
    void Start () {
        controlCrossword = GameObject.Find("Controller").GetComponent<controlCrossword>();

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void onTeclaClick()
    {
        // The first character of the label is the letter, set one per key by
        // loadKeyboardLayoutButtons.
        char lletra = transform.Find("Text").GetComponent<Text>().text[0];

        controlCrossword.colocarLletra(lletra);
    }
}

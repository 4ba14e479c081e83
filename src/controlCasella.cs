using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class controlCasella : MonoBehaviour
{
    private controlCrossword controlCrossword;
    void Start()
    {

        controlCrossword = GameObject.Find("Controller").GetComponent<controlCrossword>();



    }

    // Update is called once per frame
    void Update()
    {

    }
    public void onCasellaClick()
    {
        // The cell index is the object's name after its first seven characters; a shorter name or
        // a non-numeric suffix throws here.
        int c = int.Parse(name.Substring(7));

        // Only a repeat click on the current cell flips direction, so this check must come before
        // setActualPosition.
        if (controlCrossword.getActualPosition() == c)
        {


            controlCrossword.reverseActualDirection();
        }

        controlCrossword.setActualPosition(c);
        List<int> last_word = controlCrossword.getLastWord();
        if (last_word != null)
        {
            // Resets the previous word to white; null before any word is selected.
            controlCrossword.pintarParaula(last_word, new Color32(255, 255, 255, 255));
        }
        int w1 = 0;
        int w2 = 0;
        w1 = controlCrossword.locateBlack(-1);
        w2 = controlCrossword.locateBlack(1);

        List<int> word = controlCrossword.getWord(w1, w2);

        controlCrossword.setLastWord(word);

        controlCrossword.pintarParaula(word, new Color32(255, 255, 200, 255));

        // Set after the word is painted, so the clicked cell's yellow is applied last.
        transform.Find("Panel").GetComponent<Image>().color = new Color32(255, 255, 0, 255);



        List<int> word_p = controlCrossword.getWordPosition();
        string description = controlCrossword.getDescription(word_p);



        GameObject.Find("Canvas/MainPanel/Descripcio/Text").GetComponent<Text>().text = description;


    }

}

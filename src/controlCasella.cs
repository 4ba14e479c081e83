/*
 * Handles a click on a crossword cell: it selects the cell in the shared controller, highlights
 * the word through it and shows that word's clue in the description text.
 */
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
        // The cell index is parsed from the object name after its first seven characters; a
        // remainder that is not a number makes int.Parse throw.
        int posicio = int.Parse(name.Substring(7));

        // Clicking the already selected cell switches direction before the word is recomputed.
        if (controlCrossword.getActualPosition() == posicio)
        {


            controlCrossword.reverseActualDirection();
        }

        controlCrossword.setActualPosition(posicio);
        List<int> lastWord = controlCrossword.getLastWord();
        if (lastWord != null)
        {
            controlCrossword.pintarParaula(lastWord, new Color32(255, 255, 255, 255));
        }
        int inici = 0;
        int fi = 0;
        inici = controlCrossword.locateBlack(-1);
        fi = controlCrossword.locateBlack(1);

        List<int> word = controlCrossword.getWord(inici, fi);

        controlCrossword.setLastWord(word);

        controlCrossword.pintarParaula(word, new Color32(255, 255, 200, 255));

        // Painted after the word, so the clicked cell stays yellow over the pale word highlight.
        transform.Find("Panel").GetComponent<Image>().color = new Color32(255, 255, 0, 255);



        List<int> wordPosition = controlCrossword.getWordPosition();
        string description = controlCrossword.getDescription(wordPosition);



        GameObject.Find("Canvas/MainPanel/Descripcio/Text").GetComponent<Text>().text = description;


    }

}

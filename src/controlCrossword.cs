/*
 * Runs one crossword scene. On start it reads the chosen puzzle from the shared XML, builds the
 * on-screen keyboard and the grid of cells, restores saved letters, and highlights the first word
 * with its clue. Cells are addressed by 1-based row-major positions into the solution string,
 * where '#' marks a black cell, and are found again by their "casellaN" object names. Key presses
 * arrive through colocarLletra, which records the letter in the shared progress string and moves
 * the cursor with avance. Update shows an interstitial ad and saves progress at intervals, and
 * escape returns to build index 1.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ChartboostSDK;

public class controlCrossword : MonoBehaviour { 

    private controlGlobals globals;
    private controlLanguages languageController;

    public GameObject teclatPanel;
    public GameObject graellaPanel;

    /// <summary>
    /// Seconds between interstitial ads once the first one has been shown.
    /// </summary>
    private int tempsMostrarInterstitial = 300;
    /// <summary>
    /// Seconds between automatic saves.
    /// </summary>
    private int tempsGrabarPartida = 100;
    
    private int cols;
    private int rows;
    /// <summary>
    /// Current cursor cell, 1-based; valid cells run from 1 to cols * rows.
    /// </summary>
    private int posicioActual = 1;
    /// <summary>
    /// 1 means across, moving along a row one cell at a time. -1 means down, moving a whole row
    /// (cols cells) at a time. reverseActualDirection flips the sign.
    /// </summary>
    private int direccio;

    private List<int> lastWord;

    public string solucio;

    /// <summary>
    /// Time.time values at which the first ad and the first save fall due; both are seconds since
    /// the app started, not since this scene loaded.
    /// </summary>
    private int nextUpdateAd = 60;
    private int nextUpdateGrabar = 60;

    /// <summary>
    /// One list per row (across) or per column (down), each holding the clues of that line's words
    /// in order. loadCrossword fills them and getDescription reads them.
    /// </summary>
    private List<List<string>> descripcionsH = new List<List<string>>();
    private List<List<string>> descripcionsV = new List<List<string>>();
    
    // Use this for initialization
    void Start () {
        
        globals = GameObject.Find("BasicGlobalVariable").GetComponent<controlGlobals>();
        
        direccio = 1;

        languageController = GameObject.Find("Controller").GetComponent<controlLanguages>();
        // Must run before the orientation and the keyboard rows are read, since those getters only
        // return what this loaded.
        languageController.loadKeyboardLayout();
        globals.languageOrientation = languageController.getLanguageOrientation();

        GameObject.Find("Canvas/MainPanel/Volver/Panel/Text").GetComponent<Text>().text = "Crucigrama "+ globals.idCrucigrama;
        
        // The order matters. The grid needs cols and the solution from loadCrossword, restoring
        // letters needs the named cells made by loadGraella, and the initial highlight needs all
        // of them.
        loadKeyboardLayoutButtons();
        loadCrossword();
        loadGraella();
        loadPartFeta();
        posicioInicial();
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKey("escape"))
        {
            backToMenu();
        }

        if (Time.time >= nextUpdateAd) // This will check for how long your app has been running
        {
            mostrarVideo(); // This will load a fullscreen ad
            // The next due time counts from now, so a late scene shows one ad, not one per missed
            // interval.
            nextUpdateAd = (int)Time.time + tempsMostrarInterstitial;
        }

        if (Time.time >= nextUpdateGrabar)
        {
            grabarPartida(); // This will save the game, overwriting the last save
            nextUpdateGrabar = (int)Time.time + tempsGrabarPartida;
        }
    }

    void grabarPartida()
    {
        globals.SaveData(globals.partFeta, globals.idCrucigrama);
    }

    public void backToMenu()
    {
        // LoadScene takes effect later in the frame, so the save below still runs with this
        // scene's progress.
        SceneManager.LoadScene(1);
        grabarPartida();
    }

    void mostrarVideo()
    {
        Chartboost.showInterstitial(CBLocation.HomeScreen);

    }

    public void setLastWord(List<int> word)
    {
        this.lastWord = word;
    }

    public List<int> getLastWord()
    {
        return this.lastWord;
    }
    void loadKeyboardLayoutButtons()
    {
        // The "tecla" object is a template: each character of a row gets its own clone, placed
        // under Fila1, Fila2 or Fila3.
        GameObject botoTecla = GameObject.Find("tecla");
        
        String filaTeclat = languageController.getFirstKeyboardLayoutRow();
        for (int i = 0; i < filaTeclat.Length; ++i)
        {
            char tecla = filaTeclat[i];
            GameObject element = Instantiate(botoTecla);
            element.transform.SetParent(teclatPanel.transform.Find("Fila1"));
            // SetParent keeps world scale by default, so the scale is reset to 1 to match the
            // panel.
            element.transform.localScale = new Vector3(1, 1, 1);
            element.transform.Find("Text").GetComponent<Text>().text = tecla.ToString();
        }
        
        filaTeclat = languageController.getSecondKeyboardLayoutRow();
        for (int i = 0; i < filaTeclat.Length; ++i)
        {
            char tecla = filaTeclat[i];
            GameObject element = Instantiate(botoTecla);
            element.transform.SetParent(teclatPanel.transform.Find("Fila2"));
            element.transform.localScale = new Vector3(1, 1, 1);
            element.transform.Find("Text").GetComponent<Text>().text = tecla.ToString();
        }

        filaTeclat = languageController.getThirdKeyboardLayoutRow();
        for (int i = 0; i < filaTeclat.Length; ++i)
        {
            char tecla = filaTeclat[i];
            GameObject element = Instantiate(botoTecla);
            element.transform.SetParent(teclatPanel.transform.Find("Fila3"));
            element.transform.localScale = new Vector3(1, 1, 1);
            element.transform.Find("Text").GetComponent<Text>().text = tecla.ToString();
        }
    }

    public void avance()
    {
        // The row is 1-based. With cols = 5, position 7 gives 7/5 = 1, plus 1 for the remainder,
        // so row 2; position 10 gives exactly row 2.
        int filaActual = posicioActual / cols;
        int filaSeg;
        int col = posicioActual % cols;  
        if (col > 0)
        {
            filaActual++;
        }

        if (direccio == 1)
        {
            
            // Across, the step is languageOrientation. The move happens only if the next cell is
            // white and in the same row, so the cursor stays put at a black cell or at a row end.
            if (!isPositionXBlack(posicioActual + globals.languageOrientation))
            {
                filaSeg = (posicioActual+ globals.languageOrientation) / cols;
                if ((posicioActual + globals.languageOrientation) % cols > 0)
                {
                    filaSeg++;
                }
                if (filaSeg == filaActual)
                {
                    posicioActual+= globals.languageOrientation;
                }
            }
        }
        else
        {
            // Down, the step is a whole row. The target must be white, in the same column and
            // inside the grid; otherwise the cursor stays.
            if (!isPositionXBlack(posicioActual + (cols * globals.languageOrientation))
                && (posicioActual + (cols * globals.languageOrientation)) % cols == col
                && posicioActual + (cols * globals.languageOrientation) < (rows * cols) + 1)
            {
                posicioActual = posicioActual + (cols * globals.languageOrientation  );
            }
        }
    }

    public void colocarLletraPosicio(char lletra, int posicio)
    {
        Debug.Log(lletra);
        Debug.Log(posicio);
        // Spaces mark cells without a letter and leave the cell text as it is.
        if (!lletra.Equals(' '))
        {
            GameObject.Find("Canvas/MainPanel/Crossword/PanelGraella/casella" + posicio + "/Panel/Text").GetComponent<Text>().text = lletra.ToString();
        }
    }

    public void colocarLletra(char lletra)
    {
        GameObject.Find("Canvas/MainPanel/Crossword/PanelGraella/casella" + posicioActual + "/Panel/Text").GetComponent<Text>().text = lletra.ToString();

        // The progress string has one character per grid cell, so the cell's 1-based position maps
        // to index posicioActual - 1.
        char[] letraPartida = globals.partFeta.ToCharArray();
        letraPartida[posicioActual - 1] = lletra;
        globals.partFeta = new string(letraPartida);


        // The cell just filled drops back to the pale word colour and the new cursor cell gets the
        // bright one. If avance cannot move, the same cell ends up bright again.
        GameObject.Find("Canvas/MainPanel/Crossword/PanelGraella/casella" + posicioActual + "/Panel").GetComponent<Image>().color = new Color32(255, 255, 200, 255);

        avance();

        GameObject.Find("Canvas/MainPanel/Crossword/PanelGraella/casella" + posicioActual + "/Panel").GetComponent<Image>().color = new Color32(255, 255, 0, 255);
    }

    public Boolean isPositionXBlack(int pos)
    {
        // Positions outside 1..solution length count as black, which stops every scan at the
        // grid's edges.
        if (pos <= solucio.Length && pos > 0)
        {

            if (solucio[pos - 1] != '#')
            {
                return false;
            }
            return true;

        }
        return true;
    }

    public int getActualPosition()
    {
        return posicioActual;
    }

    public void setActualPosition(int pos)
    {
        posicioActual = pos;
    }

    public int getActualDirection()
    {
        return direccio;
    }

    public int getActualRows()
    {
        return rows;
    }

    public int getActualCols()
    {
        return cols;
    }

    public void reverseActualDirection()
    {
        direccio *= -1;
    }

    public string getDescription(List<int> wordPosition)
    {
        // Both values are 1-based, as getWordPosition returns them, so they are turned into list
        // indexes here.
        int i = wordPosition[0] - 1;
        int j = wordPosition[1] - 1;

        string description;
        if (direccio == 1)
        {
            description = descripcionsH[i][j];
        }
        else
        {
            description = descripcionsV[i][j];
        }
        return description;
    }

    public List<int> getWordPosition()
    {
        int fila;
        int col;
        int pos;
        int numParaula = 0;
        int offset ;
        bool negre = false;
        bool first = true;
        int valor;

        List<int> retorno = new List<int>();
        
        // Converts the 1-based position into a 1-based row and column; a remainder of 0 means the
        // last column.
        fila = posicioActual / cols;
        col = posicioActual % cols;
        if (col > 0)
        {
            fila++;
        }

        if (col == 0)
        {
            col = cols;
        }
        // Across, the scan starts at the row's first cell (a 0-based index), steps by 1, and
        // returns the row as the line number. Down, it starts at the column's top cell, steps by
        // cols, and returns the column.
        if (direccio == 1)
        {
            pos = ((fila - 1) * cols);
            offset = 1;
            valor= fila; 
        }
        else
        {
            pos = col - 1;
            offset = cols;
            valor = col ;
        }

        // Counts the words begun in the line up to the cursor. With cols = 5, row "AB#CD" and the
        // cursor at position 4 (C): A opens word 1, # marks a black run, C opens word 2 and D adds
        // nothing, giving [1, 2].
        while (pos <= posicioActual && pos < (cols * rows))
        {
            // A black cell, the first one too, ends a run; the first white cell after it, or at the
            // line's start, begins a word, so leading blacks add nothing and the count stays right.
            if (solucio[pos] == '#')
            {
                negre = true;
            } else if (negre | first) {
                numParaula++;
                negre = false;
                first = false;
            }

            pos += offset;
    }
        
        retorno.Add(valor);
        retorno.Add(numParaula);

        return retorno;
    
    }

    void loadCrossword()
    {
        string descripcionsHFile = "";
        string descripcionsVFile = "";

        

        // If several nodes share the id, the last one's values are kept.
        foreach (XmlNode crossword in globals.crosswordXML.SelectNodes("//Crosswords/Crossword[@id='" + globals.idCrucigrama + "']"))
        {
            Debug.Log(crossword.ToString());
            cols = Int32.Parse(crossword["cols"].InnerText);
            rows = Int32.Parse(crossword["rows"].InnerText);
            solucio = crossword["solucion"].InnerText;

            descripcionsHFile = crossword["descricionsH"].InnerText;
            descripcionsVFile = crossword["descricionsV"].InnerText;

        }

        
        // Clue text is split first on "@@" into one entry per line, then each entry on "##" into
        // the clues of that line's words.
        String[] descriptionsH = Regex.Split(descripcionsHFile, "@@");   

        foreach (string fila in descriptionsH)
        {
            string[] rowDescriptions = Regex.Split(fila, "##");
            List<String> desH = new List<string>();
            foreach (string desc in rowDescriptions)
            {
                desH.Add(desc);
            }
            descripcionsH.Add(desH);
        }
        
        String[] descriptionsV = Regex.Split(descripcionsVFile, "@@");
        
        
        foreach (string fila in descriptionsV)
        {

            string[] rowDescriptions = Regex.Split(fila, "##");
            List<String> desV = new List<string>();
            foreach (string desc in rowDescriptions)
            {
                desV.Add(desc);
            }
            descripcionsV.Add(desV);
        }

    }

    void posicioInicial()
    {
        int inici;
        int fi;
        List<int> paraula;
        List<int> wordPosition;

        // With posicioActual still at 1, this moves the cursor forward to the first white cell.
        inici = nextWhite(1);

        setActualPosition(inici);

        // Scanning each way from the cursor to the cell before a black cell or the edge gives both
        // ends of the current word.
        inici = locateBlack(-1);
        fi = locateBlack(1);

        

        paraula = getWord(inici, fi);

        setLastWord(paraula);

        // The whole word is tinted pale and the cursor cell bright yellow.
        pintarParaula(paraula, new Color32(255, 255, 200, 255));

        GameObject.Find("Canvas/MainPanel/Crossword/PanelGraella/casella" + getActualPosition() + "/Panel").GetComponent<Image>().color = new Color32(255, 255, 0, 255);

        wordPosition = getWordPosition();
        string des = getDescription(wordPosition);

        GameObject.Find("Canvas/MainPanel/Descripcio/Text").GetComponent<Text>().text = des;
    }

    void loadGraella()
    {
        GameObject casella = GameObject.Find("casella");
        GameObject casellaNegra = GameObject.Find("casellaNegra");


        GameObject grid = GameObject.Find("Canvas/MainPanel/Crossword/PanelGraella");

        // Tells the layout group how many cells fit on a row, so the flat sequence of cells wraps
        // into the grid.
        grid.GetComponent<AutoGridLayout>().Column = cols;

        int x = 1;
        
        // Children are added in solution order, which the layout places row by row. Only white
        // cells are renamed "casella" plus their 1-based position, so that the Find paths
        // elsewhere reach them.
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

            
            element.transform.SetParent(graellaPanel.transform);
            element.transform.localScale = new Vector3(1 , 1 , 1);

            
            x++;
        }
    }

    void loadPartFeta()
    {
        globals.LoadData( globals.idCrucigrama);
        Debug.Log(globals.partFeta);
        // A saved string shorter than the grid is treated as no progress. Spaces are appended so
        // every cell has an index, and nothing is painted.
        if (globals.partFeta.Length < cols * rows)
        {
            for (int i = 0; i < (cols * rows); i++)
            {
                globals.partFeta += " ";
            }
            return;
        }

       
        // Otherwise each stored character is written back to its cell, with spaces skipped.
        for (int x = 0; x < (cols * rows); x++)
        {
            colocarLletraPosicio(globals.partFeta[x], x + 1);
        }
    }

    /// <summary>
    /// Returns every position from the smaller end to the larger, stepping 1 across or cols down.
    /// For ends 16 and 4 with cols = 6 going down, that is 4, 10, 16.
    /// </summary>
    public List<int> getWord(int inici, int fi)
    {
        List<int> words = new List<int>();
        int update = 0;
        int direccio = getActualDirection();

        if (inici > fi)
        {
            int x = fi;
            fi = inici;
            inici = x;
        }
        if (direccio == 1)
        {
            update = 1;
        }
        else
        {
            update = getActualCols();
        }
        for (int x = inici; x <= fi; x += update)
        {
            words.Add(x);
        }

        return words;   
    }

    public void pintarParaula(List<int> paraula, Color32 color)
    {
        foreach (int x in paraula)
        {
            // Each position must be a white cell, since only those carry "casella" names.
            GameObject.Find("Canvas/MainPanel/Crossword/PanelGraella/casella" + x + "/Panel").GetComponent<Image>().color = color;
        }
    }
    
    /// <summary>
    /// Moves forward one cell at a time from the cursor until it reaches a white cell or leaves the
    /// bounds: the cursor's row when across, the whole grid when down.
    /// </summary>
    int nextWhite(int posicio)
    { 
        int pos;
        int inici;
        int fi;
        int update=0;
        bool sortir = false;
   
        pos = getActualPosition();
        int direccio;
        direccio = getActualDirection();
        int cols = getActualCols();
        int rows = getActualRows();
        int filaActual = pos / cols;
       
        if (pos % cols > 0)
        {
            filaActual++;
        }
        if (direccio == 1)
        {
            inici = (filaActual - 1) * cols;
            fi = (filaActual * cols) + 1;
            update = 1;
        }
        else
        {
           
            inici = 0;
            fi = (rows * cols) + 1;
            update = 1;
        }

        while (!sortir && (pos > inici && pos < fi))
        {
            if (!isPositionXBlack(pos))
            {
                sortir = true;
            }
            else
            {
                pos = pos + update;
            }
        }

        return pos;
    }

    /// <summary>
    /// Steps from the cursor by orientacio (times cols when down) until it hits a black cell or
    /// leaves the bounds, then returns the last position before that. With cols = 5, row "AB#CD"
    /// and the cursor at 4: -1 stops at 3 and returns 4, and +1 leaves the row at 6 and returns 5.
    /// </summary>
    public int locateBlack(int orientacio)
    {   
        int pos;
        int inici;
        int fi;
        int update = 0;
        bool sortir = false;

        pos = getActualPosition();
        int direccio;
        direccio = getActualDirection();
        int cols = getActualCols();
        int rows = getActualRows();
        int filaActual = pos / cols;

        if (pos % cols > 0)
        {
            filaActual++;
        }
        // Across, the bounds are exclusive: for row 1 with cols = 5, positions 1 to 5 pass (0 <
        // pos < 6).
        if (direccio == 1)
        {
            inici = (filaActual - 1) * cols;
            fi = (filaActual * cols) + 1;
            update = orientacio;
        }
        else
        {

            inici = 0;
            fi = (rows * cols) + 1;
            update = orientacio * cols;
        }
        while (!sortir && (pos > inici && pos < fi))
        {
            if (isPositionXBlack(pos))
            {
                sortir = true;
            }
            else
            {
                pos += update;
            }
        }
        return pos - update;
    }
}

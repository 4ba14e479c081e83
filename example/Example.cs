// The host's part that the engine plays for the crossword scripts: it builds scenes 0, 1 and 2,
// runs frames, turns typed commands into the clicks and keys of the scenes, and prints the screen.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Path of the grid panel; the cell command looks here for a child named "casella" followed by
    /// the typed argument, and Pantalla prints every child of it in order.
    /// </summary>
    const string Graella = "Canvas/MainPanel/Crossword/PanelGraella";
    /// <summary>
    /// Length of the frame that follows each command, so every click or key also moves Time.time on
    /// by 0.1 seconds, which timed behaviour in the scripts will see.
    /// </summary>
    const float PasCurt = 0.1f;

    /// <summary>When set, scene 0's controlStart posts to it as soon as the scene is loaded.</summary>
    public static string url;

    /// <summary>
    /// Reads one command per line until input ends or a script has quit the program; only the exact
    /// pair "--url address" is taken, other arguments are ignored.
    /// </summary>
    public static void Main(string[] args)
    {
        if (args.Length == 2 && args[0] == "--url") url = args[1];
        Console.WriteLine(Obrir());
        string line;
        // hasQuit is tested before reading, so after an escape on the list no further line is
        // waited for.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Ordre(line));
        }
    }

    /// <summary>Starts the program on scene 0 and runs its first frame; returns the screen.</summary>
    public static string Obrir()
    {
        // The builders must be registered before Host.Start, which runs builder 0 at once; a later
        // LoadScene(1) or LoadScene(2) from a script runs the builder found here at the end of
        // that frame.
        Host.Scenes[0] = Escena0;
        Host.Scenes[1] = Escena1;
        Host.Scenes[2] = Escena2;
        Host.Start(0);
        // Called by hand right after scene 0 is built and awoken, before the first frame, so the
        // post is made before any Start or Update has run.
        if (url != null) GameObject.Find("Start").GetComponent<controlStart>().loadInitialData();
        // If a script asks for another scene in this frame, Pas gives the new scene a zero-length
        // frame too, so its Start has run before the screen is read.
        Pas(PasCurt);
        return Pantalla();
    }

    static void Escena0()
    {
        // The reset command and the tests find this object by name in later scenes; LoadPending
        // drops every root that was not passed to DontDestroyOnLoad.
        new GameObject("BasicGlobalVariable").AddComponent<controlGlobals>();
        controlStart start = new GameObject("Start").AddComponent<controlStart>();
        // The field is set while building, and Awake only runs after the builder returns, so the
        // script's Awake and Start already see the address.
        if (url != null) start.load_initial_data_url = url;
    }

    static void Escena1()
    {
        // The list: Content is the container whose children Pantalla numbers and "open n" clicks,
        // and elementCrucigrama is a root template carrying the PanelNom/Text and PanelSize/Text
        // paths that Pantalla reads from each item.
        GameObject scroll = new GameObject("ScrollPanel");
        scroll.AddComponent<ScrollRect>();
        new GameObject("Select").AddComponent<controlSelectCrucigrama>().CrucigramaContainer = Fill(scroll, "Content");
        GameObject item = new GameObject("elementCrucigrama");
        item.AddComponent<controlCrucigramaItem>();
        Fill(Fill(item, "PanelNom"), "Text").AddComponent<Text>();
        Fill(Fill(item, "PanelSize"), "Text").AddComponent<Text>();
    }

    static void Escena2()
    {
        // Names here must match the paths used elsewhere: Pantalla reads Volver/Panel/Text,
        // Descripcio/Text, the grid panel and Teclat/Fila1 to Fila3 under Canvas/MainPanel, and
        // "back" finds Controller.
        GameObject controller = new GameObject("Controller");
        controlCrossword crossword = controller.AddComponent<controlCrossword>();
        controller.AddComponent<controlLanguages>();
        GameObject main = Fill(new GameObject("Canvas"), "MainPanel");
        Fill(Fill(Fill(main, "Volver"), "Panel"), "Text").AddComponent<Text>();
        Fill(Fill(main, "Descripcio"), "Text").AddComponent<Text>();
        crossword.graellaPanel = Fill(Fill(main, "Crossword"), "PanelGraella");
        AutoGridLayout layout = crossword.graellaPanel.AddComponent<AutoGridLayout>();
        // With width 500 and spacing 4, five columns give cells of (500 - 4*4) / 5 = 96.8, the
        // value the grid test checks; Pantalla divides this same width by the cell size to break
        // rows.
        layout.rectTransform.rect.width = 500;
        layout.spacing = new Vector2(4, 4);
        crossword.teclatPanel = Fill(main, "Teclat");
        for (int i = 1; i <= 3; i++) Fill(crossword.teclatPanel, "Fila" + i);

        // Root templates for a white cell, a black cell and a key; Pantalla prints any grid child
        // without controlCasella as "###".
        GameObject casella = new GameObject("casella");
        casella.AddComponent<controlCasella>();
        GameObject panel = Fill(casella, "Panel");
        panel.AddComponent<Image>();
        Fill(panel, "Text").AddComponent<Text>();
        // A black cell still needs Panel with an Image, because Pantalla reads that colour from
        // every grid child and would fail on a missing Panel.
        Fill(new GameObject("casellaNegra"), "Panel").AddComponent<Image>().color = new Color32(0, 0, 0, 255);
        GameObject tecla = new GameObject("tecla");
        tecla.AddComponent<controlTecla>();
        Fill(tecla, "Text").AddComponent<Text>();
    }

    /// <summary>
    /// New objects start as roots and SetParent takes them out of the root list; returning the
    /// child lets calls nest, so Fill(Fill(a, "B"), "C") builds a/B/C and returns C.
    /// </summary>
    static GameObject Fill(GameObject pare, string nom)
    {
        GameObject fill = new GameObject(nom);
        fill.transform.SetParent(pare.transform);
        return fill;
    }

    /// <summary>Does one command as the player would and returns the screen, or one line saying what is wrong.</summary>
    public static string Ordre(string line)
    {
        // Splits into the command and the rest: "wait 60" gives ["wait", "60"], while a blank line
        // gives no parts, so FirstOrDefault is null and it falls to the unknown-command case.
        string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        Action click;
        switch (parts.FirstOrDefault())
        {
            case "open":
                Transform items = GameObject.Find("ScrollPanel/Content")?.transform;
                // n is 1-based like the numbers Pantalla prints; 0, a number past the last item,
                // or being off the list (no Content found) is refused.
                if (items == null || !int.TryParse(arg, out int n) || n < 1 || n > items.childCount) return "No such item: " + arg;
                click = items.GetChild(n - 1).GetComponent<controlCrucigramaItem>().clickOnCrucigrama;
                break;
            case "cell":
                controlCasella cell = GameObject.Find(Graella + "/casella" + arg)?.GetComponent<controlCasella>();
                if (cell == null) return "No such cell: " + arg;
                click = cell.onCasellaClick;
                break;
            case "key":
                // Keys are matched on their label against the upper-cased argument, so "key s"
                // presses S and "key ñ" presses Ñ; the first match over rows in order wins.
                controlTecla key = Files().SelectMany(f => f).FirstOrDefault(t => t.transform.Find("Text").GetComponent<Text>().text == arg.ToUpperInvariant());
                if (key == null) return "No such key: " + arg;
                click = key.onTeclaClick;
                break;
            case "back":
                controlCrossword crossword = GameObject.Find("Controller")?.GetComponent<controlCrossword>();
                if (crossword == null) return "No Volver button here";
                click = crossword.backToMenu;
                break;
            case "escape":
                // Escape is not a click but a key held during one frame, for scripts that read
                // Input in Update.
                Pas(PasCurt, "escape");
                return Pantalla();
            case "wait":
                // Invariant culture makes "0.5" parse the same on any system; "wait 0" runs a
                // frame without moving the clock.
                if (!float.TryParse(arg, System.Globalization.CultureInfo.InvariantCulture, out float s) || s < 0) return "No such time: " + arg;
                Pas(s);
                return Pantalla();
            case "reset":
                if (!int.TryParse(arg, out int id)) return "No such crossword: " + arg;
                // Wrapped in a lambda so the reset runs inside the same try and is followed by the
                // same frame as the clicks.
                click = () => GameObject.Find("BasicGlobalVariable").GetComponent<controlGlobals>().ResetData(id);
                break;
            default:
                return "Unknown command: " + line.Trim();
        }
        // A handler's exception is printed to stderr and the frame and screen still follow, so one
        // failing click does not end the session.
        try
        {
            click();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
        }
        // The frame after the click lets Update, coroutines, the layout pass and any requested
        // scene load happen before the screen is read.
        Pas(PasCurt);
        return Pantalla();
    }

    /// <summary>One frame; after a scene load one more, so that the new scene has started.</summary>
    static void Pas(float seconds, string key = null)
    {
        // Frame returns true when a scene was loaded at its end; the extra zero-length frame runs
        // Start on the new objects without moving Time.time.
        if (Host.Frame(seconds, key)) Host.Frame(0);
    }

    /// <summary>
    /// Rows that are not found are skipped, so away from the crossword this is empty and "key"
    /// answers that there is no such key.
    /// </summary>
    static controlTecla[][] Files() =>
        Enumerable.Range(1, 3).Select(i => GameObject.Find("Canvas/MainPanel/Teclat/Fila" + i)?.transform).Where(f => f != null)
            .Select(f => Enumerable.Range(0, f.childCount).Select(j => f.GetChild(j).GetComponent<controlTecla>()).ToArray()).ToArray();

    static string Text(string path) => GameObject.Find(path)?.GetComponent<Text>().text;

    /// <summary>
    /// The list: one line per item. The crossword: title, grid ([A] current cell, (A) its word,
    /// " A " white, "###" black, "_" no letter), clue and keyboard rows.
    /// </summary>
    public static string Pantalla()
    {
        StringBuilder screen = new StringBuilder();
        // Checked first, since the objects of the last scene stay in place after quitting.
        if (Application.hasQuit) return "(the program has quit)";
        Transform items = GameObject.Find("ScrollPanel/Content")?.transform;
        // The list wins over the grid: whenever ScrollPanel/Content exists only the numbered items
        // are printed.
        if (items != null)
        {
            for (int i = 0; i < items.childCount; i++)
            {
                Transform item = items.GetChild(i);
                screen.AppendLine((i + 1) + ". " + item.Find("PanelNom/Text").GetComponent<Text>().text + "  " + item.Find("PanelSize/Text").GetComponent<Text>().text);
            }
            return screen.ToString().TrimEnd();
        }
        AutoGridLayout graella = GameObject.Find(Graella)?.GetComponent<AutoGridLayout>();
        // Neither list nor grid, as in scene 0, gives an empty screen.
        if (graella == null) return "";
        screen.AppendLine(Text("Canvas/MainPanel/Volver/Panel/Text"));
        // Cells per row come from width over cell size, ignoring spacing: 500 / 96.8 = 5.16 gives
        // 5, and a 6-wide grid at (500 - 20) / 6 = 80 gives 6; Max keeps the modulo below from
        // dividing by zero.
        int perRow = Math.Max(1, (int)(graella.rectTransform.rect.width / graella.cellSize.x));
        for (int i = 0; i < graella.transform.childCount; i++)
        {
            Transform cell = graella.transform.GetChild(i);
            string letter = cell.Find("Panel/Text")?.GetComponent<Text>().text;
            Color32 color = cell.Find("Panel").GetComponent<Image>().color;
            letter = string.IsNullOrEmpty(letter) ? "_" : letter;
            // Colours are compared field by field: full yellow marks the current cell, pale yellow
            // the rest of its word, anything else a plain white cell.
            screen.Append(cell.GetComponent<controlCasella>() == null ? "###"
                : color.Equals(new Color32(255, 255, 0, 255)) ? "[" + letter + "]"
                : color.Equals(new Color32(255, 255, 200, 255)) ? "(" + letter + ")"
                : " " + letter + " ");
            if ((i + 1) % perRow == 0) screen.AppendLine();
        }
        screen.AppendLine("Pista: " + Text("Canvas/MainPanel/Descripcio/Text"));
        foreach (controlTecla[] fila in Files())
        {
            screen.AppendLine(string.Join(" ", fila.Select(t => t.transform.Find("Text").GetComponent<Text>().text)));
        }
        return screen.ToString().TrimEnd();
    }
}

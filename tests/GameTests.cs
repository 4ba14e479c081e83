/*
 * Each test starts the example anew on the list, with a fresh temporary folder as
 * persistentDataPath and stderr captured in log, then drives it through Example commands and
 * checks the printed screen, files and logged lines. Parallel runs are turned off below because
 * the engine's roots, clock, input, quit flag and Console.SetError are all static and shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test for each thing the game does, through the example's scenes, then the rules they rest on.</summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own save folder, removed in
    /// Dispose.
    /// </summary>
    readonly string carpeta = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        Application.persistentDataPath = carpeta;
        // Both Debug.Log and logged exceptions go to stderr, which lets Ads and the WWW test
        // search this log.
        Console.SetError(log);
        // url is static and one test sets it, so it is cleared before Obrir.
        Example.url = null;
        Example.Obrir();
    }

    public void Dispose() => Directory.Delete(carpeta, true);

    static controlCrossword Crossword => GameObject.Find("Controller").GetComponent<controlCrossword>();
    static controlGlobals Globals => GameObject.Find("BasicGlobalVariable").GetComponent<controlGlobals>();
    static string Ordres(params string[] ordres)
    {
        string pantalla = null;
        foreach (string ordre in ordres) pantalla = Example.Ordre(ordre);
        return pantalla;
    }
    static string[] Linies(string pantalla) => pantalla.Split('\n');
    string Save => Path.Combine(carpeta, "cw1.dat");
    /// <summary>
    /// Splitting on the message gives one piece more than its occurrences: two ads give three
    /// pieces, so 2.
    /// </summary>
    int Ads => log.ToString().Split("interstitial shown at HomeScreen").Length - 1;

    [Fact]
    public void StartOpensTheListOfBothCrosswordsAtTheTop()
    {
        Assert.Equal("1. Fácil  5x5\n2. Mediano  6x6", Example.Pantalla());
        Assert.Equal(1f, GameObject.Find("ScrollPanel").GetComponent<ScrollRect>().verticalNormalizedPosition);
    }

    [Fact]
    public void EscapeOnTheListQuits()
    {
        Example.Ordre("escape");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void OpeningShowsTitleKeyboardFirstWordAndItsClue()
    {
        Assert.Equal(string.Join("\n", "Crucigrama 1", "[_](_)(_)######", " _  _  _ ######", " _  _  _ ### _ ",
            "### _ ### _  _ ", "###### _  _  _ ", "Pista: Astro rey",
            "Q W E R T Y U I O P", "A S D F G H J K L Ñ", "Z X C V B N M"), Example.Ordre("open 1"));
    }

    [Fact]
    public void ClickingACellSelectsItsWordAndASecondClickFlipsDown()
    {
        string[] across = Linies(Ordres("open 2", "cell 15"));
        Assert.Equal("(_)(_)[_](_)(_)(_)", across[3]);
        Assert.Equal("Pista: Planta de flores amarillas", across[7]);
        string[] down = Linies(Example.Ordre("cell 15"));
        // Rows 1 to 6 of the screen are the grid, and Substring(6, 3) takes the third cell, each
        // cell being three characters wide.
        Assert.Equal(new[] { "(_)", "(_)", "[_]", "(_)", "(_)", "(_)" }, down[1..7].Select(l => l.Substring(6, 3)));
        Assert.Equal(" _  _ [_] _  _  _ ", down[3]);
        Assert.Equal("Pista: Senda, vía", down[7]);
    }

    [Fact]
    public void TypingWritesMovesOnAndStopsAtTheWordsEnd()
    {
        // The first word has three cells, so after S and O the cursor stays on the third cell and
        // E replaces L.
        Assert.StartsWith("(S)(O)[E]######", Linies(Ordres("open 1", "key S", "key O", "key L", "key E"))[1]);
        Assert.StartsWith("SOE  ", Globals.partFeta);
    }

    [Fact]
    public void BackSavesAndReturnsToTheList()
    {
        Assert.StartsWith("1. Fácil", Ordres("open 1", "key S", "back"));
        Globals.LoadData(1);
        Assert.StartsWith("S  ", Globals.partFeta);
    }

    [Fact]
    public void ReopeningDrawsTheSavedLettersAndATruncatedSaveStartsBlank()
    {
        Assert.StartsWith("[S](O)(_)", Linies(Ordres("open 1", "key S", "key O", "back", "open 1"))[1]);
        Example.Ordre("back");
        // Keeps only the first 5 bytes of the save; the reopened grid must then start empty.
        File.WriteAllBytes(Save, File.ReadAllBytes(Save)[..5]);
        Assert.StartsWith("[_](_)(_)", Linies(Example.Ordre("open 1"))[1]);
    }

    [Fact]
    public void ResetDeletesTheSave()
    {
        Ordres("open 1", "key S", "back", "reset 1");
        Assert.False(File.Exists(Save));
    }

    [Fact]
    public void At60SecondsAnAdShowsAndProgressIsSavedAndTheAdComesAgainAt360AndOnceOnALateOpening()
    {
        Ordres("open 1", "key S");
        Assert.Equal(0, Ads);
        // The counts follow the test's name: one ad after 60 seconds, none more until 360, and
        // after a long stay on the list one only on reopening.
        Example.Ordre("wait 60");
        Assert.Equal(1, Ads);
        Assert.True(File.Exists(Save));
        Example.Ordre("wait 299");
        Assert.Equal(1, Ads);
        Example.Ordre("wait 1");
        Assert.Equal(2, Ads);
        Ordres("back", "wait 1000", "open 1", "wait 1", "wait 1");
        Assert.Equal(3, Ads);
    }

    [Fact]
    public void GridCellsAreSquareFromThePanelWidthSpacingAndColumn()
    {
        Example.Ordre("open 1");
        AutoGridLayout graella = GameObject.Find("Canvas/MainPanel/Crossword/PanelGraella").GetComponent<AutoGridLayout>();
        Assert.Equal(5, graella.Column);
        // (500 - 4*4) / 5 = 96.8, compared to three decimal places.
        Assert.Equal((500 - 4 * 4) / 5f, graella.cellSize.x, 3);
        Ordres("back", "open 2");
        graella = GameObject.Find("Canvas/MainPanel/Crossword/PanelGraella").GetComponent<AutoGridLayout>();
        graella.rectTransform.rect.width = 260;
        // A zero-length frame reruns the layout pass with the new width: (260 - 5*4) / 6 = 40.
        Example.Ordre("wait 0");
        Assert.Equal(new Vector2((260 - 5 * 4) / 6f, (260 - 5 * 4) / 6f), graella.cellSize);
        graella = new GameObject("buida").AddComponent<AutoGridLayout>();
        graella.Column = 5;
        graella.rectTransform.rect.width = 260;
        graella.CalculateLayoutInputHorizontal();
        Assert.Equal(new Vector2(260, 260), graella.cellSize);
    }

    [Fact]
    public void InitialDataPostsDeviceAppAndPlatformAndLogsAnErrorWhenNoServerAnswers()
    {
        // Port 0 lets the system pick a free port, which is released again so that Serve can bind
        // it.
        TcpListener lliure = new TcpListener(IPAddress.Loopback, 0);
        lliure.Start();
        int port = ((IPEndPoint)lliure.LocalEndpoint).Port;
        lliure.Stop();
        List<string> rebut = new List<string>();
        HttpListener pagina = InitialValues.Serve(port, rebut.Add);
        Example.url = "http://127.0.0.1:" + port + InitialValues.Path;
        Assert.StartsWith("1. Fácil", Example.Obrir());
        Assert.Equal(new[] { "did=" + SystemInfo.deviceUniqueIdentifier + " aid=YOUR_APP_ID pid=android" }, rebut);
        Assert.DoesNotContain("WWW Error", log.ToString());
        // Once the page is stopped, the next start's post fails and the game logs a WWW Error.
        pagina.Stop();
        Example.Obrir();
        Assert.Contains("WWW Error: ", log.ToString());
    }

    class Diana : MonoBehaviour
    {
        public int tocs;
        /// <summary>
        /// Private, yet found by Call, which searches non-public methods too.
        /// </summary>
        void OnMouseDown() => tocs++;
    }

    [Fact]
    public void ABeginningTouchSendsOnMouseDownToTheObjectItHitsOnly()
    {
        new GameObject("Touch").AddComponent<OnTouchDown>();
        Diana[] dianes = new[] { new Rect(0, 0, 10, 10), new Rect(20, 0, 10, 10) }.Select(r =>
        {
            GameObject diana = new GameObject("Diana");
            diana.AddComponent<Collider>().rect = r;
            return diana.AddComponent<Diana>();
        }).ToArray();
        // The first frame only runs Start; the touch at (25, 5) falls inside the second rectangle
        // only, and (50, 5) inside neither.
        Host.Frame(0.1f);
        Host.Frame(0.1f, touch: new Vector2(25, 5));
        Host.Frame(0.1f, touch: new Vector2(50, 5));
        Assert.Equal(new[] { 0, 1 }, dianes.Select(d => d.tocs));
    }

    [Fact]
    public void TheFirstWordOfARowAndAColumnThatBeginWithTwoBlacksShowsItsOwnClue()
    {
        Assert.Equal("Pista: Agua salada que cubre gran parte de la Tierra", Linies(Ordres("open 1", "cell 24"))[6]);
        Assert.Equal("Pista: Lo que baña la costa", Linies(Ordres("cell 15", "cell 15"))[6]);
    }

    [Fact]
    public void AvanceStaysAtTheRowsEndAndTheColumnsEnd()
    {
        Ordres("open 2", "cell 18", "key A");
        Assert.Equal(18, Crossword.getActualPosition());
        // Two clicks on cell 33 turn its word down, which getActualDirection reports as -1.
        Ordres("cell 33", "cell 33", "key O");
        Assert.Equal(-1, Crossword.getActualDirection());
        Assert.Equal(33, Crossword.getActualPosition());
    }

    [Fact]
    public void LocateBlackAndGetWordGoingDownStopAtABlackSquareAndTheGridsEdge()
    {
        Example.Ordre("open 2");
        Crossword.setActualPosition(17);
        Crossword.reverseActualDirection();
        // Positions step by the width of 6, from 17 down to 35, the last cell of the 6x6 grid.
        Assert.Equal(new List<int> { 17, 23, 29, 35 }, Crossword.getWord(Crossword.locateBlack(1), Crossword.locateBlack(-1)));
    }
}

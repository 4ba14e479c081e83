/*
 * Loads Resources/crossword.xml from beside the test binary and, for each crossword, checks that
 * the solution fills cols times rows, then that each row's and each column's count of runs between
 * '#' equals the number of "##"-separated clues on the matching "@@"-separated line.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

public class DataTests
{
    // getDescription indexes the clues by line and white run, so every run needs its own clue.
    [Fact]
    public void EveryWhiteRunHasItsClue()
    {
        XmlDocument xml = new XmlDocument();
        xml.Load(Path.Combine(System.AppContext.BaseDirectory, "Resources/crossword.xml"));
        foreach (XmlNode cw in xml.SelectNodes("//Crosswords/Crossword"))
        {
            int cols = int.Parse(cw["cols"].InnerText), rows = int.Parse(cw["rows"].InnerText);
            string s = cw["solucion"].InnerText;
            Assert.Equal(cols * rows, s.Length);
            var across = Enumerable.Range(0, rows).Select(r => s.Substring(r * cols, cols));
            var down = Enumerable.Range(0, cols).Select(c => new string(Enumerable.Range(0, rows).Select(r => s[r * cols + c]).ToArray()));
            Assert.Equal(across.Select(Runs), cw["descricionsH"].InnerText.Split("@@").Select(l => l.Split("##").Length));
            Assert.Equal(down.Select(Runs), cw["descricionsV"].InnerText.Split("@@").Select(l => l.Split("##").Length));
        }
    }

    /// <summary>
    /// Empty pieces come from adjacent or edge '#', so "AB##C" splits into "AB", "", "C" and counts
    /// 2.
    /// </summary>
    static int Runs(string line) => line.Split('#').Count(w => w.Length > 0);
}

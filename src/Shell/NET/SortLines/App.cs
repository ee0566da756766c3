/*
 * Reads lines from the files matching the patterns left after the options, or from standard input
 * when there are none, and collects them in a SortedList ordered by the shared LineCompare
 * settings. AdjustCmdLineOptions copies the parsed options into that comparer and into the output
 * fields. Lines that compare equal are merged into one entry whose repeat count grows unless -u is
 * set. WriteLines then writes each entry that many times to stdout or to the -o file.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using LR.App;
using LR.Text;
using LR.IO;

namespace Shell.NET.SortLines{


public class App : CmdLineApp
{

    /// <summary>
    /// Passed to every TextLine, so the case, trim, space and skip settings apply to every
    /// comparison.
    /// </summary>
    private LineCompare m_comparer = new LineCompare();
    private bool		m_optReverse = false;
    private bool		m_optNoDuplicate = false;
    private bool        m_optAppend = false;
    private string      m_sOutput = string.Empty;
    private Encoding    m_dstEncoding = Encoding.UTF8;

    /// <summary>
    /// Each TextLine is both key and value, so a lookup that finds an equal key gives back the
    /// stored line whose count can be raised.
    /// </summary>
    private SortedList  m_lines = new SortedList();
 
    protected App()
    {
        AddCmdLineOption("ignore-case", 'C', false, false, "false", "-C", "ignore case.");
        AddCmdLineOption("trim", 'b', false, false, "false", "-b", "ignore leading and trailing whitespaces.");
        AddCmdLineOption("encoding", 'e', true, false, "ascii", "-e type", "encoding type of the output.");
        AddCmdLineOption("output", 'o', true, false, "", "-o file", "output file.");
        AddCmdLineOption("reverse", 'r', false, false, "false", "-r", "reverse order.");
        AddCmdLineOption("ignore-spaces", 's', false, false, "false", "-s", "ignore spaces.");
        AddCmdLineOption("unique", 'u', false, false, "false", "-u", "ignore duplicate lines.");
        AddCmdLineOption("overwrite", 'w', false, false, "", "-w", "overwrite output file.");
        AddCmdLineOption("skip-fields", '-', true, false, "0", "-number", "skip number fields.");
        AddCmdLineOption("skip-chars", '+', true, false, "0", "+number", "skip number chars.");
    }

    protected override string [] UsageLines
    {
        get
        {
            return new string[] 
            {
                "usage: SortLines [options] filepattern*"
            };
        }
    }

    protected override string [] UsageLinesAfter
    {
        get
        {
            return new string [] 
            {
                "Notes:",							 "------", 
                " * stdout is assumed when the -o option is missing.",
                "",
                " * The output encoding type can be any of the .NET supported encoding,",
                "   including default, ascii, utf-7, utf-8, and utf-16."
            };
        }
    }
    
    protected override bool AdjustCmdLineOptions()
    {
        if (!base.AdjustCmdLineOptions()) 
        {
            return false;
        }
        m_comparer.IgnoreCase		= IsOptionSet('C');
        m_comparer.Trim				= IsOptionSet('b');
        m_comparer.IgnoreSpaces     = IsOptionSet('s');
        m_optReverse				= IsOptionSet('r');
        m_optNoDuplicate			= IsOptionSet('u');
        // An existing output file is appended to unless -w is given.
        m_optAppend				    = !IsOptionSet('w');
        m_sOutput					= GetOption('o').Trim();
        m_dstEncoding				= GetEncoding('e');
        // int.Parse throws on a value that is not a number.
        m_comparer.SkipChars        = int.Parse(GetOption('+'));
        m_comparer.SkipFields       = int.Parse(GetOption('-'));
        return true;
    }

    protected override int Main()
    {
        if (m_opttail != null && m_opttail.Length > 0)
        {
            DirectoryScanner ds = new DirectoryScanner(m_opttail);
            foreach (string fileName in ds.FileNames) 
            {
                using (TextReader reader = FileLib.OpenTextFileForRead(fileName))
                {
                    SortLines(reader);
                }
            }
        }
        else
        {
            SortLines(StdIn);
        }
        // An -o value that is empty or only whitespace becomes empty after Trim, so output goes to
        // stdout.
        if (m_sOutput == string.Empty)
        {
            WriteLines(StdOut);
        }
        else 
        {
            using (StreamWriter writer = new StreamWriter(m_sOutput, m_optAppend, m_dstEncoding)) 
            {
                WriteLines(writer);
            }
        }
        return 0;
    }

    private void SortLines(TextReader reader) 
    {
        string textLine;
        while ((textLine = reader.ReadLine()) != null) 
        {
            TextLine tl = new TextLine(textLine, m_comparer);            
            // Every line gets the same flag, so negating the comparison reverses the whole order
            // consistently.
            tl.ReverseLogic = m_optReverse;
            // Equality comes from TextLine.CompareTo, so with -C the lines "Abc" and "abc" find
            // the same entry; the indexer gives null when no equal key exists.
            TextLine existing = (TextLine) m_lines[tl];
            if (existing != null)
            {
                // With -u a duplicate is dropped and the stored count stays at 1.
                if (! m_optNoDuplicate)
                {
                    ++existing.RepeatCount;
                }
            }
            else
            {
                m_lines.Add(tl, tl);
            }
        }
    }

    private void WriteLines(TextWriter writer)
    {
        foreach (TextLine tl in m_lines.GetValueList())
        {
            // Three lines that are equal under the comparer give one entry with RepeatCount 3,
            // written three times using the text of the first one read.
            for (int i=0; i < tl.RepeatCount; ++i)
            {
                writer.WriteLine("{0}", tl.Text);
            }
        }
    }

    [STAThread]
	private static void Main(string[] args)
	{
		CmdLineApp app = new Shell.NET.SortLines.App();
        Environment.Exit( app.Enter(args) );
    }

} // class

/// <summary>
/// Wraps a line of input as a sortable key that carries the comparer, a reverse flag and how many
/// equal lines it stands for.
/// </summary>
class TextLine : IComparable 
{
    private LineCompare m_comparer;

    public bool ReverseLogic = false;
    public string Text;
    public int RepeatCount = 1;

    public TextLine(string text, LineCompare comparer)  
    {
        Text = text;
        m_comparer = comparer;
    }

    public int CompareTo(object o) 
    {
        // The cast throws if the other object is not a TextLine.
        int result = m_comparer.Compare(Text, ((TextLine)o).Text);
        if (ReverseLogic) result = -result;
        return result;
    }
}

class NamespaceDoc
{
}

} // namespace

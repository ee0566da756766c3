/*
 * Parses a program's arguments against options that subclasses register, then runs the subclass's
 * Main. Enter reads each argument once, in one of four forms: a long name, a short char, the +N
 * and -N number forms, or a plain argument. It stores values on the Option records and marks each
 * option seen in a set keyed by its short char; plain arguments go, in order, to m_opttail.
 * AdjustCmdLineOptions may then veto the run, which prints usage, and any exception from it or
 * Main becomes one error line.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;

namespace LR.App
{

/// <summary>
/// Base of a command-line program: reads its options and file patterns, prints its usage, runs Main.
/// </summary>
public abstract class CmdLineApp
{

    /// <summary>
    /// One registered option; Value starts as the default and each value given overwrites it, so a
    /// repeated option keeps the last one.
    /// </summary>
    private class Option
    {
        public string Name;
        public char ShortName;
        public bool HasValue;
        public bool Required;
        public string Value;
        public string Syntax;
        public string Description;
    }

    /// <summary>
    /// Options in registration order, which is the order usage lists them and FindOption searches
    /// them, so the first match wins on a shared name or char.
    /// </summary>
    private ArrayList   m_options = new ArrayList();
    /// <summary>
    /// Options seen on the command line, keyed by short char, so one reached by --name still counts
    /// under its char.
    /// </summary>
    private Hashtable   m_set = new Hashtable();
    /// <summary>
    /// Plain arguments in command-line order, filled before AdjustCmdLineOptions and Main run.
    /// </summary>
    protected string[]  m_opttail;

    protected CmdLineApp()
    {
        AddCmdLineOption("help", '?', false, false, "", "-?", "print this help.");
    }

    protected abstract string [] UsageLines { get; }

    protected abstract string [] UsageLinesAfter { get; }

    protected TextReader StdIn
    {
        // Console.In is read on every use, so a reader installed later with Console.SetIn is
        // picked up.
        get { return Console.In; }
    }

    protected TextWriter StdOut
    {
        get { return Console.Out; }
    }

    protected abstract int Main();

    protected void AddCmdLineOption(string name, char shortName, bool hasValue, bool required, string defaultValue, string syntax, string description)
    {
        Option opt = new Option();
        opt.Name = name;
        opt.ShortName = shortName;
        opt.HasValue = hasValue;
        opt.Required = required;
        opt.Value = defaultValue;
        opt.Syntax = syntax;
        opt.Description = description;
        m_options.Add(opt);
    }

    protected virtual bool AdjustCmdLineOptions()
    {
        foreach (Option opt in m_options)
        {
            if (opt.Required && !IsOptionSet(opt.ShortName))
            {
                return false;
            }
        }
        // Asking for help also vetoes the run, so Enter prints usage and returns 1.
        return !IsOptionSet('?');
    }

    protected bool IsOptionSet(char shortName)
    {
        return m_set.Contains(shortName);
    }

    protected string GetOption(char shortName)
    {
        return FindOption(shortName).Value;
    }

    protected Encoding GetEncoding(char shortName)
    {
        string name = GetOption(shortName);
        return name == "default" ? Encoding.Default : Encoding.GetEncoding(name);
    }

    private Option FindOption(object key)
    {
        foreach (Option opt in m_options)
        {
            if (key.Equals(opt.ShortName) || key.Equals(opt.Name))
            {
                return opt;
            }
        }
        return null;
    }

    public int Enter(string[] args)
    {
        ArrayList tail = new ArrayList();
        for (int i = 0; i < args.Length; ++i)
        {
            string arg = args[i];
            Option opt;
            string value = null;
            if (arg.StartsWith("--"))
            {
                // --name carries no attached value; if the option takes one, it comes from the
                // next argument.
                opt = FindOption(arg.Substring(2));
            }
            else if (arg.Length > 1 && (arg[0] == '+' || (arg[0] == '-' && char.IsDigit(arg[1]))))
            {
                // +N and -N name the options '+' and '-', with the number as their value.
                opt = FindOption(arg[0]);
                value = arg.Substring(1);
            }
            else if (arg.Length > 1 && arg[0] == '-')
            {
                // The char after the dash picks the option and any rest is its value, so -ofile
                // gives o the value file.
                opt = FindOption(arg[1]);
                if (arg.Length > 2)
                {
                    value = arg.Substring(2);
                }
            }
            else
            {
                tail.Add(arg);
                continue;
            }
            // The next argument becomes the value even when it starts with a dash.
            if (opt != null && opt.HasValue && value == null && i + 1 < args.Length)
            {
                value = args[++i];
            }
            // Fails on an unknown option, on a value option left without one, or on a flag given
            // an attached value such as -?x; only the value-option case reports a missing value.
            if (opt == null || opt.HasValue != (value != null))
            {
                Console.Error.WriteLine(opt == null || !opt.HasValue ? "unknown option: {0}" : "missing value: {0}", arg);
                Usage(Console.Error);
                return 1;
            }
            if (value != null)
            {
                opt.Value = value;
            }
            // Assigning through the indexer means a repeated option does not throw.
            m_set[opt.ShortName] = opt;
        }
        m_opttail = (string[]) tail.ToArray(typeof(string));
        try
        {
            // The tail is already set, so an override can inspect it; a veto prints usage to
            // stdout, not stderr.
            if (!AdjustCmdLineOptions())
            {
                Usage(Console.Out);
                return 1;
            }
            return Main();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("error: {0}", e.Message);
            return 1;
        }
    }

    private void Usage(TextWriter writer)
    {
        foreach (string line in UsageLines)
        {
            writer.WriteLine(line);
        }
        foreach (Option opt in m_options)
        {
            // Syntax is padded to 9 columns and the long name to 15, so descriptions line up while
            // both fit.
            writer.WriteLine("  {0,-9} --{1,-15} {2}", opt.Syntax, opt.Name, opt.Description);
        }
        foreach (string line in UsageLinesAfter)
        {
            writer.WriteLine(line);
        }
    }

} // class

} // namespace

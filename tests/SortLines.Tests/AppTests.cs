/*
 * Tests the sorting program end to end by running Enter on a new instance with the console's
 * input, output and error replaced by in-memory streams, then checking the return code and
 * captured text. Sorting under options, output files, file patterns, help and argument mistakes
 * are all checked through that one helper.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace Shell.NET.SortLines.Tests
{

/// <summary>
/// Runs App as the program does, with the console's streams set.
/// </summary>
public class AppTests : App
{

    /// <summary>
    /// Console.SetIn, SetOut and SetError are process-wide and are not restored, so each call
    /// replaces the previous test's streams; carriage returns are stripped so expected text can use
    /// \n alone.
    /// </summary>
    private static int Run(string input, out string output, out string error, params string[] args)
    {
        StringWriter outWriter = new StringWriter(), errWriter = new StringWriter();
        Console.SetIn(new StringReader(input));
        Console.SetOut(outWriter);
        Console.SetError(errWriter);
        int rc = new AppTests().Enter(args);
        output = outWriter.ToString().Replace("\r", "");
        error = errWriter.ToString();
        return rc;
    }

    [Theory]
    [InlineData("pear apple pear", "apple pear", "-u")]
    [InlineData("pear apple pear", "pear pear apple", "-r")]
    [InlineData("b C a", "C a b")]
    [InlineData("b C a", "a b C", "-C")]
    [InlineData("Abc abc", "Abc Abc", "-C")]
    [InlineData("__b a", "a __b", "-b")]
    [InlineData("a_c ab", "ab a_c", "-s")]
    [InlineData("w_x_b w_y_a", "w_y_a w_x_b", "-2")]
    [InlineData("xxb yya", "yya xxb", "+2")]
    [InlineData("b a", "b b", "+9")]
    public void SortsStdinUnderOptions(string input, string expected, params string[] args)
    {
        // Test data uses a space for each line break and an underscore for each space, so "w_x_b
        // w_y_a" is the two lines "w x b" and "w y a".
        Assert.Equal(0, Run(input.Replace(' ', '\n').Replace('_', ' '), out string output, out _, args));
        Assert.Equal(expected.Replace(' ', '\n').Replace('_', ' ') + "\n", output);
    }

    [Fact]
    public void WritesOutputFile()
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "x\n");
        Run("\u00e9", out _, out _, "-o", file);
        // The result is expected after the existing x line, and é, with no -e given, is expected
        // to come out as ?.
        Assert.Equal("x\n?\n", File.ReadAllText(file));
        Run("b\na", out _, out _, "-w", "-e", "utf-16", "-o", file);
        // In UTF-16 the four chars of "a\nb\n" take 8 bytes after the byte order mark, so this
        // length shows that -w dropped the earlier content.
        Assert.Equal(Encoding.Unicode.GetPreamble().Length + 8, new FileInfo(file).Length);
        Assert.Equal("a\nb\n", File.ReadAllText(file, Encoding.Unicode));
    }

    [Fact]
    public void SortsMatchedFilesAsOne()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(dir, "logs"));
        File.WriteAllText(Path.Combine(dir, "a.txt"), "pear\nfig\n");
        File.WriteAllText(Path.Combine(dir, "logs", "x.log"), "apple\n");
        // y.log is written as UTF-16 with a byte order mark, so sorting it together with the UTF-8
        // files checks that each input's encoding is detected.
        File.WriteAllText(Path.Combine(dir, "logs", "y.log"), "kiwi\n", Encoding.Unicode);
        Run("", out string output, out _, Path.Combine(dir, "a.txt"), Path.Combine(dir, "logs", "*.log"));
        Assert.Equal("apple\nfig\nkiwi\npear\n", output);
    }

    [Fact]
    public void PrintsUsageOnHelp()
    {
        Assert.NotEqual(0, Run("", out string output, out _, "-?"));
        Assert.StartsWith("usage: SortLines", output);
        Assert.Contains("+number", output);
        Assert.Contains("Notes:", output);
    }

    [Theory]
    [InlineData(false, "+x")]
    [InlineData(true, "-Z")]
    [InlineData(true, "-o")]
    [InlineData(false, "nosuch/*.log")]
    public void ReportsMistakes(bool usage, params string[] args)
    {
        // Every parse error prints usage to stderr, so the cases expecting none, +x and a pattern
        // whose directory is missing, must fail later, in Enter's catch, as one error line;
        // nothing may reach stdout.
        Assert.NotEqual(0, Run("a", out string output, out string error, args));
        Assert.Empty(output);
        Assert.Equal(usage, error.Contains("usage:"));
        Assert.Equal(usage, error.Trim().Contains('\n'));
    }

} // class

} // namespace

using System;
using System.Collections;
using System.IO;

namespace LR.IO
{

/// <summary>
/// Lists the files that a set of patterns match, each pattern's in name order.
/// </summary>
public class DirectoryScanner
{

    private string[] m_fileNames;

    public DirectoryScanner(string[] patterns)
    {
        ArrayList fileNames = new ArrayList();
        foreach (string pattern in patterns)
        {
            if (pattern.IndexOfAny(new char[] { '*', '?' }) < 0)
            {
                // A pattern that names a file gives that file, so a missing one is reported when opened.
                fileNames.Add(pattern);
                continue;
            }
            string dir = Path.GetDirectoryName(pattern);
            string[] files = Directory.GetFiles(dir == string.Empty ? "." : dir, Path.GetFileName(pattern));
            Array.Sort(files, StringComparer.Ordinal);
            fileNames.AddRange(files);
        }
        m_fileNames = (string[]) fileNames.ToArray(typeof(string));
    }

    public string[] FileNames
    {
        get { return m_fileNames; }
    }

} // class

} // namespace

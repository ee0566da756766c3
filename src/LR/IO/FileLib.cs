using System.IO;
using System.Text;

namespace LR.IO
{

/// <summary>
/// File helpers.
/// </summary>
public class FileLib
{

    /// <summary>
    /// Opens a text file in the encoding that its byte order mark names, UTF-8 when it has none.
    /// </summary>
    public static TextReader OpenTextFileForRead(string fileName)
    {
        return new StreamReader(fileName, Encoding.UTF8, true);
    }

} // class

} // namespace

/*
 * Logs a message to error.txt, replacing what the file held, so only the latest message survives;
 * a failed write is stored in the static e and never thrown. The handler parameter hides the
 * static messages field, so only the constructor changes what info returns.
 */
using System;
using System.IO;
using System.Text;

namespace Diyo
{
internal class Error
{
    const bool NO_APPENDING = false;
    static string     messages = "";

    static Exception e;

    public static void handler(string messages)
    {
        try
        {
        StreamWriter sw  = new StreamWriter("error.txt", NO_APPENDING, Encoding.Default);
        sw.WriteLine(messages);
        sw.Close();
        }
        catch (IOException f1)
        {
        e = f1;
        }
        catch (Exception f2)
        {
        e = f2;
        }
    }

    public              Error(string m)
    {
    messages = m;
    handler(messages);
    }

    public string       info()
    {
    string temporary = messages;
    temporary += " | ";
    temporary += e == null ? "" : e.ToString();

    return temporary;
    }
}
}

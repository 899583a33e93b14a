/*
 * Looks through the entries of the Path environment variable for a file with a given name. It
 * returns the first candidate that can be opened for reading, or an empty string when none opens,
 * and keeps the exception from the last failed open for info.
 */
using System;
using System.IO;

namespace Diyo
{
internal class CommandPath
{
    const int    FIELD_COUNT = 3072;
    const string EMPTY       = "";

    Exception e;
    string    line;

    bool openClose(string fileName)
    {
        bool result = true;
        try
        {
        Stream i_stream = File.OpenRead(fileName);
        i_stream.Close();
        }
        catch (IOException i)
        {
        result = false;
        e = i;
        }
        catch (Exception h)
        {
        result = false;
        e = h;
        }
        return result;
    }
    public CommandPath()
    {
        // Path is read once here, so later changes to the environment are not seen by this
        // instance.
        line = Environment.GetEnvironmentVariable("Path");
    }
    public string info()
    {
        return e.ToString();
    }
    public string pathName(string extra)
    {
        FieldsList fl       = new FieldsList();
        Dividing   dividing = new Dividing(fl, ';');

        // The returned count bounds the loop below, so entries of fl past it are never tried.
        int    count     = dividing.complementing_fields_list(line, extra, '\\');
        string candidate = EMPTY;

        for (int k = 0; k < count; k++)
            {
            candidate = fl.fieldsList(k);
            if (openClose(candidate))
                return candidate;
            }
        return EMPTY;
    }
}
}

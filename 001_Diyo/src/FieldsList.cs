/*
 * Wraps a fixed array of 3072 strings. An index outside 0 to 3071 is logged rather than thrown:
 * the getter then returns an empty string and the setter stores nothing. A slot that was never set
 * reads as null.
 */
using System;

namespace Diyo
{
class FieldsList
{
    const int FIELD_COUNT = 3072;
    const string EMPTY = "";
    public FieldsList()
    {
        fields_list  = new string[FIELD_COUNT];
    }
    public string fieldsList(int i)
    {
        string temporal = EMPTY;
        try
            {
            temporal = fields_list[i];
            }
        catch (IndexOutOfRangeException e)
            {
            Error.handler(e.ToString());
            }
        return temporal;
    }
    public void fieldsList(string s, int i)
    {
        try
            {
            fields_list[i] = s;
            }
        catch (IndexOutOfRangeException e)
            {
            Error.handler(e.ToString());
            }
    }

    private string[] fields_list;
}
}

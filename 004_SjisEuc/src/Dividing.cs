namespace SjisEuc
{
/// <summary>
/// Splits a line at the separator into a FieldsList, counted from slot 0.
/// </summary>
internal class Dividing
{
    FieldsList fields_list;
    char       separator;

    public Dividing(FieldsList fl, char s)
    {
        fields_list = fl;
        separator   = s;
    }
    /// <summary>
    /// Puts each entry of line, followed by joiner and extra, into the list and returns how many
    /// there are. A null or empty line, such as an unset Path, gives 0.
    /// </summary>
    public int complementing_fields_list(string line, string extra, char joiner)
    {
        if (line == null || line.Length == 0)
            return 0;

        string[] entries = line.Split(separator);
        for (int k = 0; k < entries.Length; k++)
            {
            fields_list.fieldsList(entries[k] + joiner + extra, k);
            }
        return entries.Length;
    }
}
}

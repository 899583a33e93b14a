/*
 * Holds one normal/substitute character pair and a flag that starts as given and is cleared by
 * sure. After sure, editManyRecords skips the pair.
 */
namespace Diyo
{
internal class NormalSubstitute
{
    bool   please_check;
    string normal;
    string substitute;

    public bool pleaseCheck()
        {
        return please_check;
        }

    public NormalSubstitute(string n, string s, bool p)
    {
    normal     = n;
    substitute = s;
    please_check = p;
    }

    public string normalCharacter()
    {
    return normal;
    }

    public string substituteCharacter()
    {
    return substitute;
    }
    
    public void   sure()
    {
    please_check = false;
    }
}

}

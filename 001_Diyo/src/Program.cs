/*
 * Gathers settings from the defaults, then from AcquireFromText, then from the command-line
 * switches. It builds a SearchTable, runs one edit, and exits with 0 on success or 1 on failure.
 * Later sources override earlier ones, and switches are read left to right, so a later switch
 * wins.
 */
using System;
using System.Text;

namespace Diyo
{
internal class Program
{
    static void Main(string[] args)
    {
        // Code page 932, which Editing asks for by number, is only available once this provider is
        // registered.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        const bool   NO_PATH      = false;
        const bool   NOT_REMOVING = false;

        bool list_follows     = false;
        bool no_path          = NO_PATH;
        bool selected_directory_has_priority = false;
        bool which_table      = false;

        Guide    guide = new Guide();

        int      value;

        string   binary_name           = "MS932~EUC-JP.bin";
        string   file_name             = "MS932~EUC-JP.bin";
        string   substitute_character  = "廿";
        string   substitutes_list      = "";
        string   tmp_flag              = "";
        string   normal_character      = "⑳";
        // After acquiring runs, each local below is overwritten by the matching getter. Only
        // list_follows and the priority flag are left to the switches alone.
        AcquireFromText acquireFromText 
                      = new AcquireFromText
                          ("setting.txt", 
                           file_name,
                           binary_name, 
                           normal_character,
                           substitute_character,
                           substitutes_list,
                           no_path,
                           which_table);
        acquireFromText.acquiring();
        file_name            = acquireFromText.fileName();
        binary_name          = acquireFromText.newName();
        normal_character     = acquireFromText.normalCharacter();
        substitute_character = acquireFromText.substituteCharacter();
        substitutes_list     = acquireFromText.substitutesList();
        no_path              = acquireFromText.noSearching();
        which_table          = acquireFromText.whichTable();

        // Each argument is a switch, a switch with a character glued on, or a plain value. A
        // continue inside the switch continues the foreach, so only arguments that reach the
        // bottom are taken as values. The one right after -f becomes the substitutes list, and any
        // other becomes the output name, unknown switches such as -x included.
        foreach (string a_line_of_codes in args)
            {
            switch (a_line_of_codes) 
                {
                case "-q":
                    selected_directory_has_priority = true;
                    continue;
                case "-d":
                    no_path         = true;
                    continue;
                case "-w-":
                    which_table     = false;
                    continue;
                case "-f":
                    list_follows = true;
                    continue;
                case "-d-":
                    no_path         = NO_PATH;
                    continue;
                // -VC and the bare character switches print the guide and end the process with its
                // return value, so later arguments are never read.
                case "-VC":
                    value   = guide.versionGuide(1.03, true);
                    System.Environment.Exit(value);
                    continue;
                // A character switch with no character after it shows the usage.
                case "-a":
                case "-e":
                case "-k":
                case "-s":
                case "-V":
                    value   = guide.versionGuide(1.03, false);
                    System.Environment.Exit(value);
                    continue;
                case "-w":
                    which_table = true;
                    continue;
                default:
                    // Takes at most two characters, so a one-character argument does not throw.
                    tmp_flag    = a_line_of_codes.Substring(0, Math.Min(2, a_line_of_codes.Length));
                    switch (tmp_flag)
                        {
                        case "-a":
                        case "-e":
                            // Only the third character is used, so -e廿x sets the substitute to 廿.
                            // A character switch also cancels a pending -f.
                            substitute_character 
                                        = a_line_of_codes.Substring(2, 1);
                            list_follows = false;
                            continue;
                        case "-k":
                        case "-s":
                            normal_character 
                                        = a_line_of_codes.Substring(2, 1);
                            list_follows = false;
                            continue;
                        default:
                            break;
                        }
                    break;
                }
            if (list_follows)
                {
                    substitutes_list = a_line_of_codes;
                    list_follows = false;
                }
            else
                    binary_name = a_line_of_codes;
            }

        Editing edit = new Editing();
        SearchTable s = new SearchTable(binary_name, no_path,
                                        selected_directory_has_priority, which_table);
        // A non-empty list selects editManyRecords, and the single pair is then ignored. Both
        // calls pass NOT_REMOVING, which is false, so the temporary file is deleted after a
        // successful copy.
        bool      operation 
                   = substitutes_list.Length == 0 
                   ? edit.editRecord(s, normal_character, 
                                 substitute_character, binary_name, NOT_REMOVING)
                   : edit.editManyRecords(s, substitutes_list, 
                                                      binary_name, NOT_REMOVING);
        value     = operation ? 0 : 1;
        Environment.Exit(value);
    }
}
}

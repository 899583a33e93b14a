/*
 * Gathers settings in three layers: built-in defaults, then the settings file sete.txt through
 * AcquireFromText, then command-line switches, with each layer overriding the one before. The
 * result goes into a SearchTable and selects a worker: StandardInput when no input file name is
 * known, otherwise Regulate. For Regulate, the line-ending, binary-file and skipping flags choose
 * which method runs. The worker's return value becomes the process exit code.
 */
using System;
using System.Text;

namespace SjisEuc
{
    class Program
    {
        static void Main(String[] args)
        {
            // Must run before any GetEncoding(932) call, such as those in AcquireFromText and
            // OpenClose, because .NET Core only provides that code page after this provider is
            // registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            bool carriage_return = false;
            // Only -a sets this flag, because the settings file has no line for it.
            bool selected_directory_has_priority = false;
            bool identical_time = false;
            bool no_removing = false;
            bool no_searching = false;
            bool produce_binary_file = false;
            bool skip_control_characters = false;
            // Stays true until the first argument that is not a switch has been taken as the input
            // file.
            bool file_expected = true;
            bool which_table = false;

            Guide guide = new Guide();
            int exit_code = 0;

            // These are used when sete.txt is missing or shorter than the line that would replace
            // them: its first line is the table file, the second the input and the third the
            // output.
            String binary_name = "MS932~EUC-JP.bin";
            String new_name = "SjisEuc.txt";
            String text_name = "";

            String parametersText = "sete.txt";
            AcquireFromText acquireFromText = new AcquireFromText(
                parametersText,
                binary_name,
                text_name,
                new_name,
                carriage_return,
                identical_time,
                no_removing,
                no_searching,
                produce_binary_file,
                skip_control_characters,
                which_table
                );

            // Whether or not the file was read, the getters below return values: the defaults
            // passed in for anything the file did not set.
            acquireFromText.acquiring();
            binary_name = acquireFromText.binaryName();
            new_name = acquireFromText.newName();
            text_name = acquireFromText.textName();
            carriage_return = acquireFromText.carriageReturn();
            identical_time = acquireFromText.identicalTime();
            no_removing = acquireFromText.noRemoving();
            no_searching = acquireFromText.noSearching();
            produce_binary_file = acquireFromText.produceBinary();
            skip_control_characters = acquireFromText.skipping();
            which_table = acquireFromText.whichTable();

            // Arguments are applied left to right, so the last of two conflicting switches wins:
            // "-L -CRLF" leaves carriage_return true. No switch clears produce_binary_file,
            // no_removing or selected_directory_has_priority once the settings file or an earlier
            // argument has set them.
            foreach (String s in args)
            {
                switch (s)
                {
                    case "-a":
                        selected_directory_has_priority = true;
                        break;

                    case "-CRLF":
                        carriage_return = true;
                        break;

                    case "-t-":
                        identical_time = false;
                        break;

                    // -L- sets carriage_return just as -CRLF does, while -L and -LF clear it.
                    case "-L-":
                        carriage_return = true;
                        break;

                    case "-y":
                        no_removing = true;
                        break;

                    case "-d":
                        no_searching = true;
                        break;

                    case "-w-":
                        which_table = false;
                        break;

                    case "-t":
                        identical_time = true;
                        break;

                    case "-LF":
                        carriage_return = false;
                        break;

                    case "-L":
                        carriage_return = false;
                        break;

                    case "-s-":
                        skip_control_characters = false;
                        break;

                    case "-d-":
                        no_searching = false;
                        break;

                    case "-s":
                        skip_control_characters = true;
                        break;

                    case "-b":
                        produce_binary_file = true;
                        break;

                    // Environment.Exit ends the process here, so arguments after -V or -VC are
                    // ignored and no conversion runs.
                    case "-V":
                        int versionExit = guide.versionGuide(1.04, false);
                        System.Environment.Exit(versionExit);
                        break;

                    case "-VC":
                        int versionCommentsExit = guide.versionGuide(1.04, true);
                        System.Environment.Exit(versionCommentsExit);
                        break;

                    case "-w":
                        which_table = true;
                        break;

                    default:
                        // Any argument not matched above, including an unknown switch such as
                        // "-x", is taken as a file name. The first becomes the input and each
                        // later one replaces new_name, so "a.txt b.txt c.txt" gives input a.txt
                        // and output c.txt.
                        if (file_expected == true)
                        {
                            text_name = s;
                            file_expected = false;
                        }
                        else
                        {
                            new_name = s;
                        }
                        break;
                }
            }

            // binary_name, from the defaults, sete.txt or neither switch, is handed over as the
            // table name.
            SearchTable searchTable = new SearchTable(
                binary_name,
                no_searching,
                selected_directory_has_priority,
                which_table
                );

            // An empty text_name, from neither the settings file nor the command line, means the
            // data comes through standard input and output.
            if (text_name.Length == 0)
            {

                StandardInput standardInput = new StandardInput(
                        searchTable
                    );
                if (skip_control_characters)
                {
                    exit_code = standardInput.standard_input_output_skipping();
                }
                else
                {
                    exit_code = standardInput.standard_input_output();
                }
            }

            else
            {
                Regulate regulate = new Regulate(
                    searchTable,
                    text_name
                    );
                // When identical_time is set, these two calls run on text_name, with no_removing
                // passed through, before any conversion starts.
                if (identical_time == true)
                {
                    regulate.produceBinaryFile(text_name, false);
                    regulate.renameBinaryFile(text_name, no_removing);
                }

                // Three flags pick one of eight calls: carriage_return chooses the _CRLF or plain
                // methods, produce_binary_file chooses the target name, and
                // skip_control_characters chooses the skipping or reading method.
                if (carriage_return == true)
                {
                    if (produce_binary_file == true)
                    {
                        if (skip_control_characters == true)
                        {
                            // With -b the result is written to binary.tmp and then renamed to
                            // new_name; no_removing decides whether binary.tmp is kept.
                            exit_code = regulate.skippingControlCharactersToProduceEUC_CRLF("binary.tmp");
                        }
                        else
                        {
                            exit_code = regulate.readingToProduceEUC_CRLF("binary.tmp");
                        }
                        regulate.renameBinaryFile(new_name, no_removing);
                    }
                    else
                    {
                        if (skip_control_characters == true)
                        {
                            exit_code = regulate.skippingControlCharactersToProduceEUC_CRLF(new_name);
                        }
                        else
                        {
                            exit_code = regulate.readingToProduceEUC_CRLF(new_name);
                        }
                    }
                }

                else
                {
                    if (produce_binary_file == true)
                    {
                        if (skip_control_characters == true)
                        {
                            exit_code = regulate.skippingControlCharactersToProduceEUC("binary.tmp");
                        }
                        else
                        {
                            exit_code = regulate.readingToProduceEUC("binary.tmp");
                        }
                        regulate.renameBinaryFile(new_name, no_removing);
                    }
                    else
                    {
                        if (skip_control_characters == true)
                        {
                            exit_code = regulate.skippingControlCharactersToProduceEUC(new_name);
                        }
                        else
                        {
                            exit_code = regulate.readingToProduceEUC(new_name);
                        }
                    }
                }
            }

            // Every branch above assigns exit_code, so the process ends with the worker's result;
            // the value 1 from Guide is only reached through -V and -VC.
            System.Environment.Exit(exit_code);
        }
    }
}

/*
 * Finds the first candidate path, built from the Path environment variable, that opens for
 * reading. The constructor captures Path once. pathName hands it to Dividing with ';', the extra
 * name and '\\', tries the resulting entries in order, and returns the first that opens, or EMPTY
 * when none does. Each failed open is kept in e for info to report.
 */
using System;
using System.IO;

namespace SjisEuc
{
    class CommandPath
    {
        private const int FIELD_COUNT = 3072;

        private const String EMPTY = "";

        /// <summary>
        /// Holds the exception from the latest failed open, even when a later candidate succeeded.
        /// It starts null, so info needs a failure to have happened first.
        /// </summary>
        private Exception e;

        private String line;

        private bool openClose(String fileName)
        {
            bool result = true;
            try
            {
                Stream st = File.OpenRead(fileName);
                st.Close();
            }
            catch (IOException i)
            {
                result = false;
                e = i;
            }
            catch (Exception i)
            {
                result = false;
                e = i;
            }
            return result;
        }

        public CommandPath()
        {
            /*  Case doesn't matter.  "PATH" is also OK. */
            line = Environment.GetEnvironmentVariable("Path");
        }

        public String info()
        {
            return e.ToString();
        }

        public String pathName(String extra)
        {
            FieldsList fieldsList = new FieldsList();
            Dividing dividing = new Dividing(fieldsList, ';');
            /* Extra complemented */
            int j = dividing.complementing_fields_list(line, extra, '\\');
            String fileName = EMPTY;
            for (int i = 0; i < j; i++)
            {
                fileName = fieldsList.fieldsList(i);
                if (openClose(fileName))
                {
                    return fileName;
                }
            }
            return EMPTY;
        }
    }
}

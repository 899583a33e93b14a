/*
 * Copies a text file line by line into a new file, handing each line and the stored field settings
 * to Dividing and writing what its unite call returns. The constructor fixes the input name,
 * encoding and field settings, and reading then takes the output name and returns 0, or 1 after an
 * IOException.
 */
using System;
using System.IO;
using System.Text;

namespace Narfi
{
    class SelectFields
    {
        const Boolean NO_APPENDING = false;
        const int ERROR_CODE = 1;

        private Boolean removeSeparators;
        private char separator;
        Encoding encoded;
        private int fieldCount;
        private String bits;
        private String fileName;

        /// <summary>
        /// The output file is created or overwritten, never appended to, and both files use the
        /// same encoding. Only IOException is caught here.
        /// </summary>
        public int reading(String newName)
        {
            Dividing dividing;
            int returning = 0;

            try
            {
                String line;
                using StreamWriter outList = new StreamWriter(newName, NO_APPENDING, encoded);
                StreamReader inList = new StreamReader(fileName, encoded);
                while ((line = inList.ReadLine()) != null)
                {
                    dividing = new Dividing(line, bits, fieldCount, separator, removeSeparators);
                    outList.WriteLine(dividing.unite());
                }
                outList.Close();
                inList.Close();
            }
            catch (IOException e)
            {
                // The input file name goes to standard error ahead of the exception details.
                Console.Error.WriteLine(fileName);
                Error.handler(e.ToString());
                returning = ERROR_CODE;
            }
            return returning;
        }

        public SelectFields(Encoding calcode, String names, 
            String theBits, int count, char sepa, Boolean strip)
        {
            bits = theBits;
            encoded = calcode;
            fileName = names;
            fieldCount = count;
            removeSeparators = strip;
            separator = sepa;
        }
    }
}

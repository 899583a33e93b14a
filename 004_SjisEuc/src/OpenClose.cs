/*
 * Checks that a file can be created for writing or opened for reading, and remembers the name that
 * passed. With write true it deletes and recreates the file and stores the name in new_name, or on
 * failure stores the constructor's suggested name there. With write false it opens the file as
 * code page 932 text and stores the name in readable_file.
 */
using System;
using System.IO;
using System.Text;

namespace SjisEuc
{
    class OpenClose
    {

        private String readable_file;
        private String new_name;
        private String suggested_name;

        public OpenClose(String s)
        {
            this.suggested_name = s;
        }

        public bool openClose(String file_name, bool write)
        {
            bool result = true;
            Encoding encoding = Encoding.GetEncoding(932);

            if (write == true)
            {
                try
                {
                    // The check leaves an empty file behind, so any earlier contents are lost.
                    // File.Delete does not throw when the file is absent.
                    File.Delete(file_name);
                    Stream sw = File.OpenWrite(file_name);
                    new_name = file_name;
                    sw.Close();
                }
                catch (IOException e)
                {
                    Error.handler(e.ToString());
                    result = false;
                    new_name = suggested_name;
                }
                catch (Exception e)
                {
                    Error.handler(e.ToString());
                    result = false;
                    new_name = suggested_name;
                }
            }
            else
            {
                try
                {
                    StreamReader sr = new StreamReader(file_name, encoding);
                    readable_file = file_name;
                    sr.Close();
                }
                catch (IOException e)
                {
                    Error.handler(e.ToString());
                    result = false;
                    // A failed read check never returns false. It reports the error and throws a
                    // new Exception naming the file, so callers must catch it.
                    throw new Exception("StreamReader() error:" + file_name);
                }
                catch (Exception e)
                {
                    Error.handler(e.ToString());
                    result = false;
                    throw new Exception("StreamReader() error:" + file_name);
                }
            }
            return result;
        }

        public String readable()
        {
            return readable_file;
        }

        public String newName()
        {
            return new_name;
        }
    }
}

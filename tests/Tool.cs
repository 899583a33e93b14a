/*
 * Runs a built tool dll through dotnet in its own folder, feeding optional standard input. It
 * keeps standard output as bytes, standard error as text and the exit code. A module initializer
 * registers the code page encodings the tests rely on and deletes the shared temporary root when
 * the process exits. Each Run overwrites Code, Output and Errors, so tests read them after every
 * call while files in the folder carry over between runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace Tests
{
    /// <summary>
    /// Starts a tool's built dll as its own process in a fresh temporary folder, the way a user
    /// runs it, and keeps what it printed and its exit code.
    /// </summary>
    sealed class Tool
    {
        public const string TABLE = "MS932~EUC-JP.bin";
        public const string KANA  = "Hankaku~Zenkaku_katakana.bin";

        /// <summary>
        /// Code page 932 and euc-jp are only available once Register has added the code pages
        /// provider.
        /// </summary>
        public static Encoding Sjis => Encoding.GetEncoding(932);
        public static Encoding Euc  => Encoding.GetEncoding("euc-jp");

        /// <summary>
        /// The process id keeps concurrent test processes from sharing one root.
        /// </summary>
        static readonly string Root = Path.Combine(Path.GetTempPath(), "jt-" + Environment.ProcessId);

        readonly string dll;
        public readonly string Folder;
        /// <summary>
        /// When null, the tool inherits the test process's locale.
        /// </summary>
        string charset;
        public int    Code;
        public byte[] Output;
        public string Errors;

        [ModuleInitializer]
        internal static void Register()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // The recursive delete removes every tool folder made during the run.
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(Root, true);
        }

        public Tool(string name, params string[] tables)
        {
            // The tool's dll and its table files are expected in the test's own output folder.
            dll    = Path.Combine(AppContext.BaseDirectory, name + ".dll");
            // A new GUID folder per Tool means each test starts with only the tables passed in and
            // whatever it writes.
            Folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            foreach (string table in tables)
                File.Copy(Path.Combine(AppContext.BaseDirectory, table), Path.Combine(Folder, table));
        }

        public string PathOf(string name) => Path.Combine(Folder, name);
        public byte[] Read(string name) => File.ReadAllBytes(PathOf(name));
        public bool Has(string name) => File.Exists(PathOf(name));
        public void Write(string name, byte[] bytes) => File.WriteAllBytes(PathOf(name), bytes);
        public void Write(string name, string text, Encoding encoding) => Write(name, encoding.GetBytes(text));
        public string Text => Encoding.UTF8.GetString(Output);

        /// <summary>
        /// Standard input and output take the locale's character set, such as SJIS.
        /// </summary>
        public Tool In(string charset)
        {
            this.charset = charset;
            return this;
        }

        /// <summary>
        /// Runs the tool with the arguments, feeding input to standard input when given.
        /// </summary>
        public Tool Run(byte[] input, params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = Folder };
            start.ArgumentList.Add(dll);
            foreach (string a in args) start.ArgumentList.Add(a);
            // The tools pick the character set for standard input and output from LC_ALL.
            if (charset != null) start.Environment["LC_ALL"] = "ja_JP." + charset;
            start.RedirectStandardInput  = true;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError  = true;
            // Error text is decoded as UTF-8 whatever charset was chosen.
            start.StandardErrorEncoding  = Encoding.UTF8;
            using Process p = Process.Start(start);
            var output = new MemoryStream();
            // Both readers start before input is written, so a tool that fills its output pipe
            // while its input is still being fed cannot stall the run.
            Task copy  = p.StandardOutput.BaseStream.CopyToAsync(output);
            Task<string> errors = p.StandardError.ReadToEndAsync();
            if (input != null) p.StandardInput.BaseStream.Write(input);
            // Closing standard input even when nothing was sent gives the tool end of input, so it
            // does not wait.
            p.StandardInput.Close();
            p.WaitForExit();
            // Waiting on the copy after exit makes sure the last output bytes are in the buffer
            // before ToArray.
            copy.Wait();
            Output = output.ToArray();
            Errors = errors.Result;
            Code   = p.ExitCode;
            return this;
        }

        public Tool Run(params string[] args) => Run(null, args);
    }
}

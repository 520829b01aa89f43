using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace GooDocsOrganizer.Tests
{
    /// <summary>
    /// The stand-in phone as its own program: each run starts the app on it, types the lines and
    /// gives back what it printed. The phone's data folder stays until the test drops it, so a
    /// second run is a restart of the same phone.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "goodocs-test-" + Guid.NewGuid().ToString("N"));
        public readonly Dictionary<string, string> Environment = new Dictionary<string, string>();

        static string FindRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "GooDocsOrganizer.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public string Run(params string[] lines)
        {
            using var process = Open(lines);
            return Finish(process);
        }

        /// <summary>
        /// Starts the phone on the lines and leaves it running; Printed gives what it printed so far.
        /// </summary>
        public Process Open(params string[] lines)
        {
            // tests/GooDocsOrganizer.Tests/bin/CONFIGURATION/net10.0/
            var configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
            var start = new ProcessStartInfo("dotnet", Path.Combine(Root, "stubs", "Phone", "bin", configuration, "net10.0", "Phone.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["XDG_DATA_HOME"] = DataFolder;
            foreach (var pair in Environment)
                start.Environment[pair.Key] = pair.Value;
            var process = Process.Start(start);
            printed[process] = new StringBuilder();
            process.OutputDataReceived += (s, e) => { lock (printed[process]) printed[process].Append(e.Data).Append('\n'); };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            foreach (var line in lines)
                process.StandardInput.WriteLine(line);
            return process;
        }

        readonly Dictionary<Process, StringBuilder> printed = new Dictionary<Process, StringBuilder>();

        public string Printed(Process process)
        {
            lock (printed[process])
                return printed[process].ToString();
        }

        /// <summary>
        /// Types the lines, quits the phone and gives all it printed.
        /// </summary>
        public string Finish(Process process, params string[] lines)
        {
            foreach (var line in lines)
                process.StandardInput.WriteLine(line);
            process.StandardInput.WriteLine("quit");
            process.WaitForExit();
            return Printed(process);
        }

        public void Dispose()
        {
            if (Directory.Exists(DataFolder))
                Directory.Delete(DataFolder, true);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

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
            using var process = Process.Start(start);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            foreach (var line in lines)
                process.StandardInput.WriteLine(line);
            process.StandardInput.WriteLine("quit");
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        public void Dispose()
        {
            if (Directory.Exists(DataFolder))
                Directory.Delete(DataFolder, true);
        }
    }
}

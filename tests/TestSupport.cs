using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// The tests change the working directory and drive forms: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FA_Analysis_Tool.Tests
{
    internal static class TestSupport
    {
        public static String Root([CallerFilePath] String file = "")
        {
            return Path.GetDirectoryName(Path.GetDirectoryName(file));
        }

        /// <summary>
        /// A literal of frmMain.cs, read from its source so that the tests use the program's own paths.
        /// </summary>
        public static String MainFormLiteral(String pattern)
        {
            return Regex.Match(File.ReadAllText(Path.Combine(Root(), "src", "frmMain.cs")), pattern).Groups[1].Value;
        }

        /// <summary>
        /// Makes a new empty working directory with the connections folder that frmMain reads.
        /// </summary>
        public static String NewWorkingDirectory()
        {
            String directory = Path.Combine(Path.GetTempPath(), "FA_Analysis_Tool.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            Environment.CurrentDirectory = directory;
            Directory.CreateDirectory(ConnectionsFolder);
            return directory;
        }

        public static String ConnectionsFolder
        {
            get { return MainFormLiteral("string sPath = @\"([^\"]+)\""); }
        }

        public static String WriteConnection(String name, String connectionString)
        {
            String path = Path.Combine(ConnectionsFolder, name + ".xml");
            File.WriteAllText(path, "<?xml version=\"1.0\"?>\n<ArrayOfConnectionData><ConnectionData><ConnectionString>" +
                connectionString + "</ConnectionString></ConnectionData></ArrayOfConnectionData>");
            return path;
        }

        /// <summary>
        /// The text lines of an uncompressed PDF, in order.
        /// </summary>
        public static List<String> PdfLines(String fileName)
        {
            List<String> lines = new List<String>();
            String pdf = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(fileName));
            foreach (Match match in Regex.Matches(pdf, @"\(((?:\\.|[^\\)])*)\) Tj"))
            { lines.Add(Regex.Replace(match.Groups[1].Value, @"\\(.)", "$1")); }
            return lines;
        }
    }

    /// <summary>
    /// The SQL Server stand-in of stubs/ with its sample data, on a free port of 127.0.0.1.
    /// </summary>
    public sealed class StandInDatabase : IDisposable
    {
        private readonly Process mProcess;

        public StandInDatabase()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            String configuration = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;
            String standIn = Path.Combine(TestSupport.Root(), "stubs", "SqlServerStandIn");
            mProcess = Process.Start(new ProcessStartInfo("dotnet",
                $"\"{Path.Combine(standIn, "bin", configuration, "net10.0", "SqlServerStandIn.dll")}\" {Port} \"{Path.Combine(standIn, "SampleData.sql")}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            String line = mProcess.StandardOutput.ReadLine();
            Assert.StartsWith("Listening", line);
        }

        public int Port { get; }

        public void Dispose()
        {
            mProcess.Kill();
            mProcess.WaitForExit();
        }
    }
}

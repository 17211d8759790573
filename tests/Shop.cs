/*
 * Builds an isolated copy of the program for each test under a unique temp root. The build output,
 * except xunit files, is copied into a program folder that holds the working folder "lavoro", and
 * a data folder sits beside it. The program's ConfigurationManager writes the user, the password
 * and both service URLs on a free loopback port into Settings.xml, then ServiceStandIn.exe can be
 * started on that port with the data folder. Tests start the program from here, read its logs and
 * settings, and reach Scheduler's static members by reflection. Dispose kills both processes and
 * deletes the root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WSValvalixConsole.Tests
{
    /// <summary>
    /// A shop of the test's own: a program folder copied from the build with its working folder "lavoro" and a
    /// Settings.xml for the user F0001, and the service stand-in on a free loopback port with a data folder that
    /// holds that user and one card.
    /// </summary>
    public sealed class Shop : IDisposable
    {
        public const string Card = "2900000000017";
        static readonly string Build = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// The fresh GUID gives each Shop its own root folder.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "shop-" + Guid.NewGuid().ToString("N"));
        readonly Process standIn;
        Process program;

        public Shop(bool service = true, string pwd = "segreta")
        {
            Folder = Directory.CreateDirectory(Path.Combine(root, "program")).FullName;
            Work = Directory.CreateDirectory(Path.Combine(Folder, "lavoro")).FullName;
            Data = Directory.CreateDirectory(Path.Combine(root, "data")).FullName;
            foreach (string file in Directory.GetFiles(Build).Where(f => !Path.GetFileName(f).StartsWith("xunit")))
            {
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            }
            // The service accepts only this user and password. The pwd argument changes
            // Settings.xml alone, so any other value makes access fail.
            File.WriteAllText(Path.Combine(Data, "users.txt"), "F0001;segreta\n");
            File.WriteAllText(Path.Combine(Data, "cards.xml"), "<Cards><Card><CdFidCard>" + Card + "</CdFidCard><CreditBalance>150</CreditBalance>" +
                "<DtModified>20261201</DtModified><IsFidelity>S</IsFidelity><IsSEC>N</IsSEC></Card></Cards>");
            // Port 0 lets the system choose a free port. The listener is stopped at once so
            // ServiceStandIn.exe can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint) free.LocalEndpoint).Port;
            free.Stop();
            Set("userid", "F0001", "pwd", pwd, "WsValvalix", "http://127.0.0.1:" + port + "/TransferFiles.asmx",
                "WsValvalixUpdate", "http://127.0.0.1:" + port + "/UpdateService.asmx");
            if (service)
            {
                standIn = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Build, "ServiceStandIn.exe") + "\" " + port + " \"" + Data + "\"")
                    { UseShellExecute = false, RedirectStandardOutput = true });
                // The constructor blocks until the service process prints its first line of
                // output.
                standIn.StandardOutput.ReadLine();
            }
        }

        public string Folder { get; }

        public string Work { get; }

        public string Data { get; }

        public string Log => Read(Path.Combine(Folder, "ValvalixConsole.log"));

        public string RemoteLog => Read(Path.Combine(Data, "remote.log"));

        /// <summary>Sets keys of the program's Settings.xml through its own ConfigurationManager: key, value, key, value...</summary>
        public void Set(params string[] pairs)
        {
            var settings = new ConfigurationManager.ConfigurationManager(Folder, "Settings.xml");
            // Arguments are read in key/value pairs, so the count must be even.
            for (int i = 0; i < pairs.Length; i += 2)
            {
                settings.AppSettings[pairs[i]] = pairs[i + 1];
            }
            // Asserting Save stops a test from running the program with settings that were never
            // written.
            Assert.True(settings.Save());
        }

        public string Setting(string key) => new ConfigurationManager.ConfigurationManager(Folder, "Settings.xml").AppSettings[key];

        /// <summary>Writes files into the working folder: name, content, name, content...</summary>
        public void Put(params string[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2)
            {
                File.WriteAllText(Path.Combine(Work, pairs[i]), pairs[i + 1]);
            }
        }

        public string Uploaded(string name) => Path.Combine(Data, "F0001", "upload", name);

        /// <summary>Starts the built program in its folder, as its users run it.</summary>
        public Process Start(params string[] args)
        {
            // Every argument is wrapped in quotes, so "-V a,b" stays a single argument. The
            // process is kept so Dispose can kill it.
            program = Process.Start(new ProcessStartInfo("mono", "WSValvalixConsole.exe " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
                { WorkingDirectory = Folder, UseShellExecute = false });
            return program;
        }

        public int Run(params string[] args)
        {
            Process p = Start(args);
            // The wait is capped at 90 seconds, so a program that never exits fails the assertion
            // and the test does not hang.
            Assert.True(p.WaitForExit(90000), "the program did not end");
            return p.ExitCode;
        }

        public static void WaitFor(Func<bool> condition, string what, int seconds = 60)
        {
            // Checks the condition every 250 ms until it holds or the deadline passes, then
            // asserts it one last time.
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !condition() && DateTime.Now < end;)
            {
                Thread.Sleep(250);
            }
            Assert.True(condition(), "waited in vain for " + what);
        }

        /// <summary>
        /// A missing file reads as "", so WaitFor can poll files that are not yet written.
        /// </summary>
        public static string Read(string path) => File.Exists(path) ? File.ReadAllText(path) : "";

        /// <summary>Runs Debian's 7z in a folder and answers what it prints.</summary>
        public string SevenZip(string folder, string args)
        {
            Process p = Process.Start(new ProcessStartInfo("7z", args) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true });
            // All output is read before WaitForExit, so a full output pipe cannot block the child
            // while the test waits.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        /// <summary>A shell script in the program folder, for batch_file.</summary>
        public string Script(string body)
        {
            string script = Path.Combine(Folder, "batch.sh");
            File.WriteAllText(script, "#!/bin/sh\n" + body + "\n");
            // The script gets the execute bit before the program runs it.
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            return script;
        }

        /// <summary>
        /// Finds a static method on Scheduler, public or not, and returns its result. It returns
        /// null for a void method.
        /// </summary>
        public static object Call(string method, params object[] args) =>
            typeof(Scheduler).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).Invoke(null, args);

        /// <summary>
        /// Only non-public static fields are found.
        /// </summary>
        public static FieldInfo Field(string name) => typeof(Scheduler).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);

        public void Dispose()
        {
            // Only processes still running are killed, and each kill is awaited before the folders
            // are deleted.
            foreach (Process p in new[] { program, standIn }.Where(p => p != null && !p.HasExited))
            {
                p.Kill();
                p.WaitForExit();
            }
            Directory.Delete(root, true);
        }
    }
}

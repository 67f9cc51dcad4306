using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Zennefen.Base;

namespace Zennefen.Tests
{
    /// <summary>
    /// A machine of the test's own: an empty registry (MONO_REGISTRY_PATH is private to the test
    /// run), Windows folders in a new temp folder, and helpers to fill both and run DLInstaller.
    /// </summary>
    public class Machine : IDisposable
    {
        public const string RevitCode = "{7346B4A0-1900-0510-0000-705C0D862004}";

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "machine-" + Guid.NewGuid().ToString("N"));
        public static readonly string TestFolder = Path.GetDirectoryName(typeof(Machine).Assembly.Location);

        public Machine()
        {
            DLLogFile.StopLog();
            foreach (RegistryKey root in new[] { Registry.LocalMachine, Registry.ClassesRoot })
            {
                foreach (string name in root.GetSubKeyNames())
                {
                    root.DeleteSubKeyTree(name);
                }
            }

            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("windir", Path.Combine(Folder, "Windows"));
            Environment.SetEnvironmentVariable("COMMONPROGRAMFILES(x86)", Path.Combine(Folder, "CommonFiles"));
            Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Folder, "ProgramData"));
        }

        public void Dispose()
        {
            DLLogFile.StopLog();
            Directory.Delete(Folder, true);
        }

        public static void SetValue(RegistryKey root, string key, string name, object value)
        {
            using (RegistryKey regKey = root.CreateSubKey(key))
            {
                regKey.SetValue(name, value);
            }
        }

        /// <summary>
        /// A file below Folder, with its folders
        /// </summary>
        public string AddFile(string name, string text = "")
        {
            string path = Path.Combine(Folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// An installed application as its setup registers it: the version subkey under
        /// Software\Zennefen, AppFolder and Version under SOFTWARE\ZENNEFEN, and its executable
        /// (the stand-in) in the folder.
        /// </summary>
        public string AddApp(string product, string regKeyName, string exeName, bool x86 = false, string version = "5.12")
        {
            string wow = x86 ? @"Wow6432Node\" : string.Empty;
            string folder = Path.Combine(Folder, regKeyName.Replace('\\', '_')) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            if (exeName != null)
            {
                System.IO.File.Copy(Path.Combine(TestFolder, "AppStub.exe"), folder + exeName);
            }

            Registry.LocalMachine.CreateSubKey(@"Software\" + wow + @"Zennefen\" + product).Close();
            SetValue(Registry.LocalMachine, @"SOFTWARE\" + wow + @"ZENNEFEN\" + regKeyName, "AppFolder", folder);
            SetValue(Registry.LocalMachine, @"SOFTWARE\" + wow + @"ZENNEFEN\" + regKeyName, "Version", version);
            return folder;
        }

        /// <summary>
        /// Register a COM server: ProgID -> CLSID -> LocalServer32 command line
        /// </summary>
        public static void RegisterServer(string progID, string clsid, string commandLine, bool wow = true)
        {
            SetValue(Registry.ClassesRoot, progID + @"\CLSID", string.Empty, clsid);
            SetValue(Registry.ClassesRoot, (wow ? @"Wow6432Node\" : string.Empty) + @"CLSID\" + clsid + @"\LocalServer32", string.Empty, commandLine + " /automation");
        }

        /// <summary>
        /// Build a small assembly, strong-named unless told otherwise
        /// </summary>
        public string BuildAssembly(string path, bool strongName = true)
        {
            string source = AddFile("source.cs", "public class C {}");
            string key = Path.Combine(Folder, "key.snk");
            if (strongName && !System.IO.File.Exists(key))
            {
                Run("sn", "-q -k " + key);
            }

            Run("mcs", string.Format("-target:library -out:{0} {1} {2}", path, strongName ? "-keyfile:" + key : string.Empty, source));
            return path;
        }

        /// <summary>
        /// Run a program, return what it printed
        /// </summary>
        public static string Run(string fileName, string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            using (Process process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// Run DLInstaller.exe as a user starts it
        /// </summary>
        public static string RunInstaller(string arguments)
        {
            return Run("mono", "\"" + Path.Combine(TestFolder, "DLInstaller.exe") + "\" " + arguments);
        }

        public static bool InGac(string name)
        {
            return Run("gacutil", "-l " + name).Contains(name + ", Version=");
        }

        public static string ReadLog(string fileName = "DLInstaller.log")
        {
            return System.IO.File.ReadAllText(Path.Combine(DLRegistry.GetLogsFolder(string.Empty), fileName));
        }

        /// <summary>
        /// Run code of the program with its log open, return the log
        /// </summary>
        public static string Logged(Action action)
        {
            DLLogFile.StartLog("DLInstaller.Tests.log", string.Empty);
            string path = DLLogFile.LogPath;
            action();
            DLLogFile.StopLog();
            return System.IO.File.ReadAllText(path);
        }
    }
}

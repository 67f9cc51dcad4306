/*
 * Runs the diagnostics on a machine prepared through the Machine base class, which sets up
 * registry values, folders, application entries and registered COM servers. The tests check the
 * log text captured by Logged for the lines Analyzer writes. They also check which installation
 * AppTools reports as the active COM server, and that ShowLogFile hands the log file to a program
 * named notepad found on the PATH.
 */
using System.IO;
using Microsoft.Win32;
using Xunit;
using Zennefen.Base;
using Zennefen.Installation;

namespace Zennefen.Tests
{
    public class DiagnosticsTests : Machine
    {
        private const string ExcelTypeLibrary = @"TypeLib\{00020813-0000-0000-C000-000000000046}";

        // Mono looks up a shell-executed program on the PATH of the native environment.
        [System.Runtime.InteropServices.DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);

        [Fact]
        public void DiagnosticsLogTheMachineAndRemoveTheBrokenExcelRegistrationOnAutofix()
        {
            foreach (string view in new[] { @"Software\Microsoft\", @"Software\Wow6432Node\Microsoft\" })
            {
                string ndp = view + @"NET Framework Setup\NDP\v4\Full";
                // The Release and InstallPath values are written into both registry views, so both
                // views hold the same installation.
                SetValue(Registry.LocalMachine, ndp, "Release", 461808);
                SetValue(Registry.LocalMachine, ndp, "InstallPath", Path.Combine(Folder, @"Windows\Microsoft.NET\Framework\v4.0.30319"));
            }
            Directory.CreateDirectory(Path.Combine(Folder, "Windows/Microsoft.NET/Framework/v4.0.30319"));
            Directory.CreateDirectory(Path.Combine(Folder, "Windows/Microsoft.NET/Framework64/v4.0.30319"));
            string office = AddApp("Office", "Office", "EXCEL.EXE");
            RegisterServer("Excel.Application", "{00024500-0000-0000-C000-000000000046}", office + "EXCEL.EXE");
            // Version 1.9 points at a file that AddFile creates and 1.7 at a path under Folder
            // that is never created, so only 1.7 counts as broken.
            SetValue(Registry.ClassesRoot, ExcelTypeLibrary + @"\1.9\0\win32", string.Empty, AddFile("EXCEL19.tlb"));
            SetValue(Registry.ClassesRoot, ExcelTypeLibrary + @"\1.7\0\win32", string.Empty, Path.Combine(Folder, "EXCEL17.tlb"));
            string rfem = AddApp("RFEM", @"RFEM\5\64-bit\", "RFEM64.exe");
            // The executable path is registered in quotes, while the expected log line below shows
            // it without them.
            RegisterServer("RFEM3.Application", "{42CD7732-4536-4050-9247-F2EECE0CD3DA}", "\"" + rfem + "RFEM64.exe\"", wow: false);
            RegisterServer("RFEM5.Application", "{5C397AC7-A317-4EE3-887C-0416236A44B1}", "\"" + rfem + "RFEM64.exe\"");

            string log = Logged(() => Analyzer.Start(false));

            Assert.Contains(".NET Framework 4.7.2 or later", log);
            Assert.Contains("Excel.Application: " + office + "EXCEL.EXE (5.12.3.0)", log);
            Assert.Contains("WARNING: Excel type library 1.7 is registered, but its file does not exist", log);
            Assert.Contains("WARNING: com.sun.star.ServiceManager is not registered", log);
            Assert.Contains("AppName:    RFEM_5_64", log);
            Assert.Contains("Active COM server: yes", log);
            Assert.Contains("RFEM5.Application: " + rfem + "RFEM64.exe (5.12.3.0)", log);
            // The two warnings are the broken Excel 1.7 library and the unregistered OpenOffice
            // server. The missing RSTAB8 server is not counted as a warning.
            Assert.Contains("Errors: 0, Warnings: 2, Exceptions: 0", log);
            // Without autofix, the broken key is only reported and stays in the registry.
            Assert.NotNull(Registry.ClassesRoot.OpenSubKey(ExcelTypeLibrary + @"\1.7"));

            log = Logged(() => Analyzer.Start(true));

            Assert.Contains("Excel type library 1.7 removed from the registry", log);
            Assert.Null(Registry.ClassesRoot.OpenSubKey(ExcelTypeLibrary + @"\1.7"));
            // With autofix only the broken version is removed; 1.9 stays because its file exists.
            Assert.NotNull(Registry.ClassesRoot.OpenSubKey(ExcelTypeLibrary + @"\1.9"));
        }

        [Fact]
        public void ExcelNotRegisteredIsAWarning()
        {
            string log = Logged(() => Analyzer.Start(false));

            Assert.Contains("WARNING: Excel.Application is not registered", log);
            // On an empty machine a missing Excel server is a warning, while for RFEM5 only the
            // message text is checked.
            Assert.Contains("RFEM5.Application is not registered", log);
        }

        [Fact]
        public void OnlyTheRegisteredApplicationIsTheActiveComServer()
        {
            string rfem64 = AddApp("RFEM", @"RFEM\5\64-bit\", "RFEM64.exe");
            AddApp("RFEM", @"RFEM\5\32-bit\", "RFEM.exe", x86: true);
            // Only the 64-bit executable is registered for RFEM3.Application, and the test expects
            // only the 64-bit installation to report itself as active.
            RegisterServer("RFEM3.Application", "{42CD7732-4536-4050-9247-F2EECE0CD3DA}", rfem64 + "RFEM64.exe", wow: false);

            AppTools appTools = new AppTools();

            Assert.True(appTools.ZennefenAppInfo["RFEM_5_64"].IsActiveCOMServer());
            Assert.False(appTools.ZennefenAppInfo["RFEM_5_32"].IsActiveCOMServer());
        }

        [Fact]
        public void ShowLogOpensTheLogInNotepad()
        {
            // The fake notepad copies its first argument, the log file, to its own path plus .txt.
            string notepad = AddFile("bin/notepad.exe", "#!/bin/sh\ncp \"$1\" \"$0.txt\"\n");
            Run("chmod", "+x " + notepad);
            string path = System.Environment.GetEnvironmentVariable("PATH");
            setenv("PATH", Path.GetDirectoryName(notepad) + ":" + path, 1);

            Logged(() =>
            {
                DLLogFile.AddLog("shown");
                DLLogFile.ShowLogFile();
                // The program runs apart from the test, so the copy is polled for up to 50 × 100
                // ms, which is five seconds.
                for (int i = 0; i < 50 && !File.Exists(notepad + ".txt"); i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
            });
            // PATH is restored before the assertion, so a failing assertion does not leave the
            // fake notepad first on the PATH.
            setenv("PATH", path, 1);

            Assert.Contains("shown", File.ReadAllText(notepad + ".txt"));
        }
    }
}

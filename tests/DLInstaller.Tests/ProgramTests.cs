/*
 * Checks the program's startup pieces: the per-application log that install and uninstall write
 * even when no application is registered, how DLLogFile.StartLog switches the open log, and how
 * AppTools turns the registry entries made by AddApp into keyed application infos.
 */
using System.IO;
using Microsoft.Win32;
using Xunit;
using Zennefen.Base;
using Zennefen.Installation;

namespace Zennefen.Tests
{
    public class ProgramTests : Machine
    {
        [Fact]
        public void InstallAndUninstallLogIntoTheApplicationsLogWhateverTheCaseOfTheSwitch()
        {
            // The two commands cover an upper-case switch with "/" and a lower-case switch with
            // "-".
            foreach (string command in new[] { "/I", "-u" })
            {
                // Deletes the previous iteration's log so the assertions see only this run;
                // File.Delete does not throw when the file is absent.
                File.Delete(Path.Combine(Zennefen.Base.DLRegistry.GetLogsFolder(string.Empty), "DLInstaller_RFEM_5.12_64.log"));
                RunInstaller(command + " RFEM 5.12.3 64");

                // The log name keeps the first two version parts, so "5.12.3" gives
                // DLInstaller_RFEM_5.12_64.log.
                string log = ReadLog("DLInstaller_RFEM_5.12_64.log");
                Assert.Contains("Platform         : x64", log);
                Assert.Contains("UAC              : Full", log);
                Assert.Contains("Log path", log);
                // No application is registered, so the command fails, but the header lines and the
                // closing line must still be written.
                Assert.Contains("Application with name 'RFEM_5_64' not found.", log);
                Assert.EndsWith("Closing log file" + System.Environment.NewLine, log);
            }
        }

        [Fact]
        public void StartLogOpensTheRequestedLogWhileAnotherIsOpen()
        {
            DLLogFile.StartLog("DLInstaller_RFEM.log", string.Empty);
            DLLogFile.StartLog("RFEM.log", string.Empty);
            Assert.Equal(Path.Combine(DLRegistry.GetLogsFolder(string.Empty), "RFEM.log"), DLLogFile.LogPath);

            // The second argument selects the logs folder, so the same file name resolves to a
            // different path.
            DLLogFile.StartLog("RFEM.log", "Revit");
            Assert.Equal(Path.Combine(DLRegistry.GetLogsFolder("Revit"), "RFEM.log"), DLLogFile.LogPath);
        }

        [Fact]
        public void DetectsInstalledApplicationsFromTheRegistry()
        {
            AddApp("RFEM", @"RFEM\5\64-bit\", "RFEM64.exe");
            AddApp("RFEM", @"RFEM\5\32-bit\", "RFEM.exe", x86: true, version: "5.11");
            AddApp("RSTAB6", "RSTAB6", "RSTAB.exe", x86: true, version: "6.4");
            // Registered without an executable, this entry must not appear among the keys.
            AddApp("RSTAB", @"RSTAB\8\64-bit\", null);

            AppTools appTools = new AppTools();

            // RSTAB6 with version 6.4 becomes RSTAB_6_32, and the keys come out in this order.
            Assert.Equal(new[] { "RFEM_5_32", "RFEM_5_64", "RSTAB_6_32" }, appTools.ZennefenAppInfo.Keys);
            Assert.Equal("RFEM 5.11 (32-bit)", appTools.ZennefenAppInfo["RFEM_5_32"].ToString());
            Assert.Equal(6, appTools.ZennefenAppInfo["RSTAB_6_32"].Row);
        }
    }
}

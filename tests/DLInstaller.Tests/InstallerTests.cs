/*
 * Runs the installer end to end on the machine that Machine prepares. Each test first registers an
 * application in the emptied registry and the temp folder. It then either starts DLInstaller.exe
 * under mono with command-line switches and checks the printed output or the log, or calls
 * Installer directly inside Logged to capture the log. Tests that install an interop also remove
 * it from the global assembly cache again, because Machine resets only the registry and the
 * folders.
 */
using System.IO;
using Xunit;
using Zennefen.Installation;

namespace Zennefen.Tests
{
    public class InstallerTests : Machine
    {
        private string AddRfem5()
        {
            // AddApp returns the folder with a trailing separator, so a file name can be appended
            // directly.
            string folder = AddApp("RFEM", @"RFEM\5\64-bit\", "RFEM64.exe");
            // The assembly name Zennefen.RFEM5 comes from this file name, and InGac later looks
            // for it by that name.
            BuildAssembly(folder + "Zennefen.RFEM5.dll");
            return folder;
        }

        [Fact]
        public void InstallRegistersTheServerAndPutsTheInteropIntoTheGacUninstallUndoesIt()
        {
            AddRfem5();

            // The key is built from the first part of the three-part version, so "5.12.3 64"
            // matches RFEM\5\64-bit (see TheKeyTakesOneVersionPartOfThreeAndTwoOfTwo).
            string output = RunInstaller("/i RFEM 5.12.3 64");
            Assert.Contains("RFEM64.exe /REGSERVER", output);
            Assert.Contains("Installation succeeded.", output);
            Assert.True(InGac("Zennefen.RFEM5"));

            // Uninstall runs in the same test because the global assembly cache is machine-wide
            // and Machine's constructor does not reset it.
            output = RunInstaller("/u RFEM 5.12.3 64");
            Assert.Contains("RFEM64.exe /UNREGSERVER", output);
            Assert.Contains("Uninstallation succeeded.", output);
            Assert.False(InGac("Zennefen.RFEM5"));
        }

        [Fact]
        public void ActivationRunsTheApplicationsRegistration()
        {
            AddRfem5();

            string output = RunInstaller("/rs RFEM 5.12.3 64");

            Assert.Contains("RFEM64.exe /REGSERVER", output);
            Assert.Contains("Activation succeeded.", output);
        }

        [Fact]
        public void ListWritesTheInstallationsOfOneApplication()
        {
            string folder64 = AddApp("RFEM", @"RFEM\5\64-bit\", "RFEM64.exe");
            // The second entry goes under Wow6432Node with version 5.11, so the listing must show
            // both the 32-bit and the 64-bit installation.
            AddApp("RFEM", @"RFEM\5\32-bit\", "RFEM.exe", x86: true, version: "5.11");

            RunInstaller("/li RFEM");
            // /li writes its listing to DLInstaller.log rather than to the console.
            string log = ReadLog();
            Assert.Contains("AppName:    RFEM_5_32", log);
            Assert.Contains("AppVersion: 5.11", log);
            Assert.Contains("AppPath:    " + folder64, log);

            RunInstaller("/li RSTAB");
            Assert.Contains("No installation of 'RSTAB' found.", ReadLog());
        }

        [Fact]
        public void TheKeyTakesOneVersionPartOfThreeAndTwoOfTwo()
        {
            AddApp("RFEM", @"RFEM\5.12\64-bit\", "RFEM64.exe");

            // With the two-part version "5.12", both parts form the key and match RFEM\5.12. With
            // "5.12.3", only "5" is taken, giving RFEM_5_64, which is not registered here.
            Assert.Contains("Activation succeeded.", RunInstaller("/rs RFEM 5.12 64"));

            RunInstaller("/rs RFEM 5.12.3 64");
            Assert.Contains("Application with name 'RFEM_5_64' not found.", ReadLog());
        }

        [Fact]
        public void AnApplicationWithoutComClassesOrInteropsInstallsWithoutRunningIt()
        {
            AddApp("RX-TIMBER", @"RX-TIMBER\2\64-bit\", "RFEM64.exe");
            Installer installer = new Installer();
            ZennefenAppInfo timber = new AppTools().ZennefenAppInfo["TIMBER_2_64"];

            bool result = false;
            string log = Logged(() => result = installer.Install(timber));

            Assert.True(result);
            Assert.DoesNotContain("Running", log);
        }

        [Fact]
        public void AFailingExecutableFailsTheInstallation()
        {
            string folder = AddRfem5();
            // Replaces the copied executable with a shell script that exits with 1, and chmod
            // makes it runnable, so Install sees a nonzero exit code.
            File.WriteAllText(folder + "RFEM64.exe", "#!/bin/sh\nexit 1\n");
            Run("chmod", "+x " + folder + "RFEM64.exe");
            Installer installer = new Installer();

            bool result = true;
            string log = Logged(() => result = installer.Install(new AppTools().ZennefenAppInfo["RFEM_5_64"]));

            Assert.False(result);
            Assert.Contains("Exit code: 1", log);
            // Removes the interop that the install may have put in the cache, since no teardown
            // does this.
            Run("gacutil", "-u Zennefen.RFEM5");
        }
    }
}

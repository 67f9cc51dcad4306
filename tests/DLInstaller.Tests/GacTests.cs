/*
 * Checks GAC installation, listing and removal in two ways. One is the installer's command line:
 * RunInstaller runs /gi, /gl and /gu, and the results are read from its output or from the log.
 * The other is calling GACInstaller directly. Test assemblies are built into the machine's Folder,
 * strong-named unless strongName is false.
 */
using System.IO;
using Xunit;
using Zennefen.Installation;

namespace Zennefen.Tests
{
    public class GacTests : Machine
    {
        [Fact]
        public void InstallsListsAndRemovesAnAssembly()
        {
            string path = BuildAssembly(Path.Combine(Folder, "Zennefen.Test.dll"));

            Assert.Contains("GAC installation succeeded.", RunInstaller("/gi " + path));
            Assert.True(InGac("Zennefen.Test"));

            RunInstaller("/gl");
            string log = ReadLog();
            Assert.Contains("Zennefen.Test, Version=0.0.0.0, Culture=neutral, PublicKeyToken=", log);
            Assert.DoesNotContain("mscorlib", log);

            Assert.Contains("GAC uninstallation succeeded.", RunInstaller("/gu " + path));
            Assert.False(InGac("Zennefen.Test"));
        }

        [Fact]
        public void UninstallTakesTheNameOfAGoneFileOrABareName()
        {
            string path = BuildAssembly(Path.Combine(Folder, "Zennefen.Test.dll"));
            GACInstaller gacInstaller = new GACInstaller();

            Logged(() =>
            {
                Assert.True(gacInstaller.Install(path));
                // A bare name is passed on unchanged, and the empty version removes every version.
                Assert.True(gacInstaller.Uninstall("Zennefen.Test", string.Empty));
                Assert.False(InGac("Zennefen.Test"));

                Assert.True(gacInstaller.Install(path));
                File.Delete(path);
                // The file is gone, but the assembly name is still taken from the file name in its
                // path.
                Assert.True(gacInstaller.Uninstall(path, string.Empty));
                Assert.False(InGac("Zennefen.Test"));

                // not in the cache any more: nothing to do
                Assert.True(gacInstaller.Uninstall(path, string.Empty));
            });
        }

        [Fact]
        public void ListingKeepsOnlyTheNamesStartingWithTheFilter()
        {
            // The upper-case filter still matches, because ListToLog compares prefixes ignoring
            // case. System.Xml.Linq shares the prefix and System.Core does not.
            string log = Logged(() => new GACInstaller().ListToLog("SYSTEM.XML"));

            Assert.Contains("System.Xml, Version=4.0.0.0", log);
            Assert.Contains("System.Xml.Linq, Version=4.0.0.0", log);
            Assert.DoesNotContain("System.Core", log);
        }

        [Fact]
        public void AnInvalidFileOrCommandInstallsNothing()
        {
            string plain = BuildAssembly(Path.Combine(Folder, "Zennefen.Plain.dll"), strongName: false);
            // An assembly without a strong name cannot enter the GAC, so Fusion's failure shows up
            // as a failed installation.
            Assert.Contains("GAC installation failed.", RunInstaller("/gi " + plain));
            Assert.False(InGac("Zennefen.Plain"));

            RunInstaller("/gi " + Path.Combine(Folder, "Missing.dll"));
            Assert.Contains("File '" + Path.Combine(Folder, "Missing.dll") + "' not found.", ReadLog());

            // /gi without a path is rejected as a wrong argument count.
            Assert.Contains("Invalid parameters count.", RunInstaller("/gi"));
        }
    }
}

/*
 * Tests the add-in part of the installer. AddRevit registers a product code under the Uninstall
 * key and gives it a Program folder with Revit.exe, its config and the utility library. The tests
 * check which product codes RevitInstaller.Initialize accepts and names. They check that
 * InstallRevit writes the .addin manifest under ProgramData and merges the application's binding
 * redirects into Revit.exe.config. They also check that UpdateAppConfig replaces redirects by
 * assembly name.
 */
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;
using Zennefen.Installation;
using Zennefen.Installation.Revit;

namespace Zennefen.Tests
{
    public class RevitTests : Machine
    {
        private const string Binding = @"<dependentAssembly><assemblyIdentity name=""{0}"" /><bindingRedirect oldVersion=""0.0.0.0-{1}"" newVersion=""{1}"" /></dependentAssembly>";

        private static string Config(params string[] bindings)
        {
            // assemblyBinding carries the asm.v1 namespace, as .NET configuration files require
            // for redirects.
            return @"<configuration><runtime><assemblyBinding xmlns=""urn:schemas-microsoft-com:asm.v1"">" + string.Concat(bindings) + "</assemblyBinding></runtime></configuration>";
        }

        /// <summary>
        /// A Revit under the Uninstall key, with Program\Revit.exe and the utility stand-in
        /// </summary>
        private string AddRevit(string productCode)
        {
            string program = Path.Combine(Folder, productCode, "Program");
            AddFile(Path.Combine(program, "Revit.exe"));
            AddFile(Path.Combine(program, "Revit.exe.config"), "<configuration />");
            File.Copy(Path.Combine(TestFolder, "RevitAddInUtility.dll"), Path.Combine(program, "RevitAddInUtility.dll"));
            // InstallLocation names the product folder, the parent of Program.
            SetValue(Registry.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\Uninstall\" + productCode, "InstallLocation", Path.Combine(Folder, productCode));
            return program;
        }

        [Fact]
        public void InstallWritesTheAddInAndTheBindingsOfTheActiveRfem()
        {
            string program = AddRevit(RevitCode);
            // The add-in library must exist under the CommonFiles folder, because the manifest
            // written later names it.
            AddFile(@"CommonFiles\Zennefen\ImportExport\RX-Revit\RX-Revit-2019.dll");
            string rfem = AddApp("RFEM", @"RFEM\5\64-bit\", "RFEM64.exe");
            AddFile(rfem + "RFEM64.exe.config", Config(string.Format(Binding, "Zennefen.RFEM5", "5.12.0.0")));
            // The ProgID's LocalServer32 command line points into the folder whose
            // RFEM64.exe.config holds the redirect expected in Revit.exe.config.
            RegisterServer("RFEM5.Application", "{5C397AC7-A317-4EE3-887C-0416236A44B1}", rfem + "RFEM64.exe");

            Installer installer = new Installer();
            RevitInfo info = installer.RevitInstaller.Initialize().Single();
            bool result = false;
            // InstallRevit runs twice. Both runs must succeed, and the second must not add the
            // binding again, as checked at the end.
            Logged(() => result = installer.InstallRevit(info) && installer.InstallRevit(info));

            Assert.Equal("Revit One-Box 2019 64-bit (-)", info.ToString());
            Assert.True(result);
            string manifest = File.ReadAllText(Path.Combine(Folder, @"ProgramData/Autodesk/Revit/Addins/2019/RX-Revit-2019.addin"));
            Assert.Contains("RX-Revit-2019.dll</Assembly>", manifest);
            Assert.Contains("<FullClassName>Zennefen.Revit.Application</FullClassName>", manifest);
            Assert.Contains("<VendorId>DLUB</VendorId>", manifest);
            string config = File.ReadAllText(Path.Combine(program, "Revit.exe.config"));
            // Splitting on the assembly name and skipping the first piece leaves one piece per
            // occurrence, so Single demands exactly one redirect.
            Assert.Single(config.Split(new[] { "Zennefen.RFEM5" }, System.StringSplitOptions.None).Skip(1));
        }

        [Fact]
        public void TheProductCodeNamesTheRevitAndLeavesOutOthers()
        {
            // Of these four product codes, the assertions below expect only two to be returned,
            // each with its asserted name.
            AddRevit("{7346B4A0-1800-0200-0407-705C0D862004}");
            AddRevit("{7346B4A0-1500-0510-0000-705C0D862004}");
            AddRevit("{7346B4A1-1900-0510-0000-705C0D862004}");
            AddRevit("{7346B4A0-1900-0310-0000-705C0D862004}");

            RevitInfo[] revits = null;
            string log = Logged(() => revits = new Installer().RevitInstaller.Initialize());

            Assert.Equal(new[] { "Revit Structure 2018 32-bit (German)", "Revit One-Box 2015 64-bit (-)" }, revits.Select(revit => revit.RevitName).OrderByDescending(name => name));
            // Sorted by name in descending order, the first product is not obsolete and the second
            // is.
            Assert.Equal(new[] { false, true }, revits.OrderByDescending(revit => revit.RevitName).Select(revit => revit.Obsolete));
            Assert.Contains("Zennefen Revit Link", log);
        }

        [Fact]
        public void UpdateAppConfigReplacesTheEntryOfTheSameAssembly()
        {
            string app = AddFile("RFEM64.exe");
            AddFile("RFEM64.exe.config", Config(string.Format(Binding, "Zennefen.RFEM5", "5.12.0.0")));
            string revit = AddFile("Revit.exe");
            AddFile("Revit.exe.config", Config(string.Format(Binding, "Zennefen.RFEM5", "5.11.0.0"), string.Format(Binding, "Other", "1.0.0.0")));

            Assert.True(Installer.UpdateAppConfig(app, revit));

            string config = File.ReadAllText(revit + ".config");
            Assert.Contains(@"newVersion=""5.12.0.0""", config);
            Assert.DoesNotContain("5.11.0.0", config);
            Assert.Contains(@"name=""Other""", config);
            // Without an application config to read, UpdateAppConfig returns false.
            Assert.False(Installer.UpdateAppConfig(Path.Combine(Folder, "Missing.exe"), revit));
        }
    }
}

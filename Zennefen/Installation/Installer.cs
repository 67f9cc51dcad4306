/*
 * Carries out the installation steps for the Zennefen applications. Per application, it registers
 * the COM server and installs the interop assemblies into the GAC. It also installs the Revit
 * add-in through the RevitInstaller field, copies assembly bindings from one .config file into
 * another, registers RX-Common.NET with RegAsm and copies or deletes the Tekla plug-in. Install,
 * Uninstall, UpdateAppConfig and the Tekla copy log the exceptions they catch and report them as
 * false. Initialize must run before the RX-Common.NET methods, because it sets the RegAsm path
 * they start.
 */
using System;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using Zennefen.Base;
using Zennefen.Installation.Revit;

namespace Zennefen.Installation
{
    /// <summary>
    /// Registers the Zennefen applications: COM server, interop assemblies, Revit add-in and the
    /// import/export libraries.
    /// </summary>
    class Installer
    {
        /// <summary>
        /// assemblyBinding and its children live in this namespace. XPath lookups need it bound to
        /// the asm prefix, and a new assemblyBinding must be created in it to be found again.
        /// </summary>
        private const string AssemblyBindingNamespace = "urn:schemas-microsoft-com:asm.v1";

        public readonly RevitInstaller RevitInstaller = new RevitInstaller();

        private ZennefenAppInfo AppInfo;
        /// <summary>
        /// This stays empty until Initialize runs. RegisterRxCommonNET and UnregisterRxCommonNET
        /// start it as the program.
        /// </summary>
        private string RegAsmPath = string.Empty;

        #region Applications

        /// <summary>
        /// Register the application as COM server and install its interop assemblies into the GAC
        /// </summary>
        public bool Install(ZennefenAppInfo info)
        {
            DLLogFile.AddStartLog("Installing {0}", info.InternalName);
            bool result = true;
            try
            {
                info.AddToLog();

                if (info.CoClasses != null && info.CoClasses.Length > 0)
                {
                    // The &= operator always evaluates its right side, so a failed COM
                    // registration does not skip the GAC installations below. The result only
                    // records that some step failed.
                    result &= SetActiveCOMServer(info);
                }

                if (info.Interops != null)
                {
                    GACInstaller gacInstaller = new GACInstaller();
                    foreach (Interop interop in info.Interops)
                    {
                        // Interop names are relative to the application folder.
                        result &= gacInstaller.Install(Path.Combine(info.AppPath, interop.Name));
                    }
                }
            }
            catch (Exception ex)
            {
                DLLogFile.AddLog(ex);
                result = false;
            }

            DLLogFile.AddEndLog(result);
            return result;
        }

        /// <summary>
        /// Unregister the COM server and remove the interop assemblies from the GAC
        /// </summary>
        public bool Uninstall(ZennefenAppInfo info)
        {
            DLLogFile.AddStartLog("Uninstalling {0}", info.InternalName);
            bool result = true;
            try
            {
                info.AddToLog();

                if (info.CoClasses != null && info.CoClasses.Length > 0)
                {
                    // The executable unregisters itself, under the same CoClasses condition as in
                    // Install.
                    result &= SystemTools.RunCommand(Path.Combine(info.AppPath, info.ExeName), string.Empty, "/UNREGSERVER");
                }

                if (info.Interops != null)
                {
                    GACInstaller gacInstaller = new GACInstaller();
                    foreach (Interop interop in info.Interops)
                    {
                        // The name is passed without folder or extension and with an empty
                        // version, so GACInstaller removes every version of that assembly name.
                        result &= gacInstaller.Uninstall(Path.GetFileNameWithoutExtension(interop.Name), string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                DLLogFile.AddLog(ex);
                result = false;
            }

            DLLogFile.AddEndLog(result);
            return result;
        }

        /// <summary>
        /// Make the application the active COM server
        /// </summary>
        public static bool SetActiveCOMServer(ZennefenAppInfo info)
        {
            // Install also calls this, and then these start and end entries nest inside Install's
            // section.
            DLLogFile.AddStartLog("Registering {0} as COM server", info.InternalName);
            bool result = info.SetActiveCOMServer();
            DLLogFile.AddEndLog(result);
            return result;
        }

        /// <summary>
        /// Write the detected installations of one application into the log
        /// </summary>
        public static void ListApps(string name)
        {
            DLLogFile.AddStartLog("Installations of '{0}'", name);
            int count = 0;
            foreach (ZennefenAppInfo info in new AppTools().ZennefenAppInfo.Values)
            {
                // This matches on Name, not InternalName, ignoring case under the current culture,
                // so several installations of one application can all be listed.
                if (Tools.EqualsNoCase(info.Name, name))
                {
                    info.AddToLog();
                    count++;
                }
            }

            if (count == 0)
            {
                DLLogFile.AddLog("No installation of '{0}' found.", name);
            }

            // Finding nothing is not a failure, and this section always ends as successful.
            DLLogFile.AddEndLog(true);
        }

        #endregion

        #region Revit

        /// <summary>
        /// Install the Zennefen Link add-in into one Revit
        /// </summary>
        public bool InstallRevit(RevitInfo info)
        {
            return RevitInstaller.Install(info);
        }

        /// <summary>
        /// Copy the assembly bindings of an application's config into another executable's config
        /// </summary>
        /// <param name="appPath">Executable whose .config holds the bindings</param>
        /// <param name="exePath">Executable whose .config receives them</param>
        public static bool UpdateAppConfig(string appPath, string exePath)
        {
            try
            {
                XmlDocument source = new XmlDocument();
                // Both files must exist and parse. Otherwise the exception is logged, false is
                // returned and the target is not saved.
                source.Load(appPath + ".config");
                XmlDocument target = new XmlDocument();
                target.Load(exePath + ".config");

                XmlNamespaceManager sourceNamespaces = new XmlNamespaceManager(source.NameTable);
                sourceNamespaces.AddNamespace("asm", AssemblyBindingNamespace);
                XmlNamespaceManager targetNamespaces = new XmlNamespaceManager(target.NameTable);
                targetNamespaces.AddNamespace("asm", AssemblyBindingNamespace);

                // The path starts at the document, so it matches only a root named configuration.
                // When it finds nothing, a runtime element is appended to whatever the root
                // element is.
                XmlNode runtime = target.SelectSingleNode("configuration/runtime");
                if (runtime == null)
                {
                    runtime = target.DocumentElement.AppendChild(target.CreateElement("runtime"));
                }

                XmlNode binding = runtime.SelectSingleNode("asm:assemblyBinding", targetNamespaces);
                if (binding == null)
                {
                    // The element is created in the asm namespace so the lookup above finds it on
                    // the next run.
                    binding = runtime.AppendChild(target.CreateElement("assemblyBinding", AssemblyBindingNamespace));
                }

                foreach (XmlNode dependent in source.SelectNodes("configuration/runtime/asm:assemblyBinding/asm:dependentAssembly", sourceNamespaces))
                {
                    string name = GetBindingName(dependent, sourceNamespaces);

                    // An entry for the same assembly is replaced, not repeated.
                    foreach (XmlNode existing in binding.SelectNodes("asm:dependentAssembly", targetNamespaces))
                    {
                        // Entries are matched by the name attribute of assemblyIdentity, ignoring
                        // case, and entries with no identity all share the empty name. For
                        // example, take source bindings A and B and a target that holds a: a is
                        // removed and A and B are appended. A second run leaves the same two
                        // entries.
                        if (Tools.EqualsNoCase(GetBindingName(existing, targetNamespaces), name))
                        {
                            binding.RemoveChild(existing);
                        }
                    }

                    // The node belongs to the source document, so it is first imported with all
                    // its children into the target document.
                    binding.AppendChild(target.ImportNode(dependent, true));
                    DLLogFile.AddLog("Assembly binding '{0}' added", name);
                }

                target.Save(exePath + ".config");
                return true;
            }
            catch (Exception ex)
            {
                DLLogFile.AddLog(ex);
                return false;
            }
        }

        private static string GetBindingName(XmlNode dependentAssembly, XmlNamespaceManager namespaces)
        {
            XmlElement identity = dependentAssembly.SelectSingleNode("asm:assemblyIdentity", namespaces) as XmlElement;
            return (identity == null) ? string.Empty : identity.GetAttribute("name");
        }

        #endregion

        #region RX-Common.NET and Tekla Structures

        /// <summary>
        /// Keep the application whose platform picks the .NET 4 RegAsm
        /// </summary>
        public void Initialize(ZennefenAppInfo info)
        {
            AppInfo = info;
            // The RegAsm of the application's platform is chosen: Framework64 for x64, Framework
            // otherwise. The path is joined by plain concatenation, so the folder returned by
            // GetWindowsFolder must end with a separator.
            string framework = (AppInfo.Platform == PlatformType.x64) ? @"Microsoft.NET\Framework64\" : @"Microsoft.NET\Framework\";
            RegAsmPath = SystemTools.GetWindowsFolder() + framework + @"v4.0.30319\RegAsm.exe";
        }

        public bool RegisterRxCommonNET()
        {
            // The DLL path is quoted in case it contains spaces. The /codebase switch makes RegAsm
            // record the file's location in the registration.
            return SystemTools.RunCommand(RegAsmPath, string.Empty, "\"" + GetImportExportPath(@"RX-Common.NET\RX-Common.NET.dll") + "\" /codebase");
        }

        public bool UnregisterRxCommonNET()
        {
            return SystemTools.RunCommand(RegAsmPath, string.Empty, "\"" + GetImportExportPath(@"RX-Common.NET\RX-Common.NET.dll") + "\" /unregister");
        }

        /// <summary>
        /// The four Tekla wrappers only set CopyTeklaPlugin's flags. from2019 picks the version
        /// range and the folder layout, and uninstall deletes the file instead of copying it.
        /// </summary>
        public bool InstallRxTeklaPlugin()
        {
            return CopyTeklaPlugin(false, false);
        }

        public bool InstallRxTeklaPlugin2019()
        {
            return CopyTeklaPlugin(true, false);
        }

        public bool UninstallTeklaPlugins()
        {
            return CopyTeklaPlugin(false, true);
        }

        public bool UninstallTeklaPlugins2019()
        {
            return CopyTeklaPlugin(true, true);
        }

        /// <summary>
        /// File under Zennefen\ImportExport in the (32-bit) common program files folder
        /// </summary>
        private static string GetImportExportPath(string name)
        {
            // Both branches give the 32-bit common program files folder: COMMONPROGRAMFILES(x86)
            // on a 64-bit system, the ordinary folder on a 32-bit one.
            string path = (SystemTools.Platform == PlatformType.x64)
                ? Environment.GetEnvironmentVariable("COMMONPROGRAMFILES(x86)")
                : Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);

            return Path.Combine(path, @"Zennefen\ImportExport\" + name);
        }

        /// <summary>
        /// Copy RX-Tekla.dll into (or delete it from) the plugins folder of each Tekla Structures
        /// version before 2019, or from 2019 on
        /// </summary>
        private static bool CopyTeklaPlugin(bool from2019, bool uninstall)
        {
            RegistryKey structures = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tekla\Structures");
            if (structures == null)
            {
                // A machine without Tekla Structures counts as success, because there is nothing
                // to install into or remove from.
                DLLogFile.AddLog("Tekla Structures not found");
                return true;
            }

            bool result = true;
            string source = GetImportExportPath(@"RX-Tekla\RX-Tekla.dll");
            foreach (string version in structures.GetSubKeyNames())
            {
                int year;
                // Only the part before the first dot is parsed. For example, "2019.0" gives 2019,
                // which counts as 2019 or later. "21.1" gives 21, and a name that does not parse
                // gives 0, so both count as before 2019.
                int.TryParse(version.Split('.')[0], out year);
                if ((year >= 2019) != from2019)
                {
                    continue;
                }

                RegistryKey versionKey = structures.OpenSubKey(version);
                string mainDir = versionKey.GetValue("MainDir") as string;
                versionKey.Close();
                // Versions without a MainDir value are skipped without a log entry.
                if (string.IsNullOrEmpty(mainDir))
                {
                    continue;
                }

                // From 2019 on, plug-ins go to bin\plugins under MainDir; older versions use
                // nt\bin\plugins.
                string target = Path.Combine(mainDir, (from2019 ? @"bin\plugins\" : @"nt\bin\plugins\") + "RX-Tekla.dll");
                try
                {
                    if (uninstall)
                    {
                        // File.Delete does not throw for a missing file, but it does throw when
                        // the plugins folder is missing. That exception is caught below, makes the
                        // result false, and the loop goes on with the next version.
                        File.Delete(target);
                    }
                    else
                    {
                        // An existing plug-in is overwritten.
                        File.Copy(source, target, true);
                    }

                    DLLogFile.AddLog("Tekla Structures {0}: {1}", version, target);
                }
                catch (Exception ex)
                {
                    DLLogFile.AddLog(ex);
                    result = false;
                }
            }

            structures.Close();
            return result;
        }

        #endregion
    }
}

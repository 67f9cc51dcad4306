/*
 * Finds installations through uninstall registry entries whose key names fit a fixed product-code
 * pattern, and adds or removes an add-in for each. Initialize fills TableRevitInstalled and has to
 * run before InstallAll or UninstallAll, which only walk that list. Install registers the add-in
 * through a helper loaded in a separate application domain, then updates the application's config
 * file for each of the RFEM5.Application and RSTAB8.Application entries that has an active version
 * path. Install and uninstall steps log their outcome and report failure as false rather than
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Reflection;
using Zennefen.Base;

namespace Zennefen.Installation.Revit
{
    /// <summary>
    /// Finds Revit installations through their uninstall registry entries and adds or removes the
    /// Zennefen add-in for each.
    /// </summary>
    class RevitInstaller
    {
        /// <summary>
        /// Filled only by Initialize(), which clears it first; InstallAll and UninstallAll read it.
        /// </summary>
        private List<RevitInfo> TableRevitInstalled = new List<RevitInfo>();

        /// <summary>
        /// Keyed by the four characters at index 20 of the upper-cased product code; a code missing
        /// from the table still counts but gets no language suffix.
        /// </summary>
        private readonly Dictionary<string, string> TableRevitLanguages = new Dictionary<string, string>(){
                    {"0000", "-"},
                    {"0804", "Chinese Simplified"},
                    {"0404", "Chinese Traditional"},
                    {"0405", "Czech"},
                    {"0407", "German"},
                    {"0409", "English"},
                    {"040A", "Spanish"},
                    {"040C", "French"},
                    {"040E", "Hungarian"},
                    {"0410", "Italian"},
                    {"0411", "Japanese"},
                    {"0412", "Korean"},
                    {"0415", "Polish"},
                    {"0416", "Brazilian Portuguese"},
                    {"0419", "Russian"}
        };

        public readonly bool RFEM3Installed = false;
        public readonly bool RSTAB6Installed = false;

        public bool CmdLineMode = false;

        /// <summary>
        /// The two readonly flags can be set only here, from AppTools queries run once per
        /// instance.
        /// </summary>
        public RevitInstaller()
        {
            // check the installed RFEM/RSTAB version
            AppTools appTools = new AppTools();
            RFEM3Installed = appTools.IsAnyRFEM3Installed();
            RSTAB6Installed = appTools.IsAnyRSTAB6Installed();
        }

        #region Helpers
        /// <summary>
        /// Returns the full path of the named link DLL under the 32-bit common program files
        /// folder, or an empty string, after logging, when that folder or the file is missing. An
        /// empty result later makes RegisterAddin return false, because File.Exists fails on it.
        /// </summary>
        private static string GetRevitLinkPath(string nameDll)
        {
            // Zennefen Revit Link path
            string path = string.Empty;
            
            // from binary/bin folder
            if (SystemTools.Platform == PlatformType.x64)
            {
                // The x64 branch reads the (x86) variable so the same 32-bit folder is used on
                // both platforms.
                path = Environment.GetEnvironmentVariable("COMMONPROGRAMFILES(x86)");
            }
            else
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            }

            if (string.IsNullOrEmpty(path))
            {
                Base.DLLogFile.AddLog("Can not get CommonFiles (x86) folder");
                return string.Empty;
            }

            path = Path.Combine(path, @"Zennefen\ImportExport\RX-Revit\" + nameDll);
            if (!File.Exists(path))
            {
                Base.DLLogFile.AddLog("Zennefen Revit Link '{0}' not found", path);
                return string.Empty;
            }

            return path;
        }   
      
        /// <summary>
        /// Returns false at once when RevitPath or the link DLL is missing. Otherwise it loads the
        /// helper into a new application domain, lets it write or remove the add-in, and judges
        /// success by whether the helper left info.RevitAddInPath set; unloading the domain
        /// afterwards drops what the helper loaded. Exceptions are logged and give false.
        /// </summary>
        private static bool RegisterAddin(RevitInfo info, bool unregister=false)
        {
            if (!Directory.Exists(info.RevitPath)
                || !File.Exists(info.RevitLinkPath))
            {
                return false;
            }

            bool retVal = false;

            AppDomain appDomain = null;

            try
            {
                bool ignoreMarks = false;

                appDomain = AppDomain.CreateDomain("HelperDomain", AppDomain.CurrentDomain.Evidence, AppDomain.CurrentDomain.SetupInformation);

                string assemblyPath = Path.GetDirectoryName (Assembly.GetExecutingAssembly().Location);
                // The helper DLL is looked for beside the running assembly, not in the application
                // folder.
                assemblyPath = Path.Combine(assemblyPath, "DLInstallerHelper.dll");

                if (!File.Exists(assemblyPath))
                {
                    Base.DLLogFile.AddLog("File '{0}' not found", assemblyPath);
                    // The unload below is skipped by this early return, so it is done here.
                    AppDomain.Unload(appDomain);
                    return false;
                }

                AssemblyName helperAssembly = AssemblyName.GetAssemblyName(assemblyPath);

                // The type is created by name from the helper assembly's full name read from its
                // file, and info is passed by reference so the helper can report the add-in path
                // through it.
                InstallerHelper helperObject = (InstallerHelper)appDomain.CreateInstanceAndUnwrap(helperAssembly.FullName, "Zennefen.Installation.Revit.InstallerHelper");
                helperObject.RegisterAddin(ref info, ignoreMarks, unregister);

                // When unregistering, an empty add-in path leaves retVal false with no log line,
                // so a removal counts as successful only when the helper reports the path it
                // removed.
                if (string.IsNullOrEmpty(info.RevitAddInPath))
                {
                    if (!unregister)
                    {
                        Base.DLLogFile.AddLog("Add-in was not created successfully");
                        retVal = false;
                    }
                }
                else
                {
                    if (unregister)
                    {
                        Base.DLLogFile.AddLog("Add-in removed successfully: " + info.RevitAddInPath);
                    }
                    else
                    {
                        Base.DLLogFile.AddLog("Add-in installed successfully: " + info.RevitAddInPath);
                    }
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                retVal = false;
                Base.DLLogFile.AddLog(ex);
            }

            // Runs after both the normal and the caught-exception paths; only the missing-helper
            // return unloads earlier.
            if (appDomain != null)
            {
                AppDomain.Unload(appDomain);
            }

            return retVal;
        }
        #endregion    

        #region Revit management
        /// <summary>
        /// Scans one uninstall root and adds a RevitInfo for each subkey that passes every check; a
        /// failed check skips that subkey with continue, some after a log line. Names are
        /// upper-cased first, so the fixed character positions read below apply to the braced
        /// product code, where index 8 is the first character after the fixed prefix.
        /// </summary>
        private void Initialize(string rootKey, List<RevitInfo> versions)
        {
            RegistryKey openedKey = Registry.LocalMachine.OpenSubKey(rootKey);

            if(openedKey != null)
            {
                // find all sub keys
                foreach (string subKeyName in openedKey.GetSubKeyNames())
                {
                    string key = subKeyName.ToUpper(); // registry is not case sensitive!

                    if (key.StartsWith("{7346B4A") && key.EndsWith("-705C0D862004}"))
                    {
                        // open it
                        RegistryKey productCode = openedKey.OpenSubKey(key);

                        if(productCode != null)
                        {
                            RevitInfo info = new RevitInfo();
                            // The braced upper-case name parses directly as a Guid; a name that
                            // fits the prefix and suffix but is not a valid Guid throws here, out
                            // of Initialize.
                            info.ProductCode = new Guid(key);

                            // open path
                            string path = productCode.GetValue("InstallLocation") as string;
                            productCode.Close();

                            // Entries without InstallLocation are skipped silently. The Program
                            // subfolder is tried first and the location itself is the fallback;
                            // only when neither exists is the entry logged and skipped.
                            if (!string.IsNullOrEmpty(path))
                            {
                                info.RevitPath = Path.Combine(path, @"Program"); // for Revit 2017

                                if (!Directory.Exists(info.RevitPath))
                                {
                                    // for older revits
                                    info.RevitPath = path;
                                    if (!Directory.Exists(info.RevitPath))
                                    {
                                        Base.DLLogFile.AddLog("Application folder '{0}' does not exist", info.RevitPath);
                                        continue;
                                    }
                                }

                                // revit found
                                string checkpath = Path.Combine(info.RevitPath, "Revit.exe");
                                if (!File.Exists(checkpath))
                                {
                                    Base.DLLogFile.AddLog("Application '{0}' does not exist", checkpath);
                                    continue;
                                }

                                // continue with revit product key super parsing
                                if (key.Substring(8, 1) != "0")
                                {
                                    // Not-Autodesk product
                                    continue;
                                }

                                // Parse revit name
                                string productName = key.Substring(15, 2);
                                // Together with the checks before and after, index 8 and index 18
                                // must both be 0 and the two characters at index 15 choose the
                                // name stem; any other code is skipped without a log line.
                                if (productName == "02")
                                {
                                    info.RevitName = "Revit Structure 20";
                                }
                                else if (productName == "05")
                                {
                                    // MEP
                                    info.RevitName = "Revit One-Box 20";
                                }
                                else
                                {
                                    continue;
                                }

                                if (key.Substring(18, 1) != "0")
                                {
                                    // different product
                                    continue;
                                }


                                // The two characters at index 10 complete the name and the
                                // version: 19 appends 19 to the stem, sets MajorVersion 19 and
                                // leaves the entry current, while anything below 16 is marked
                                // obsolete. Non-digits make TryParse leave MajorVersion 0, which
                                // also counts as obsolete.
                                string version = key.Substring(10, 2);
                                info.RevitName += version;

                                int.TryParse(version, out info.MajorVersion);

                                info.Obsolete = (info.MajorVersion < 16);

                                // Index 17 adds 32-bit for 0 and 64-bit for 1; another value is
                                // logged but the entry is still kept.
                                string architecture = key.Substring(17, 1);                                
                                if (architecture == "0")
                                {
                                    info.RevitName += " 32-bit";
                                }
                                else if (architecture == "1")
                                {
                                    info.RevitName += " 64-bit";
                                }
                                else
                                {
                                    Base.DLLogFile.AddLog(key + " - unknown architecture 32/64"); 
                                }

                                string language = key.Substring(20, 4);

                                if (TableRevitLanguages.ContainsKey(language))
                                {
                                    info.RevitName += " (" + TableRevitLanguages[language] + ")";
                                }
                                else
                                {
                                    Base.DLLogFile.AddLog(key + " - unknown language"); 
                                }

                                Base.DLLogFile.AddLog("{0} : installed", info.RevitName);

                                // The DLL name reuses the same two digits, e.g. RX-Revit-2019.dll;
                                // an empty path here is kept and only fails later at install time.
                                info.RevitLinkPath = GetRevitLinkPath(string.Format("RX-Revit-20{0}.dll", version));

                                TableRevitInstalled.Add(info);                        
                            }
                        }
                    }
                }

                openedKey.Close();
            }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public RevitInfo[] Initialize()
        {
            // Clearing first makes a repeated call rescan instead of adding duplicate entries.
            TableRevitInstalled.Clear();

            Initialize(@"Software\Microsoft\Windows\CurrentVersion\Uninstall", TableRevitInstalled);

            // On x64 the Wow6432Node uninstall branch is scanned as well, and its entries are
            // appended after those of the first branch.
            if (SystemTools.Platform == PlatformType.x64)
            {
                Initialize(@"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall", TableRevitInstalled);
            }

            return TableRevitInstalled.ToArray();
        }

        /// <summary>
        /// Install selected revit
        /// </summary>
        public bool Install(RevitInfo info)
        {
            // The add-in result sets retVal first; each config update below is still tried when
            // registration failed and is ANDed in, so any single failure makes the result false.
            bool retVal = false;

            try
            {
                // create Dll Addin file
                retVal = RegisterAddin(info, false);

                // register to RFEM
                string revitPathExe = Path.Combine(info.RevitPath, "Revit.exe");
                string rfemAppPath = AppTools.GetActiveVersionPath("RFEM5.Application");
                // A product with no active version path is skipped and leaves the result
                // unchanged.
                if (!string.IsNullOrEmpty(rfemAppPath))
                {
                    Base.DLLogFile.AddStartLog("Updating '" + revitPathExe + ".config' for RFEM...");

                    bool retRFEM = Installer.UpdateAppConfig(rfemAppPath, revitPathExe);

                    Base.DLLogFile.AddEndLog(retRFEM);
                    retVal &= retRFEM;
                }

                // register to RSTAB
                string rstabAppPath = AppTools.GetActiveVersionPath("RSTAB8.Application");
                if (!string.IsNullOrEmpty(rstabAppPath))
                {
                    Base.DLLogFile.AddStartLog("Updating '" + revitPathExe + ".config' for RSTAB...");

                    bool retRSTAB = Installer.UpdateAppConfig(rstabAppPath, revitPathExe);

                    Base.DLLogFile.AddEndLog(retRSTAB);
                    retVal &= retRSTAB;
                }
            }
            catch (Exception ex)
            {
                Base.DLLogFile.AddLog(ex);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Uninstall selected revit
        /// </summary>
        public static bool Uninstall(RevitInfo info)
        {
            // Unlike Install, no config file is touched here; only the add-in registration is
            // undone.
            bool retVal = false;

            try
            {
                retVal = RegisterAddin(info, true);
            }
            catch (Exception ex)
            {
                Base.DLLogFile.AddLog(ex);
            }

            return retVal;
        }

        /// <summary>
        /// Install all revits
        /// </summary>
        public bool InstallAll()
        {
            // Starting at true means an empty list, as before Initialize runs, returns true;
            // obsolete entries are skipped and do not count.
            bool retVal = true;

            foreach (RevitInfo info in TableRevitInstalled)
            {
                if (!info.Obsolete)
                {
                    retVal &= Install(info);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Uninstall all revits
        /// </summary>
        public bool UninstallAll()
        {
            // Unlike InstallAll, obsolete entries are included, and every entry is attempted even
            // after a failure.
            bool retVal = true;

            foreach (RevitInfo info in TableRevitInstalled)
            {
                retVal &= Uninstall(info);
            }

            return retVal;
        }
        #endregion  
    }
}

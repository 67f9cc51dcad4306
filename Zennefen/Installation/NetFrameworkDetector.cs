/*
 * Builds a table of installed .NET Framework versions from the registry NDP keys and the Windows
 * Microsoft.NET folders, then writes it to the log. DetectAndLog creates a detector and runs
 * Detect and then AddToLog, logging any exception instead of passing it on. Detect throws when a
 * folder or key is missing or a registry path disagrees with its folder, so a failure there means
 * nothing is written. Detect always runs a 32-bit pass and, on x64, a 64-bit pass, and both fill
 * the same Frameworks dictionary, so a version seen in both views becomes one entry holding Path
 * and Path64.
 */
using System;
using System.Collections.Generic;
using Zennefen.Base;

namespace Zennefen.Installation
{
    /// <summary>
    /// Maps an NDP subkey name, such as v2.0.50727 or v4, to its entry; the key keeps that name
    /// even when the entry's Version text is later rewritten.
    /// </summary>
    class NetFrameworksCollection : System.Collections.Generic.Dictionary<string, NetFramework>
    { }

    class NetFrameworkDetector
    {
        /// <summary>
        /// Shared by both detection passes and read by AddToLog; Detect adds to it without
        /// clearing, so calling Detect twice on one detector reuses and updates the existing
        /// entries.
        /// </summary>
        public NetFrameworksCollection Frameworks = new NetFrameworksCollection();

        /// <summary>
        /// Runs detection and logging as one step; an exception from either is written to the log
        /// and swallowed, so the caller never sees a failure.
        /// </summary>
        public static void DetectAndLog()
        {
            try
            {
                // detect
                NetFrameworkDetector netDetector = new NetFrameworkDetector();
                netDetector.Detect();

                netDetector.AddToLog();
            }
            catch(Exception ex)
            {
                Base.DLLogFile.AddLog(ex);
            }
        }

        public void Detect()
        {
            Detect32();
            // The 32-bit pass runs on every platform and comes first, so on x64 the 64-bit pass
            // adds its values to entries the first pass already created.
            if (SystemTools.Platform == PlatformType.x64)
            {
                Detect64();
            }
        }

        private void Detect32()
        {
            // very important 32(64) bit detection, because running application on 64-bit OS has malformed HKLM\SOFTWARE\Microsoft
            string rootMSKey = (SystemTools.Platform == PlatformType.x64)
                ? @"Software\Wow6432Node\Microsoft\"
                : @"Software\Microsoft\";

            // destination is for 32-bit
            string pathWinNet = SystemTools.GetWindowsFolder() + @"Microsoft.NET\Framework\"; // C:\Windows\Microsoft.NET\Framework\ - 32bit

            // On x64 this pass reads the Wow6432Node branch in the default registry view and
            // checks the Framework folder, and the paths it stores go to Path.
            Detect(rootMSKey, pathWinNet, PlatformType.x86);
        }

        private void Detect64()
        {
            // very important 32(64) bit detection, because running application on 64-bit OS has malformed HKLM\SOFTWARE\Microsoft
            string rootMSKey = @"Software\Microsoft\";

            // destination is for 64-bit
            string pathWinNet = SystemTools.GetWindowsFolder() + @"Microsoft.NET\Framework64\"; // C:\Windows\Microsoft.NET\Framework64\ - 64bit

            // Detect pairs this plain Software\Microsoft branch with the 64-bit registry view, and
            // the paths this pass finds go to Path64.
            Detect(rootMSKey, pathWinNet, PlatformType.x64);
        }

        /// <summary>
        /// Fills Frameworks for one registry branch, view and folder in three steps: each NDP
        /// subkey's version and InstallPath, then a check against the matching folder under
        /// pathWinNet, then the SDK folders. It throws when pathWinNet or the NDP key is missing,
        /// or when a stored path disagrees with the folder, leaving entries already updated as they
        /// are.
        /// </summary>
        private void Detect(string rootMSKey, string pathWinNet, PlatformType platform)
        {
            if (!System.IO.Directory.Exists(pathWinNet))
            {
                throw new System.IO.DirectoryNotFoundException(string.Format("System path '{0}' not found.", pathWinNet));
            }

            // step 1: collect the registry info
            // The 64-bit pass opens the 64-bit view, which a 32-bit process would otherwise see
            // redirected to the 32-bit keys.
            Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine,
                (platform == PlatformType.x64) ? Microsoft.Win32.RegistryView.Registry64 : Microsoft.Win32.RegistryView.Default);

            Microsoft.Win32.RegistryKey ndp = localMachine.OpenSubKey(rootMSKey + @"NET Framework Setup\NDP\");

            if (ndp == null)
            {
                throw new Exception("Can not open registry key: '" + rootMSKey + "'.");
            }

            foreach (string version in ndp.GetSubKeyNames())
            {
                // special for 4.0 version
                NetFramework framework = null;

                // A subkey already seen in the 32-bit pass reuses that entry, so its Path survives
                // and this pass only adds to it.
                if (Frameworks.ContainsKey(version))
                {
                    framework = Frameworks[version];
                }
                else
                {
                    framework = new NetFramework();
                    framework.Version = version;
                    Frameworks.Add(version, framework);
                }

                Microsoft.Win32.RegistryKey versionKey = null;

                // For v4 the data sits under a Full or Client child key; Full wins when both
                // exist, and when neither exists versionKey stays null, the entry keeps its
                // current Version and no values are read.
                if (version == NetFramework.Version40) //v4
                {
                    versionKey = ndp.OpenSubKey(version + @"\Full"); // NetFramework.Version40F
                    if (versionKey != null)
                    {
                        framework.Version = NetFramework.Version40F; // NetFramework.Version40F
                    }
                    else
                    {
                        versionKey = ndp.OpenSubKey(version + @"\Client");
                        if (versionKey != null)
                        {
                            framework.Version = NetFramework.Version40C;
                        }
                    }

                    if (versionKey != null)
                    {
                        // Release defaults to 0 when missing, which passes no threshold and keeps
                        // v4 Full or v4 Client. The checks run from the highest down, so the first
                        // threshold met picks the name: Release 394802 gives 4.6.2, while 394801
                        // falls through to 4.6.1.
                        int releaseKey = (int)versionKey.GetValue("Release", 0);

                        if (releaseKey >= 461808)
                        {
                            framework.Version = "4.7.2 or later";
                        }
                        else if (releaseKey >= 461308)
                        {
                            framework.Version = "4.7.1";
                        }
                        else if (releaseKey >= 460798)
                        {
                            framework.Version = "4.7";
                        }
                        else if (releaseKey >= 394802)
                        {
                            framework.Version = "4.6.2";
                        }
                        else if (releaseKey >= 394254)
                        {
                            framework.Version = "4.6.1";
                        }
                        else if (releaseKey >= 393295)
                        {
                            framework.Version = "4.6";
                        }
                        else if (releaseKey >= 379893)
                        {
                            framework.Version = "4.5.2";
                        }
                        else if (releaseKey >= 378675)
                        {
                            framework.Version = "4.5.1";
                        }
                        else if (releaseKey >= 378389)
                        {
                            framework.Version = "4.5";
                        }
                    }
                }
                else
                {
                    versionKey = ndp.OpenSubKey(version);
                }

                if (versionKey != null)
                {
                    // A Version value both fills VersionFull and starts the service-pack decoding,
                    // which parses it; without a value VersionFull stays Unknown and ServicePack
                    // is untouched.
                    string value = versionKey.GetValue("Version") as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        framework.VersionFull = value;
                        DecodeServicePack(framework);
                    }

                    value = versionKey.GetValue("InstallPath") as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        // The trailing separator was trimmed so this value can be compared with
                        // the folder path built below, which has none.
                        if (platform == PlatformType.x64)
                        {
                            framework.Path64 = value.TrimEnd(System.IO.Path.DirectorySeparatorChar);
                        }
                        else
                        {
                            framework.Path = value.TrimEnd(System.IO.Path.DirectorySeparatorChar);
                        }
                    }

                    versionKey.Close();
                }
            }

            ndp.Close();
            
            // collect current reference path
            foreach (NetFramework framework in Frameworks.Values)
            {
                if (framework != null)
                {
                    // This check covers every entry, including ones from an earlier pass: the
                    // folder pathWinNet plus the Version text must exist, e.g. the Framework
                    // folder plus v2.0.50727. When it does, a path already stored for this
                    // platform must match it ignoring case, otherwise an exception ends detection;
                    // the folder path then replaces it with a trailing separator added.
                    string frameworkPath = pathWinNet + framework.Version;
                    if (!string.IsNullOrEmpty(frameworkPath)
                        && System.IO.Directory.Exists(frameworkPath))
                    {
                        if (platform == PlatformType.x64)
                        {
                            if (!string.IsNullOrEmpty(framework.Path64) && !Tools.EqualsNoCase(framework.Path64, frameworkPath))
                            {
                                throw new Exception(string.Format(".NET Framework {0} path is invalid", framework.Version));
                            }

                            framework.Path64 = frameworkPath + System.IO.Path.DirectorySeparatorChar;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(framework.Path) && !Tools.EqualsNoCase(framework.Path, frameworkPath))
                            {
                                throw new Exception(string.Format(".NET Framework {0} path is invalid", framework.Version));
                            }

                            framework.Path = frameworkPath + System.IO.Path.DirectorySeparatorChar;
                        }
                    }
                }
            }

            #region step 2: read the SDK version(s)
            // SDK lookups run only for versions that have an entry, found by the NDP subkey name;
            // each reads one value and sets PathSDK only when that value is non-empty. On x64 both
            // passes run them, so a value from the 64-bit view replaces one from the 32-bit view.
            if (Frameworks.ContainsKey(NetFramework.Version11))
            {
                // Version 1.1
                ndp = localMachine.OpenSubKey(rootMSKey + @".NETFramework");
                if (ndp != null)
                {
                    // Versions 1.1 and 2.0 read their SDK root from separate named values of the
                    // same .NETFramework key, each opening and closing it on its own.
                    string value = ndp.GetValue("sdkInstallRootv1.1") as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        Frameworks[NetFramework.Version11].PathSDK = value;
                    }
                    ndp.Close();
                }
            }

            if (Frameworks.ContainsKey(NetFramework.Version20))
            {
                // Version 2.0
                ndp = localMachine.OpenSubKey(rootMSKey + @".NETFramework");
                if (ndp != null)
                {
                    string value = ndp.GetValue("sdkInstallRootv2.0") as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        Frameworks[NetFramework.Version20].PathSDK = value;
                    }
                    ndp.Close();
                }
            }

            // Versions 3.0 and 3.5 take InstallationFolder from two different Windows SDK keys
            // under Microsoft SDKs\Windows.
            if (Frameworks.ContainsKey(NetFramework.Version30))
            {
                ndp = localMachine.OpenSubKey(rootMSKey + @"Microsoft SDKs\Windows\v6.0A");
                if (ndp != null)
                {
                    string value = ndp.GetValue("InstallationFolder") as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        Frameworks[NetFramework.Version30].PathSDK = value;
                    }
                    ndp.Close();
                }
            }

            if (Frameworks.ContainsKey(NetFramework.Version35))
            {
                ndp = localMachine.OpenSubKey(rootMSKey + @"Microsoft SDKs\Windows\v7.0A");
                if (ndp != null)
                {
                    string value = ndp.GetValue("InstallationFolder") as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        Frameworks[NetFramework.Version35].PathSDK = value;
                    }
                    ndp.Close();
                }
            }

            // The key v4 exists whenever the NDP loop saw a v4 subkey, even after that entry's
            // Version was rewritten to a Full, Client or release name.
            if (Frameworks.ContainsKey(NetFramework.Version40))
            {
                // Windows SDK 7.1 (including Windows SDK 7.0A), for .NET 4.0
                ndp = localMachine.OpenSubKey(rootMSKey + @"Microsoft SDKs\Windows\v7.0A\WinSDK-NetFx40Tools");
                if (ndp != null)
                {
                    string value = ndp.GetValue("InstallationFolder") as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        Frameworks[NetFramework.Version40].PathSDK = value;
                    }
                    ndp.Close();
                }
            }
            #endregion

        }

        /// <summary>
        /// Writes one block for each entry that has a 32-bit Path: a heading with the version, the
        /// optional service pack and the full version, then a blank line, whichever paths are set
        /// and a separator.
        /// </summary>
        public void AddToLog()
        {
            foreach (NetFramework framework in Frameworks.Values)
            {
                if (framework.IsInstalled())
                {
                    // An empty ServicePack, from a base build or from no decoding, drops that slot
                    // from the heading, e.g. VersionFull 3.5.21022.8 gives .NET Framework v3.5
                    // (3.5.21022.8).
                    if (string.IsNullOrEmpty(framework.ServicePack))
                    {
                        Base.DLLogFile.AddLog(".NET Framework {0} ({1})", framework.Version, framework.VersionFull);
                    }
                    else
                    {
                        Base.DLLogFile.AddLog(".NET Framework {0} {1} ({2})", framework.Version, framework.ServicePack, framework.VersionFull);
                    }

                    Base.DLLogFile.AddLog(string.Empty);

                    if (!string.IsNullOrEmpty(framework.Path))
                    {
                        Base.DLLogFile.AddLog("Path:     " + framework.Path);
                    }

                    if (!string.IsNullOrEmpty(framework.Path64))
                    {
                        Base.DLLogFile.AddLog("Path64:   " + framework.Path64);
                    }

                    if (framework.IsInstalledSDK())
                    {
                        Base.DLLogFile.AddLog("Path SDK: " + framework.PathSDK);
                    }

                    Base.DLLogFile.AddSeparator();
                }
            }
        }


        /// <summary>
        /// Sets ServicePack from VersionFull, which needs at least four dot-separated parts with an
        /// integer fourth part; otherwise nothing changes. The first three parts pick the release
        /// as exact strings, so 04506 does not match 4506, and the fourth part, the build, picks
        /// the level: 2.0.50727.1433 gives SP1 and 2.0.50727.3053 gives SP2.
        /// </summary>
        private void DecodeServicePack(NetFramework framework)
        {
            if (framework == null)
                return;

            int build = 0;

            string[] parts = framework.VersionFull.Split('.');
            if (parts.Length > 3 && int.TryParse(parts[3], out build))
            {
                // A known release whose build lies below every range, e.g. 1.1.4322 with build
                // 500, matches no inner branch and leaves ServicePack as it was rather than
                // marking it unknown.
                if (parts[0] == "1" && parts[1] == "1" && parts[2] == "4322")
                {
                    // Version 1.1
                    if (build >= 573 && build < 2032)
                    {
                        framework.ServicePack = string.Empty;
                        return;
                    }  
                    else if (build >= 2032)
                    {
                        framework.ServicePack = "SP1";
                        return;
                    }
                }
                else if (parts[0] == "2" && parts[1] == "0" && parts[2] == "40607" && parts[3] == "16")
                {
                    // Version 2.0 - Beta 1
                    framework.ServicePack = "Beta 1";
                    return;
                }
                else if (parts[0] == "2" && parts[1] == "0" && parts[2] == "50215" && parts[3] == "44")
                {
                    // Version 2.0 - Beta 2
                    framework.ServicePack = "Beta 2";
                    return;
                }
                else if (parts[0] == "2" && parts[1] == "0" && parts[2] == "50727")
                {
                    // Version 2.0
                    if (build >= 42 && build < 1433)
                    {
                        framework.ServicePack = string.Empty;
                        return;
                    }
                    else if (build >= 1433 && build < 3053)
                    {
                        framework.ServicePack = "SP1";
                        return;
                    }
                    else if (build >= 3053)
                    {
                        framework.ServicePack = "SP2";
                        return;
                    }
                }
                else if (parts[0] == "3" && parts[1] == "0" && parts[2] == "04506")
                {
                    // Version 3.0
                    if (build >= 26 && build < 648)
                    {
                        framework.ServicePack = string.Empty;
                        return;
                    }
                    else if (build >= 648 && build < 2152)
                    {
                        framework.ServicePack = "SP1";
                        return;
                    }
                    else if (build >= 2152)
                    {
                        framework.ServicePack = "SP2";
                        return;
                    }
                }
                else if (parts[0] == "3" && parts[1] == "0" && parts[2] == "30729")
                {
                    // Version 3.0
                    framework.ServicePack = "SP2";
                    return;
                }
                else if (parts[0] == "3" && parts[1] == "5" && parts[2] == "21022")
                {
                    // Version 3.5
                    framework.ServicePack = string.Empty;
                    return;
                }
                else if (parts[0] == "3" && parts[1] == "5" && parts[2] == "30729")
                {
                    // Version 3.5
                    framework.ServicePack = "SP1";
                    return;
                }
                else if (parts[0] == "4" && parts[1] == "0" && parts[2] == "30319")
                {
                    // Version 4.0
                    framework.ServicePack = "SP1";
                    return;
                }
                else
                {
                    // Reached only when the first three parts name none of the releases above;
                    // every 4.0.30319 build, by contrast, is reported as SP1.
                    framework.ServicePack = "SP unknown";
                }
            }
        }
    }
}

using System;
using System.IO;
using Microsoft.Win32;
using Zennefen.Base;

namespace Zennefen.Installation
{
    public class CoClass
    {
        public readonly string ProgID;
        public readonly string Guid;

        public CoClass(string progid, string guid)
        {
            ProgID = progid;
            Guid = guid;
        }

        public override string ToString()
        {
            return ProgID + " - " + Guid;
        }
    }

    public class TypeLibrary
    {
        public readonly string Name;
        public readonly string Guid;
        public readonly PlatformType Platform;

        public TypeLibrary(string name, string guid, PlatformType platform)
        {
            Name = name;
            Guid = guid;
            Platform = platform;
        }

        public override string ToString()
        {
            return Name + " - " + Guid;
        }
    }

    public class ProxyStub
    {
        public readonly string Name;
        public readonly string Guid;
        public readonly PlatformType Platform;

        public ProxyStub(string name, string guid, PlatformType platform)
        {
            Name = name;
            Guid = guid;
            Platform = platform;
        }

        public override string ToString()
        {
            return Name + " - " + Guid;
        }
    }

    public class Interop
    {
        public readonly string Name;
        public readonly PlatformType Platform;

        public Interop(string name, PlatformType platform)
        {
            Name = name;
            Platform = platform;
        }

        public override string ToString()
        {
            return Name + " - " + Platform;
        }
    }

    /// <summary>
    /// Application info class
    /// </summary>
    public class ZennefenAppInfo : ICloneable
    {
        private string _Name;
        private string _InternalName;
        private string _RegKeyName;
        private string _AppPath;
        private string _Version;
        private int _Row;
        private int _Build;

        public readonly string ExeName;
        public readonly TypeLibrary[] TypeLibraries;
        public readonly ProxyStub[] ProxyStub;
        public readonly Interop[] Interops;
        public readonly PlatformType Platform;
        public readonly CoClass[] CoClasses;

        /// <summary>
        /// Name of tha application
        /// </summary>
        public string Name { get { return _Name; } }

        /// <summary>
        /// Internal name of tha application
        /// </summary>
        public string InternalName { get { return _InternalName; } }

        /// <summary>
        /// Name of application reg key
        /// </summary>
        public string RegKeyName { get { return _RegKeyName; } }

        /// <summary>
        /// Path of application
        /// </summary>
        public string AppPath { get { return _AppPath; } }

        /// <summary>
        /// Version of application
        /// </summary>
        public string Version { get { return _Version; } }

        /// <summary>
        /// Version row in format '24.xx'
        /// </summary>
        public int Row { get { return _Row; } }

        /// <summary>
        /// Version build in format 'xx.24'
        /// </summary>
        public int Build { get { return _Build; } }

        /// <summary>
        /// True when the registry key name still holds a format placeholder that Initialize fills
        /// with the version.
        /// </summary>
        public bool Parametrized { get { return RegKeyName.Contains("{"); } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name of tha application</param>
        /// <param name="internalName">Internal name of tha application</param>
        /// <param name="regKeyName">Name of tha application regestration key</param>
        /// <param name="exeName">Name of tha application executable</param>
        /// <param name="platform">Required platform of tha application</param>
        /// <param name="ps">Its proxy stubs</param>
        /// <param name="tlbList">Its type libraries</param>
        /// <param name="coClasses">Its COM classes</param>
        /// <param name="interops">Its interop assemblies</param>
        public ZennefenAppInfo(
            string name,
            string internalName,
            string regKeyName,
            string exeName,
            PlatformType platform,
            ProxyStub[] ps = null,
            TypeLibrary[] tlbList = null,
            CoClass[] coClasses = null,
            Interop[] interops = null)
        {
            _Name = name;
            _InternalName = internalName;
            _RegKeyName = regKeyName;
            ExeName = exeName;
            TypeLibraries = tlbList;
            this.ProxyStub = ps;
            Interops = interops;
            Platform = platform;

            CoClasses = coClasses;
        }

        /// <summary>
        /// A shallow copy: the array fields are shared with the source. AppPath, Version, Row and
        /// Build are not copied, so a clone must be initialized again.
        /// </summary>
        public ZennefenAppInfo(ZennefenAppInfo info)
        {
            _Name = info.Name;
            _InternalName = info.InternalName;
            _RegKeyName = info.RegKeyName;
            ExeName = info.ExeName;
            TypeLibraries = info.TypeLibraries;
            this.ProxyStub = info.ProxyStub;
            Interops = info.Interops;
            Platform = info.Platform;

            CoClasses = info.CoClasses;
        }

        /// <summary>
        /// Initialization of application info structure
        /// mainly from registry
        /// </summary>
        /// <returns>Returns TRUE for successful initialization and FALSE for unsuccessful one.</returns>
        public bool Initialize(string version)
        {
            // RegKeyName and InternalName are format strings when they contain "{"; here the
            // version is substituted. Example: "App {0}" with "24" gives "App 24". Initialize
            // changes these fields in place, so a second call on the same object finds no
            // placeholder left.
            if (Parametrized)
            {
                _RegKeyName = string.Format(_RegKeyName, version);
                _InternalName = string.Format(_InternalName, version);
            }

            string appFolder = DLRegistry.GetAppFolder(RegKeyName, Platform);
            // AppPath is set only when the folder really exists, so it stays null for an app that
            // is registered but removed.
            if (Directory.Exists(appFolder))
                _AppPath = appFolder;

            // The version comes from HKLM\SOFTWARE\ZENNEFEN\<RegKeyName>, read in the registry
            // view of Platform. Example: "24.3" gives Row 24 and Build 3. A version with no dot,
            // or parts that are not numbers, leaves Row or Build at 0.
            _Version = DLRegistry.GetRegLMSoftwareValue(@"ZENNEFEN\" + RegKeyName, "Version", Platform);
            string[] split = _Version.Split(new char[] { '.' });
            if (split.Length > 1)
            {
                int.TryParse(split[0], out _Row);
                int.TryParse(split[1], out _Build);
            }

            // Success needs the folder and the executable inside it to exist; the version does not
            // take part in this.
            return !string.IsNullOrEmpty(AppPath) &&
                    Directory.Exists(AppPath) &&
                    File.Exists(Path.Combine(AppPath, ExeName));
        }

        /// <summary>
        /// Check the application COM server
        /// </summary>
        /// <returns>Returns TRUE if the application is the registered COM server.</returns>
        public bool IsActiveCOMServer()
        {
            // Only the first COM class is checked; it stands for the whole application. With no
            // classes, or an empty first GUID, there is nothing to look up and the answer is
            // false.
            if (CoClasses == null || CoClasses.Length == 0 || string.IsNullOrEmpty(CoClasses[0].Guid))
                return false;

            string keyName = string.Empty;

            // A 32-bit application on a 64-bit system registers its classes under the Wow6432Node
            // view of HKEY_CLASSES_ROOT, so the key path gains that prefix there.
            if (SystemTools.Platform != PlatformType.x86 && Platform == PlatformType.x86)
                keyName += "Wow6432Node" + Path.DirectorySeparatorChar;
            keyName = Path.Combine(keyName, "CLSID");
            keyName = Path.Combine(keyName, CoClasses[0].Guid);
            keyName = Path.Combine(keyName, "LocalServer32");

            RegistryKey keyServer = Registry.ClassesRoot.OpenSubKey(keyName);
            if (keyServer == null)
                return false;

            // The default value of LocalServer32 holds the server command line, its executable
            // possibly quoted. Without quotes it is turned into a long path so it can be compared
            // with AppPath, which may hold long folder names.
            string serverName = SystemTools.GetLongPath((keyServer.GetValue(string.Empty) as string ?? string.Empty).Replace("\"", string.Empty));
            keyServer.Close();

            // Plain concatenation, not Path.Combine, so the match only succeeds when AppPath
            // already ends with a separator. The check is a case-insensitive prefix match, so a
            // registered server path with arguments after the executable still counts.
            return serverName.StartsWith(AppPath + ExeName, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Setup the application like COM server
        /// </summary>
        /// <returns>Returns FALSE for unsuccessful setting.</returns>
        public bool SetActiveCOMServer()
        {
            // Registers the executable as a COM server by running it with /REGSERVER. The result
            // reports only whether the command ran successfully.
            return SystemTools.RunCommand(Path.Combine(AppPath, ExeName), string.Empty, "/REGSERVER");
        }

        public void AddToLog()
        {
            DLLogFile.AddLog("AppName:    {0}", InternalName);
            DLLogFile.AddLog("AppVersion: {0}", Version);
            if (string.IsNullOrEmpty(AppPath))
                DLLogFile.AddLog("AppPath:    not found");
            else
                DLLogFile.AddLog("AppPath:    {0}", AppPath);
        }

        public override string ToString()
        {
            // Every platform other than x86 is shown as 64-bit.
            string platform = (Platform == PlatformType.x86) ? "32-bit" : "64-bit";
            return string.Format("{0} {1} ({2})", Name, Version, platform);
        }

        #region Cloneable

        public object Clone()
        {
            return new ZennefenAppInfo(this);
        }

        #endregion
    }

}

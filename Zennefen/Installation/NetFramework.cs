/*
 * Holds what the detector finds for one .NET Framework registry entry: the version names, the
 * 32-bit and 64-bit install folders, the SDK folder, the release and the service pack text. String
 * fields start as Unknown or empty, and the two checks below test only whether a path field was
 * filled.
 */
using System;

namespace Zennefen.Installation
{
    class NetFramework
    {
        // http://msdn.microsoft.com/en-us/library/8z6watww%28v=vs.100%29.aspx - Versions in the Registry

        // HKLM\SOFTWARE\Microsoft\NET Framework Setup\NDP\{VERSION}
        public const string VersionUnknown = "Unknown"; // not official

        public const string Version11 = "v1.1.4322";
        public const string Version20 = "v2.0.50727";
        public const string Version30 = "v3.0";
        public const string Version35 = "v3.5";
        public const string Version40 = "v4";
        public const string Version40C = "v4 Client";
        public const string Version40F = "v4 Full";

        public string Version = VersionUnknown; // short name, e.g. v2.0.50727
        public string VersionFull = VersionUnknown; // too long, e.g. 2.0.50727 575
        public string Path = string.Empty; // PlatformType x86
        public string Path64 = string.Empty; // PlatformType x64
        public string PathSDK = string.Empty;
        public string ServicePack = string.Empty;
        public string Release = string.Empty;

        /// <summary>
        /// Only the 32-bit Path counts here, so an entry that received just Path64 reports false
        /// and is left out of the detector's log.
        /// </summary>
        public bool IsInstalled()
        {
            return (!string.IsNullOrEmpty(this.Path));
        }

        public bool IsInstalledSDK()
        {
            return (!string.IsNullOrEmpty(this.PathSDK));
        }
    }
}

using System.IO;
using Microsoft.Win32;

namespace Zennefen.Base
{
    /// <summary>
    /// Folders and values that the Zennefen applications keep on the machine.
    /// </summary>
    public static class DLRegistry
    {
        /// <summary>
        /// Zennefen folder in the user's temp folder, with projectName below it when given.
        /// </summary>
        public static string GetLogsFolder(string projectName)
        {
            string folder = Path.Combine(Path.GetTempPath(), "Zennefen");
            if (!string.IsNullOrEmpty(projectName))
            {
                folder = Path.Combine(folder, projectName);
            }

            return folder;
        }

        /// <summary>
        /// Value under HKLM\SOFTWARE\key, read in the registry view of platform; string.Empty when
        /// the key or the value is missing.
        /// </summary>
        public static string GetRegLMSoftwareValue(string key, string valueName, PlatformType platform)
        {
            // 32-bit installations on a 64-bit OS write their keys to the WOW64 view.
            string keyName = (SystemTools.Platform == PlatformType.x64 && platform == PlatformType.x86)
                ? @"SOFTWARE\Wow6432Node\" + key
                : @"SOFTWARE\" + key;

            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(keyName);
            if (regKey == null)
            {
                return string.Empty;
            }

            object value = regKey.GetValue(valueName);
            regKey.Close();

            return (value == null) ? string.Empty : value.ToString();
        }

        /// <summary>
        /// Folder of an application, from the value AppFolder of its ZENNEFEN key.
        /// </summary>
        public static string GetAppFolder(string regKeyName, PlatformType platform)
        {
            return GetRegLMSoftwareValue(@"ZENNEFEN\" + regKeyName, "AppFolder", platform);
        }
    }
}

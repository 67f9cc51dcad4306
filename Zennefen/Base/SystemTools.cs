using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Zennefen.Base
{
    /// <summary>
    /// Levels reported by SystemTools.GetElevationType.
    /// </summary>
    public enum ElevationType
    {
        None    = 0,
        Error   = 1,
		Default = 2,
		Full	= 3,
		Limited = 4,
    }

    public enum PlatformType
    {
        x64 = 0,
        x86 = 1
    }

    /// <summary>
    /// Facts about the running system, and a way to run programs.
    /// </summary>
    public static class SystemTools
    {
        // TOKEN_INFORMATION_CLASS.TokenElevationType
        private const int TokenElevationTypeClass = 18;

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool GetTokenInformation(IntPtr tokenHandle, int tokenInformationClass, out int tokenInformation, int tokenInformationLength, out int returnLength);

        /// <summary>
        /// Platform of the operating system, not of this process.
        /// </summary>
        public static PlatformType Platform
        {
            get { return Environment.Is64BitOperatingSystem ? PlatformType.x64 : PlatformType.x86; }
        }

        /// <summary>
        /// UAC elevation of the current token; the Windows values start at 1, ElevationType at 2.
        /// </summary>
        public static ElevationType GetElevationType()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                int elevation;
                int length;
                if (!GetTokenInformation(identity.Token, TokenElevationTypeClass, out elevation, sizeof(int), out length))
                {
                    return ElevationType.Error;
                }

                return (ElevationType)(elevation + 1);
            }
        }

        /// <summary>
        /// Long form of a path; a missing path gives an empty string.
        /// </summary>
        public static string GetLongPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            return Path.GetFullPath(path);
        }

        /// <summary>
        /// Runs a program without a shell and waits for it.
        /// </summary>
        /// <returns>Returns TRUE when the program ended with exit code 0.</returns>
        public static bool RunCommand(string fileName, string workingDirectory, string arguments)
        {
            DLLogFile.AddLog("Running: {0} {1}", fileName, arguments);

            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments);
            startInfo.UseShellExecute = false;
            startInfo.WorkingDirectory = workingDirectory;

            using (Process process = Process.Start(startInfo))
            {
                process.WaitForExit();
                DLLogFile.AddLog("Exit code: {0}", process.ExitCode);
                return process.ExitCode == 0;
            }
        }

        /// <summary>
        /// Windows folder, ending with a separator.
        /// </summary>
        public static string GetWindowsFolder()
        {
            string folder = Environment.GetEnvironmentVariable("windir");
            if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                folder += Path.DirectorySeparatorChar;
            }

            return folder;
        }
    }
}

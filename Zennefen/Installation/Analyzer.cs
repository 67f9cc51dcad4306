/*
 * Runs three diagnostic sections in a fixed order, each between a start and an end log entry: the
 * .NET Framework check, the Office and OpenOffice servers with the Excel type library check, and
 * the RF-COM/RS-COM installations and servers. The Office and RF-COM sections catch any exception,
 * log it and end as failed, so the later sections still run. The .NET section has no such guard.
 * WriteRecords is called once, after the last section.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Zennefen.Base;

namespace Zennefen.Installation
{
    /// <summary>
    /// Diagnostics of the machine: .NET Framework, Office and OpenOffice, RF-COM / RS-COM.
    /// </summary>
    static class Analyzer
    {
        /// <summary>
        /// Type library of Microsoft Excel
        /// </summary>
        private const string ExcelTypeLibrary = @"TypeLib\{00020813-0000-0000-C000-000000000046}";

        /// <summary>
        /// Run every diagnostic and write the summary into the log
        /// </summary>
        /// <param name="excelAutofix">Remove the known broken Excel registrations</param>
        public static void Start(bool excelAutofix)
        {
            DLLogFile.AddSeparator();

            DLLogFile.AddStartLog(".NET Framework diagnostics");
            NetFrameworkDetector.DetectAndLog();
            DLLogFile.AddEndLog(true);

            DLLogFile.AddStartLog("Microsoft Office and OpenOffice diagnostics");
            bool result = true;
            try
            {
                LogServer("Excel.Application", true);
                LogServer("com.sun.star.ServiceManager", true);
                CheckExcelTypeLibrary(excelAutofix);
            }
            catch (Exception ex)
            {
                DLLogFile.AddLog(ex);
                result = false;
            }
            DLLogFile.AddEndLog(result);

            DLLogFile.AddStartLog("RF-COM / RS-COM diagnostics");
            result = true;
            try
            {
                foreach (ZennefenAppInfo info in new AppTools().ZennefenAppInfo.Values)
                {
                    info.AddToLog();
                    DLLogFile.AddLog("Active COM server: {0}", info.IsActiveCOMServer() ? "yes" : "no");
                }

                // Missing RFEM or RSTAB servers are logged as plain lines. Missing Excel and
                // OpenOffice servers above are warnings.
                LogServer("RFEM5.Application", false);
                LogServer("RSTAB8.Application", false);
            }
            catch (Exception ex)
            {
                DLLogFile.AddLog(ex);
                result = false;
            }
            DLLogFile.AddEndLog(result);

            DLLogFile.WriteRecords();
        }

        /// <summary>
        /// Log the registered server of a ProgID and its version
        /// </summary>
        private static void LogServer(string progID, bool warn)
        {
            string path = AppTools.GetActiveVersionPath(progID);
            // A null or empty path counts as not registered. The warn flag only decides whether
            // that is logged as a warning or as a plain line.
            if (!string.IsNullOrEmpty(path))
            {
                DLLogFile.AddLog("{0}: {1} ({2})", progID, path, AppTools.GetActiveVersion(progID));
            }
            else if (warn)
            {
                DLLogFile.AddWarning("{0} is not registered", progID);
            }
            else
            {
                DLLogFile.AddLog("{0} is not registered", progID);
            }
        }

        /// <summary>
        /// A removed Office may leave Excel's type library registered with a version whose
        /// library file is gone, which breaks the automation of Excel.
        /// </summary>
        private static void CheckExcelTypeLibrary(bool autofix)
        {
            // The key is opened writable only with autofix, so a run without it can never delete
            // anything. When the key is missing, Excel's library was never registered and there is
            // nothing to check.
            RegistryKey typeLibrary = Registry.ClassesRoot.OpenSubKey(ExcelTypeLibrary, autofix);
            if (typeLibrary == null)
            {
                return;
            }

            // GetSubKeyNames returns an array, so deleting a version inside the loop does not
            // disturb the iteration. A version is kept when either its win32 or its win64 entry
            // names an existing file. For example, with 1.9 pointing at an existing file and 1.7
            // at a missing one, only 1.7 is reported, and with autofix only 1.7 is deleted.
            foreach (string version in typeLibrary.GetSubKeyNames())
            {
                if (File.Exists(GetLibraryFile(typeLibrary, version + @"\0\win32"))
                    || File.Exists(GetLibraryFile(typeLibrary, version + @"\0\win64")))
                {
                    continue;
                }

                DLLogFile.AddWarning("Excel type library {0} is registered, but its file does not exist", version);
                if (autofix)
                {
                    typeLibrary.DeleteSubKeyTree(version);
                    DLLogFile.AddLog("Excel type library {0} removed from the registry", version);
                }
            }

            typeLibrary.Close();
        }

        private static string GetLibraryFile(RegistryKey typeLibrary, string name)
        {
            RegistryKey key = typeLibrary.OpenSubKey(name);
            if (key == null)
            {
                return string.Empty;
            }

            // This is null when the default value is absent or is not a string. Like the empty
            // string for a missing key, it makes File.Exists false, so a version without any
            // library path counts as broken.
            string path = key.GetValue(string.Empty) as string;
            key.Close();
            return path;
        }
    }
}

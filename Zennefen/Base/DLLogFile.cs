/*
 * Keeps one process-wide log file. StartLog opens a new, truncated file and writes a header
 * describing the OS and this process, and every Add* method then passes its text through
 * WriteLine, which writes only while a writer is open. All messages share one indentation prefix;
 * AddStartLog and AddEndLog grow and shrink it in pairs. Errors, warnings and exceptions are also
 * kept in static collections so that WriteRecords can append a summary. StopLog closes the file
 * and by default clears those collections, and anything written while no file is open is dropped
 * from the file but still recorded in them.
 */
using Microsoft.Win32;
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Zennefen.Base
{
    public class DLLogFile
    {
        /// <summary>
        /// While this constant is false, AddInfo writes nothing.
        /// </summary>
        private const bool LogLevelInfo = false;
        /// <summary>
        /// While false, WriteLine does not copy lines to the console.
        /// </summary>
        private const bool LogConsole = false;

        /// <summary>
        /// Messages AddLogOnce has already written. Neither ClearRecords nor StopLog empties it, so
        /// a message stays suppressed for the rest of the process, even in a later log.
        /// </summary>
        static StringCollection AddedOnce = new StringCollection();
        /// <summary>
        /// These three collections hold complete formatted lines (time, offset, prefix) for
        /// WriteRecords and keep growing until ClearRecords.
        /// </summary>
        static StringCollection ErrorMessages = new StringCollection();
        static StringCollection WarningMessages = new StringCollection();
        static StringCollection ExceptionMessages = new StringCollection();

        /// <summary>
        /// The open writer. Null means logging is off, and WriteLine then discards file output.
        /// </summary>
        private static StreamWriter Log;
        private static string _LogPath = String.Empty;
        /// <summary>
        /// Indentation put in front of messages, two spaces per level.
        /// </summary>
        private static string offset = String.Empty;

        private static string TimeNow
        {
            // Local time only, with no date, in the current culture's long time format, followed
            // by " - ".
            get { return System.DateTime.Now.ToLongTimeString() + " - "; }
        }


        public static string LogPath
        {
            get { return _LogPath; }
        }

        /// <summary>
        /// Start Logging
        /// </summary>
        public static void StartLog(string fileName, string projectName)
        {
            // Resolves the folder first so that the full path can be compared with the open log's
            // path.
            string path = DLRegistry.GetLogsFolder(projectName);

            // A repeated call for the log that is open at this path keeps it and its records
            // instead of truncating it.
            if (Log != null
                &&
                Tools.EqualsNoCase(_LogPath, Path.Combine(path, fileName)))
            {
                return;
            }

            // A different path, or no open log, goes to the overload, which replaces any open log.
            StartLog(fileName, projectName, path);
        }
        /// <summary>
        /// Creates the folder if needed and deletes any file already there, so each start begins an
        /// empty file and then writes the header.
        /// </summary>
        public static void StartLog(string fileName, string projectName, string logPath)
        {
            if (Log != null)
            {
                // The previous writer is closed before a new one replaces it.
                Log.Close();
            }

            try
            {
                if (!Directory.Exists(logPath))
                {
                    Directory.CreateDirectory(logPath);
                }

                // From here on, logPath holds the full file path rather than the folder.
                logPath = Path.Combine(logPath, fileName);
                if (File.Exists(logPath))
                {
                    File.Delete(logPath);
                }

                // FileShare.ReadWrite lets ShowFile open the file in Notepad while this writer
                // still holds it.
                Log = new StreamWriter(File.Open(logPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite));
                // Each line reaches the file without an explicit flush, so the file stays complete
                // even if the process ends without StopLog.
                Log.AutoFlush = true;
                // Set before AddBasicInformation, because the header prints LogPath.
                _LogPath = logPath;

                AddBasicInformation();
            }
            catch (Exception ex)
            {
                // A failure is reported only on the console. A null Log turns file output off.
                Console.WriteLine(ex.Message);
                Log = null;
            }
        }

        /// <summary>
        /// Stop the logging and close the file
        /// </summary>
        public static void StopLog(bool clearLogs = true)
        {
            if (Log != null)
            {
                // Written before Close, because once Log is null WriteLine would drop it.
                AddText("Closing log file");

                Log.Close();
                Log = null;

                _LogPath = String.Empty;
            }

            if (clearLogs)
            {
                // Passing false keeps the counts, so a later WriteRecords can still report them.
                ClearRecords();
            }
        }


        #region Actions

        /// <summary>
        /// Check if is the log started
        /// </summary>
        public static bool IsLogEnabled()
        {
            return Log != null;
        }

        /// <summary>
        /// Open logging file using notepad.exe
        /// </summary>
        public static void ShowLogFile()
        {
            if (Log != null && !String.IsNullOrEmpty(LogPath))
            {
                ShowFile(LogPath);
            }
        }

        /// <summary>
        /// Open file
        /// </summary>
        public static void ShowFile(String file)
        {
            try
            {
                if (File.Exists(file))
                {
                    // Any failure to start Notepad is written to the log as an exception block.
                    Process.Start("notepad.exe", file);
                }
            }
            catch (Exception ex)
            {
                AddException(ex);
            }
        }
        #endregion


        #region Add texts

        /// <summary>
        /// Writes the header. IntPtr.Size gives the bitness of this process (4 gives x86, 8 gives
        /// x64), unlike SystemTools.Platform, which reports the OS.
        /// </summary>
        private static void AddBasicInformation()
        {
            string platform;
            if (IntPtr.Size == 4)
            {
                platform = "x86";
            }
            else if (IntPtr.Size == 8)
            {
                platform = "x64";
            }
            else
            {
                platform = "Unknown";
            }

            string elevationType = "None";
            try
            {
                // An exception here goes into the header text instead of stopping StartLog. A
                // failed token query returns ElevationType.Error instead.
                elevationType = SystemTools.GetElevationType().ToString();
            }
            catch (Exception ex)
            {
                elevationType = "Error: " + ex.Message;
            }

            // Because the default is "", a missing value skips its header line.
            string productName = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "ProductName", "").ToString();
            if (!String.IsNullOrEmpty(productName))
            {
                AddText("Operation System : " + productName);
            }

            string releaseId = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "ReleaseId", "").ToString();
            if (!String.IsNullOrEmpty(releaseId))
            {
                AddText("Release          : " + releaseId);
            }
            
            string build = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "CurrentBuildNumber", "").ToString();
            if (!String.IsNullOrEmpty(build))
            {
                AddText("Build            : " + build);
            }

            // AddText adds the indentation but no timestamp.
            AddText("Version          : {0}", Environment.OSVersion.VersionString);
            AddText("Platform         : {0}", platform);
            AddText("UAC              : {0}", elevationType);
            AddText("Time             : {0} {1}", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString());
            AddText("Log path         : {0}", LogPath);
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            // {0,-16} pads the assembly name to 16 characters, the width of the labels above, so
            // the colons line up.
            AddText("{0,-16} : {1} ", name.Name, name.Version);
            AddSeparator();
        }

        /// <summary>
        /// Add line "------------------------------"
        /// </summary>
        public static void AddSeparator()
        {
            WriteLine("------------------------------------------------------------------------");
        }

        /// <summary>
        /// Add blank line
        /// </summary>
        public static void AddEmptyLine()
        {
            WriteLine(String.Empty);
        }

        /// <summary>
        /// Add message and increase offset.
        /// </summary>
        public static void AddStartLog(string log)
        {
            // Writes at the current level and then indents. Pair it with AddEndLog.
            AddLog(log);
            OffsetUp();
        }

        /// <summary>
        /// Add message and increase offset.
        /// </summary>
        public static void AddStartLog(string log, params object[] args)
        {
            AddLog(log, args);
            OffsetUp();
        }

        /// <summary>
        /// Decrease offset and add "... done" message.
        /// </summary>
        public static void AddEndLog(bool succeeded)
        {
            // Outdents first so the result lines up with its start line. For example,
            // AddStartLog("Copy") at offset "" writes "t - Copy" and sets offset to two spaces;
            // AddEndLog(true) sets it back to "" and writes "t - ... done".
            OffsetDown();
            AddDone(succeeded);
        }
        
        /// <summary>
        /// Add "... done" message
        /// </summary>
        public static void AddDone(bool succeeded)
        {
            if (succeeded)
            {
                AddLog("... done");
            }
            else
            {
                AddLog("... failed");
            }
        }

        /// <summary>
        /// Add message
        /// </summary>
        public static void AddText(string log)
        {
            WriteLine(offset + log);
        }

        public static void AddText(string log, params object[] args)
        {
            // With arguments, literal braces in log must be doubled for string.Format.
            AddText(string.Format(log, args));
        }

        /// <summary>
        /// Add message with date and offset
        /// </summary>
        public static void AddLog(string log)
        {
            WriteLine(TimeNow + offset + log);
        }

        public static void AddLog(string log, params object[] args)
        {
            AddLog(string.Format(log, args));
        }

        /// <summary>
        /// Add message with date and offset. Log message only once.
        /// </summary>
        public static void AddLogOnce(string log)
        {
            // The message must match earlier text exactly, by ordinal comparison, to be
            // suppressed.
            if (!AddedOnce.Contains(log))
            {
                AddLog(log);
                AddedOnce.Add(log);
            }
        }

        public static void AddLog(Exception ex)
        {
            AddException(ex);
        }

        /// <summary>
        /// Add exception message with date and offset
        /// </summary>
        public static void AddException(Exception ex, string specification = null)
        {
            // Writes the details as a block framed by separators, then records a one-line summary.
            AddSeparator();

            AddLog("EXCEPTION start");
            AddSeparator();

            if (!String.IsNullOrEmpty(specification))
            {
                AddLog("Specification: " + specification);
            }

            AddLog("Source: " + ex.Source);
            AddLog("Message: " + ex.Message);

            if (ex.InnerException != null)
            {
                AddLog("Inner Exception: " + ex.InnerException.Message);
            }

            AddLog("Stack");
            // Written as one AddLog, so only its first line carries the time and offset. An
            // exception that was never thrown has no stack trace, which gives a line holding only
            // time and offset.
            AddLog(ex.StackTrace);

            AddSeparator();
            AddLog("EXCEPTION End");
            AddSeparator();

            // Newlines become '|' so the summary stays on one line in WriteRecords. It is recorded
            // even when no log is open.
            string line = TimeNow + offset + "EXCEPTION: " + ex.Message.Replace('\n', '|');
            ExceptionMessages.Add(line);
        }

        public static void AddError(string error)
        {
            // Recorded for the summary whether or not a file is open.
            string line = TimeNow + offset + "ERROR: " + error;
            WriteLine(line);
            ErrorMessages.Add(line);
        }

        public static void AddError(string error, params object[] args)
        {
            AddError(string.Format(error, args));
        }

        /// <summary>
        /// Add warning message with date and offset
        /// </summary>
        public static void AddWarning(string warning)
        {
            string line = TimeNow + offset + "WARNING: " + warning;
            WriteLine(line);
            WarningMessages.Add(line);
        }

        public static void AddWarning(string warning, params object[] args)
        {
            AddWarning(string.Format(warning, args));
        }

        /// <summary>
        /// Add info message: No date and time.
        /// </summary>
        public static void AddInfo(string info)
        {
            if (LogLevelInfo)
            {
                AddText(info);
            }
        }
        #endregion


        #region Offset

        /// <summary>
        /// Add two spaces to offset
        /// </summary>
        public static void OffsetUp()
        {
            offset += "  ";
        }

        /// <summary>
        /// Remove two spaces from offset.
        /// </summary>
        public static void OffsetDown()
        {
            // Below zero the offset stays empty. It grows only in steps of two, so a length under
            // 2 means empty.
            if (offset.Length < 2)
            {
                offset = String.Empty;
                return;
            }

            // Removes the last level, for example four spaces becoming two.
            offset = offset.Substring(0, offset.Length - 2);
        }
        #endregion


        #region Write lines to the log


        /// <summary>
        /// Appends the counts and then each non-empty list. The lists are not cleared here, so
        /// calling this again repeats them.
        /// </summary>
        public static void WriteRecords()
        {
            AddEmptyLine();
            AddSeparator();

            WriteLine(String.Format("{0}Errors: {1}, Warnings: {2}, Exceptions: {3}",
                TimeNow,
                ErrorMessages.Count,
                WarningMessages.Count,
                ExceptionMessages.Count));

            if (ErrorMessages.Count > 0)
            {
                AddEmptyLine();
                WriteLine("Errors:");

                foreach (string error in ErrorMessages)
                {
                    WriteLine(error);
                }
            }

            if (WarningMessages.Count > 0)
            {
                AddEmptyLine();
                WriteLine("Warnings:");

                foreach (string warning in WarningMessages)
                {
                    WriteLine(warning);
                }
            }

            if (ExceptionMessages.Count > 0)
            {
                AddEmptyLine();
                WriteLine("Exceptions:");

                foreach (string exceptionMessage in ExceptionMessages)
                {
                    WriteLine(exceptionMessage);
                }
            }

            AddSeparator();
            AddEmptyLine();
        }

        public static void ClearRecords()
        {
            // AddedOnce is left as it is.
            ErrorMessages.Clear();
            WarningMessages.Clear();
            ExceptionMessages.Clear();
        }

        /// <summary>
        /// The single output point for every message. Its Log check is what makes calls before
        /// StartLog harmless.
        /// </summary>
        protected static void WriteLine(string message)
        {
            if (Log != null)
            {
                Log.WriteLine(message);
            }

            if (LogConsole)
            {
                Console.WriteLine(message);
            }
        }
        #endregion

    }
}

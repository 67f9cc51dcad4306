/*
 * Opens a log, then either shows the main window when there are no arguments or handles a single
 * command line switch. The /i and /u switches install or uninstall an application looked up by a
 * key built from name, version and a last argument; /gi, /gu and /gl add to, remove from or list
 * the global assembly cache; /li lists applications; /rs activates a COM server. Results are
 * written to standard output, and failures go to the log and the error stream. Each branch catches
 * its own exceptions, and an outer handler sits around the whole dispatch.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Zennefen.Base;

namespace Zennefen.Installation
{
    static class Program
    {
        /// <summary>
        /// Set once any argument is given, before the command is dispatched.
        /// </summary>
        public static bool CmdLineMode = false;

        #region cmd line Console workaround
        /// <summary>
        /// Win32 console functions from kernel32; SetLastError makes a failure code readable
        /// through Marshal.GetLastWin32Error after a call returns false.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool AllocConsole();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeConsole();

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool AttachConsole(int dwProcessId);
        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Left empty for any other argument count or switch, which gives the plain
            // "DLInstaller.log" name.
            string logSuffix = string.Empty;
            #region Main CMD line creates separate log for each application
            // With exactly four arguments for /i or /u, the log file name carries the app, its
            // version up to the second dot and the last argument.
            if (args.Length == 4)
            {
                if (Tools.EqualsNoCase(args[0], "/i")
                    || Tools.EqualsNoCase(args[0], "-i")
                    || Tools.EqualsNoCase(args[0], "/u")
                    || Tools.EqualsNoCase(args[0], "-u"))
                {
                    // Position of the first dot; when there is none, the -1 + 1 below starts the
                    // second search at 0, and it finds nothing too.
                    int index = args[2].IndexOf('.');
                    // Second dot position: "5.12.3" gives index 4, so version becomes "5.12"; with
                    // fewer than two dots the whole string is used.
                    index = args[2].IndexOf('.', index + 1);

                    string version = (index < 0) ? args[2] : args[2].Substring(0, index);
                    // Example: "/i", "RFEM", "5.12.3", "x64" gives "_RFEM_5.12_x64", so the log
                    // becomes "DLInstaller_RFEM_5.12_x64.log".
                    logSuffix = string.Format("_{0}_{1}_{2}", args[1], version, args[3]);
                }
            }
            #endregion

            // Started before the try block so that every branch below, including the GUI path, can
            // write to the same log.
            DLLogFile.StartLog(string.Format("DLInstaller{0}.log", logSuffix), string.Empty);

            try
            {
                // No arguments opens the window; any argument switches to command line mode and
                // unknown switches do nothing.
                if (args.Length == 0)
                {
                    // Gui mode
                    Application.EnableVisualStyles();
                    // This has to run before any window is created, so it stays ahead of the
                    // MainForm construction.
                    Application.SetCompatibleTextRenderingDefault(false);

                    // Run returns when the form closes, and the using block then disposes the
                    // form.
                    using (MainForm mainForm = new MainForm())
                    {
                        Application.Run(mainForm);
                    }
                }
                else
                {
                    // Command line mode
                    CmdLineMode = true;
                    // Every switch is accepted in both slash and dash spellings, compared through
                    // Tools.EqualsNoCase.
                    if (Tools.EqualsNoCase(args[0], "/i") || Tools.EqualsNoCase(args[0], "-i")
                        || Tools.EqualsNoCase(args[0], "/u") || Tools.EqualsNoCase(args[0], "-u"))
                    {
                        // Inside this branch exactly one of the two flags is true, because the
                        // condition above matched one of the four spellings.
                        bool install = Tools.EqualsNoCase(args[0], "/i") || Tools.EqualsNoCase(args[0], "-i");
                        bool uninstall = Tools.EqualsNoCase(args[0], "/u") || Tools.EqualsNoCase(args[0], "-u");

                        try
                        {
                            // The key uses only the first version part for three-part versions and
                            // the first two otherwise, e.g. "RFEM", "5.12.3", "x64" gives
                            // "RFEM_5_x64".
                            string[] versionparts = args[2].Split('.');
                            string key;
                            // With "RFEM", "5.12", "x64" the else branch gives "RFEM_5.12_x64". A
                            // version with no dot makes versionparts[1] throw, and the catch below
                            // handles it, just as it handles missing args[2] or args[3].
                            if (versionparts.Length == 3)
                            {
                                key = string.Format("{0}_{1}_{2}", args[1], versionparts[0], args[3]);
                            }
                            else
                            {
                                key = string.Format("{0}_{1}.{2}_{3}", args[1], versionparts[0], versionparts[1], args[3]);
                            }

                            // The application table is looked up by the key just built; an unknown
                            // key is only logged and prints nothing to the console.
                            AppTools appTools = new AppTools();

                            if (!appTools.ZennefenAppInfo.ContainsKey(key))
                            {
                                Base.DLLogFile.AddLog(string.Format("Application with name '{0}' not found.", key));
                            }
                            else
                            {
                                // One Installer serves either direction; both calls report success
                                // as a bool, which is turned into the console message.
                                Installer installer = new Installer();
                                if (install)
                                {
                                    if (installer.Install(appTools.ZennefenAppInfo[key]))
                                    {
                                        Console.Write("Installation succeeded.");
                                    }
                                    else
                                    {
                                        Console.Write("Installation failed.");
                                    }
                                }
                                else if (uninstall)
                                {
                                    if (installer.Uninstall(appTools.ZennefenAppInfo[key]))
                                    {
                                        Console.Write("Uninstallation succeeded.");
                                    }
                                    else
                                    {
                                        Console.Write("Uninstallation failed.");
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Base.DLLogFile.AddLog(ex);
                            // Only one of the two messages can print, since install and uninstall
                            // are mutually exclusive here.
                            if (install) { Console.Error.WriteLine("Installation failed. See file DLInstaller.log for more information."); }
                            else if (uninstall) { Console.Error.WriteLine("Uninstallation failed. See file DLInstaller.log for more information."); }
                        }
                    }
                    else if (Tools.EqualsNoCase(args[0], "/gi") || Tools.EqualsNoCase(args[0], "-gi")
                        || Tools.EqualsNoCase(args[0], "/gu") || Tools.EqualsNoCase(args[0], "-gu"))
                    {
                        bool install = Tools.EqualsNoCase(args[0], "/gi") || Tools.EqualsNoCase(args[0], "-gi");
                        bool uninstall = Tools.EqualsNoCase(args[0], "/gu") || Tools.EqualsNoCase(args[0], "-gu");

                        try
                        {
                            // Only args[1] is used, so any further arguments are ignored.
                            if (args.Length < 2)
                            {
                                Base.DLLogFile.AddLog("Invalid parameters count.");
                                Console.WriteLine("Invalid parameters count.");
                            }
                            else
                            {
                                GACInstaller gacInstaller = new GACInstaller();
                                if (install)
                                {
                                    // For install a missing file is logged as an error and never
                                    // handed to the GAC installer.
                                    if (!System.IO.File.Exists(args[1]))
                                    {
                                        Base.DLLogFile.AddError("File '{0}' not found.", args[1]);
                                        Console.Error.Write("GAC installation failed.");
                                    }
                                    else if (!gacInstaller.Install(args[1]))
                                    {
                                        Console.Error.Write("GAC installation failed.");
                                    }
                                    else
                                    {
                                        Console.Write("GAC installation succeeded.");
                                    }
                                }
                                else if (uninstall)
                                {
                                    // A bare assembly name without a folder skips the file check,
                                    // so it can be removed from the cache by name.
                                    if (System.IO.Path.GetDirectoryName(args[1]).Length > 0 && !System.IO.File.Exists(args[1]))
                                    {
                                        // Logged as an error only; control still continues to the
                                        // uninstall call below.
                                        Base.DLLogFile.AddError("File '{0}' not found.", args[1]);
                                    }

                                    // Uninstall runs even when the file check failed above; that
                                    // check only logs.
                                    if (!gacInstaller.Uninstall(args[1], ""))
                                    {
                                        Console.Error.Write("GAC uninstallation failed.");
                                    }
                                    else
                                    {
                                        Console.Write("GAC uninstallation succeeded.");
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Base.DLLogFile.AddLog(ex);
                            if (install) { Console.Error.WriteLine("GAC installation failed. See file DLInstaller.log for more information."); }
                            else if (uninstall) { Console.Error.WriteLine("GAC uninstallation failed. See file DLInstaller.log for more information."); }
                        }
                    }
                    else if (Tools.EqualsNoCase(args[0], "/gl") || Tools.EqualsNoCase(args[0], "-gl"))
                    {
                        try
                        {
                            GACInstaller gacInstaller = new GACInstaller();

                            // Any arguments after /gl are ignored; the listing goes to the log,
                            // not the console.
                            gacInstaller.ListToLog("Zennefen");
                        }
                        catch (Exception ex)
                        {
                            Base.DLLogFile.AddLog(ex);
                            Console.Error.WriteLine("GAC listing failed. See file DLInstaller.log for more information.");
                        }
                    }
                    else if (Tools.EqualsNoCase(args[0], "/li") || Tools.EqualsNoCase(args[0], "-li"))
                    {
                        // /li needs exactly one value after the switch, and args[1] is passed on
                        // unchanged.
                        if (args.Length != 2)
                        {
                            Console.WriteLine("Invalid parameters count.");
                            Base.DLLogFile.AddLog("Invalid parameters count.");
                        }
                        else
                        {
                            try
                            {
                                // A failure here is only logged; unlike the other switches,
                                // nothing is written to the error stream.
                                Installer.ListApps(args[1]);
                            }
                            catch (Exception ex)
                            {
                                Base.DLLogFile.AddLog(ex);
                            }
                        }
                    }
                    else if (Tools.EqualsNoCase(args[0], "/rs") || Tools.EqualsNoCase(args[0], "-rs"))
                    {
                        try
                        {
                            // Same key format as /i and /u; fewer than four arguments throw and
                            // end up in the catch below.
                            string[] versionparts = args[2].Split('.');
                            string key;
                            if (versionparts.Length == 3)
                            {
                                // Concatenation yields the same key text as the string.Format
                                // calls in the /i and /u branch, e.g. "RFEM_5_x64" for a
                                // three-part version.
                                key = args[1] + "_" + versionparts[0] + "_" + args[3];
                            }
                            else
                            {
                                key = args[1] + "_" + versionparts[0] + "." + versionparts[1] + "_" + args[3];
                            }

                            AppTools appTools = new AppTools();

                            if (!appTools.ZennefenAppInfo.ContainsKey(key))
                            {
                                Base.DLLogFile.AddLog(string.Format("Application with name '{0}' not found.", key));
                            }
                            else
                            {
                                // SetActiveCOMServer is called statically on Installer, so no
                                // Installer instance is created for /rs.
                                if (Installer.SetActiveCOMServer(appTools.ZennefenAppInfo[key]))
                                {
                                    Console.Write("Activation succeeded.");
                                }
                                else
                                {
                                    Console.Write("Activation failed.");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Base.DLLogFile.AddLog(ex);
                            Console.Error.WriteLine("Registration failed. See file DLInstaller.log for more information.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches anything the branch handlers do not, chiefly exceptions escaping the
                // window in GUI mode, so control still reaches StopLog.
                Base.DLLogFile.AddLog(ex);
            }

            // Always reached, since every failure above is caught, so the log is always closed.
            DLLogFile.StopLog(true);
        }

        private static void ShowHelp()
        {
        }
    }
}

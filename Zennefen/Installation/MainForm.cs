/*
 * Drives the installer window. On load it fills the application lists and the Revit version list,
 * then hides the Install, Uninstall and RX-Common.NET tabs, so Revit, Diagnostics and Registration
 * stay visible. Button handlers pass the checked items to the single Installer instance, to the
 * apps themselves or to Analyzer. Each multi-step action folds its per-item results with &= into
 * one flag, and that flag picks the success or error message. Most handlers catch exceptions and
 * write them through Base.DLLogFile, and every Show Log button shares one handler.
 */
using Zennefen.Installation.Revit;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Zennefen.Installation
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Index into tabControl.TabPages in the order the designer adds them, where 0 is the
        /// Install page. It is applied before that page is removed.
        /// </summary>
        private const int DefaultPage = 0;
        /// <summary>
        /// Created once per form and shared by the Revit, RX-Common.NET and Tekla handlers. Each of
        /// those configures or calls it on its own.
        /// </summary>
        private readonly Installer installer;

        #region Form events

        public MainForm()
            : base()
        {
            InitializeComponent();

            installer = new Installer();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                tabControl.SelectedIndex = DefaultPage;
                UpdateApps();

                // The pages are only taken out of the tab strip, not disposed, so their controls
                // and the lists UpdateApps filled still exist. UpdateApps catches its own errors,
                // so these removals run even when app detection fails.
                tabControl.TabPages.Remove(tabPageInstall);
                tabControl.TabPages.Remove(tabPageUninstall);
                tabControl.TabPages.Remove(tabPageRxCommon);

                // Revit tab
                UpdateRevit();
            }
            catch (Exception ex)
            {
                Base.DLLogFile.AddLog(ex);
            }
        }

        /// <summary>
        /// Rebuilds the three application lists from one AppTools lookup, adding every app
        /// unchecked to each list in the same order, then sets button states from the list counts.
        /// Clearing first means repeated calls do not duplicate entries. If the lookup throws, the
        /// lists keep whatever was added before the error, and the buttons follow those counts.
        /// </summary>
        private void UpdateApps()
        {
            clbApplicationsI.Items.Clear();
            clbApplicationsU.Items.Clear();
            clbApplicationsR.Items.Clear();
            try
            {
                foreach (ZennefenAppInfo info in new AppTools().ZennefenAppInfo.Values)
                {
                    clbApplicationsI.Items.Add(info, false);
                    clbApplicationsU.Items.Add(info, false);
                    clbApplicationsR.Items.Add(info, false);
                }
            }
            catch (Exception ex)
            {
                Base.DLLogFile.AddLog(ex);
            }

            // setup buttons state
            btnInstall.Enabled = (clbApplicationsI.Items.Count > 0);
            btnUninstall.Enabled = (clbApplicationsU.Items.Count > 0);
            // CleanUp follows the opposite rule to the other buttons. With 0 apps found, Install,
            // Uninstall and Register are disabled and CleanUp is enabled.
            btnCleanUp.Enabled = (clbApplicationsU.Items.Count == 0);
            btnRegister.Enabled = (clbApplicationsR.Items.Count > 0);
        }

        #endregion Form events

        #region Tab pages events

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void btnInstall_Click(object sender, EventArgs e)
        {
        }

        private void btnUninstall_Click(object sender, EventArgs e)
        {
        }

        private void btnCleanUp_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Registers the COM server of each checked app in turn. &amp;= does not short-circuit, so
        /// a false result or an exception from one app still lets the later apps run, while the
        /// flag stays false. With nothing checked the flag stays true and the success message
        /// appears.
        /// </summary>
        private void btnRegister_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            bool bResult = true;
            foreach (ZennefenAppInfo app in clbApplicationsR.CheckedItems)
            {
                try
                {
                    bResult &= app.SetActiveCOMServer();
                }
                catch (Exception ex)
                {
                    bResult = false;
                    Base.DLLogFile.AddLog(ex);
                }
            }
            Cursor = Cursors.Arrow;
            if (bResult)
                MessageBox.Show("Registration done", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            else
                MessageBox.Show("Registration failed", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// The Start button is disabled while Analyzer.Start runs and re-enabled after the catch,
        /// so it returns whether the analysis succeeds or throws. The Autofix checkbox is the only
        /// option passed in; the two diagnostics checkboxes are fixed as checked because AutoCheck
        /// is false.
        /// </summary>
        private void btnStartDiag_Click(object sender, EventArgs e)
        {
            btnStartDiag.Enabled = false;
            Cursor = Cursors.WaitCursor;
            try
            {
                Analyzer.Start(cbExcelAutofix.Checked);
            }
            catch (Exception ex)
            {
                Base.DLLogFile.AddLog(ex);
                MessageBox.Show(ex.Message, ex.Source);
            }
            Cursor = Cursors.Arrow;
            btnStartDiag.Enabled = true;
        }

        /// <summary>
        /// Shared by every Show Log button. A failure to open the log is only reported in a message
        /// box, not written to the log.
        /// </summary>
        private void btnShowLog_Click(object sender, EventArgs e)
        {
            try
            {
                Base.DLLogFile.ShowLogFile();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.Source);
            }
        }

        /// <summary>
        /// ItemCheck is raised before the clicked item's new state is applied, so CheckedIndices
        /// still holds the earlier selection. Unchecking every other index keeps at most one app
        /// checked for Registration. Unchecking the only checked item clears nothing, since its
        /// index equals e.Index.
        /// </summary>
        private void clbApplicationsR_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            foreach (int index in clbApplicationsR.CheckedIndices)
            {
                if (index != e.Index)
                    clbApplicationsR.SetItemChecked(index, false);
            }
        }
        #endregion Tab pages events

        #region Revit

        /// <summary>
        /// Writes a bracketed detection step to the log and lists every non-obsolete Revit version,
        /// already checked. It then calls the selection handler directly, because adding items does
        /// not raise it, so Install is enabled exactly when something was added. On error a message
        /// is shown and the end log records failure.
        /// </summary>
        private void UpdateRevit()
        {
            Base.DLLogFile.AddSeparator();
            Base.DLLogFile.AddStartLog("Detecting installed Revit versions");
            bool bResult = true;
            try
            {
                RevitInfo[] revitInfos = installer.RevitInstaller.Initialize();
                foreach (RevitInfo info in revitInfos)
                {
                    if (!info.Obsolete)
                        clbRevitStructures.Items.Add(info, true);
                }
                clbRevitStructures_SelectedIndexChanged(null, null);
            }
            catch (Exception ex)
            {
                Base.DLLogFile.AddLog(ex);
                bResult = false;
                MessageBox.Show("Initialization error", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Base.DLLogFile.AddEndLog(bResult);
            Base.DLLogFile.AddSeparator();
        }

        /// <summary>
        /// Installs the add-in for each checked Revit version and ANDs the results. The try wraps
        /// the whole loop, so an exception skips the remaining versions and makes the result false.
        /// The message box appears before the end log entry is written.
        /// </summary>
        private void btnInstallRevit_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            Base.DLLogFile.AddStartLog("Installing Revit Add-ins");
            bool bResult = true;
            try
            {
                foreach (RevitInfo info in clbRevitStructures.CheckedItems)
                    bResult &= installer.InstallRevit(info);
            }
            catch (Exception ex)
            {
                Base.DLLogFile.AddLog(ex);
                bResult = false;
            }
            Cursor = Cursors.Default;
            if (bResult)
                MessageBox.Show("Zennefen Revit Link installed successfully.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show("An error occurred. For more information see log file.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            Base.DLLogFile.AddEndLog(bResult);
        }

        /// <summary>
        /// UpdateRevit also calls this with null arguments, so it must not use sender or e.
        /// </summary>
        private void clbRevitStructures_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnInstallRevit.Enabled = (clbRevitStructures.CheckedItems.Count > 0);
        }
        #endregion Revit

        #region RX-Common.NET
        /// <summary>
        /// The four RX-Common.NET handlers differ only in platform and in whether they register or
        /// unregister. Initialize is called first on the shared installer with an app description
        /// that carries only the platform; empty strings and nulls fill the other arguments.
        /// </summary>
        private void btnRegisterRxCommonX86_Click(object sender, EventArgs e)
        {
            Base.DLLogFile.AddStartLog("Registering RX-Common.NET x86 assembly...");
            bool bResult = true;
            try
            {
                installer.Initialize(new ZennefenAppInfo("", "", "", "", Base.PlatformType.x86, null, null, null, null));
                bResult &= installer.RegisterRxCommonNET();
            }
            catch (Exception ex)
            {
                Base.DLLogFile.AddLog(ex);
                bResult = false;
                Base.DLLogFile.AddEndLog(bResult);
                MessageBox.Show("Registration failed!", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Base.DLLogFile.AddEndLog(bResult);
            Base.DLLogFile.AddSeparator();
        }

        /// <summary>
        /// Same steps as the x86 register handler, calling UnregisterRxCommonNET instead.
        /// </summary>
        private void btnUnregisterRxCommonX86_Click(object sender, EventArgs e)
        {
            Base.DLLogFile.AddStartLog("Unregistering RX-Common.NET x86 assembly...");
            bool bResult = true;
            try
            {
                installer.Initialize(new ZennefenAppInfo("", "", "", "", Base.PlatformType.x86, null, null, null, null));
                bResult &= installer.UnregisterRxCommonNET();
            }
            catch (Exception ex)
            {
                Base.DLLogFile.AddLog(ex);
                bResult = false;
                Base.DLLogFile.AddEndLog(bResult);
                MessageBox.Show("Unregistration failed!", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Base.DLLogFile.AddEndLog(bResult);
            Base.DLLogFile.AddSeparator();
        }

        /// <summary>
        /// Same as the x86 register handler but passes PlatformType.x64 to Initialize.
        /// </summary>
        private void btnRegisterRxCommonX64_Click(object sender, EventArgs e)
        {
            Base.DLLogFile.AddStartLog("Registering RX-Common.NET x64 assembly...");
            bool bResult = true;
            try
            {
                installer.Initialize(new ZennefenAppInfo("", "", "", "", Base.PlatformType.x64, null, null, null, null));
                bResult &= installer.RegisterRxCommonNET();
            }
            catch (Exception ex)
            {
                Base.DLLogFile.AddLog(ex);
                bResult = false;
                Base.DLLogFile.AddEndLog(bResult);
                MessageBox.Show("Registration failed!", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Base.DLLogFile.AddEndLog(bResult);
            Base.DLLogFile.AddSeparator();
        }

        /// <summary>
        /// Same as the x64 register handler, calling UnregisterRxCommonNET instead.
        /// </summary>
        private void btnUnregisterRxCommonX64_Click(object sender, EventArgs e)
        {
            Base.DLLogFile.AddStartLog("Unregistering RX-Common.NET x64 assembly...");
            bool bResult = true;
            try
            {
                installer.Initialize(new ZennefenAppInfo("", "", "", "", Base.PlatformType.x64, null, null, null, null));
                bResult &= installer.UnregisterRxCommonNET();
            }
            catch (Exception ex)
            {
                Base.DLLogFile.AddLog(ex);
                bResult = false;
                Base.DLLogFile.AddEndLog(bResult);
                MessageBox.Show("Unregistration failed!", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Base.DLLogFile.AddEndLog(bResult);
            Base.DLLogFile.AddSeparator();
        }

        /// <summary>
        /// Runs both Tekla plugin installs in order and ANDs their results. If the first throws,
        /// the second is skipped and an error box is shown. The end log then records the flag as it
        /// stood.
        /// </summary>
        private void btnRegisterTeklaPlugins_Click(object sender, EventArgs e)
        {
            Base.DLLogFile.AddStartLog("Registering all Tekla Structure plugins...");
            bool result = true;
            try
            {
                result &= installer.InstallRxTeklaPlugin();
                result &= installer.InstallRxTeklaPlugin2019();
            }
            catch (Exception ex)
            {
                Base.DLLogFile.AddLog(ex);
                MessageBox.Show("Error", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Base.DLLogFile.AddEndLog(result);
            Base.DLLogFile.AddSeparator();
        }

        /// <summary>
        /// Mirrors the register handler: both Tekla uninstall calls run in order under one try, so
        /// an exception in the first skips the second.
        /// </summary>
        private void btnUnregisterTeklaPlugins_Click(object sender, EventArgs e)
        {
            Base.DLLogFile.AddStartLog("Unregistering all Tekla Structure plugins");
            bool result = true;
            try
            {
                result &= installer.UninstallTeklaPlugins();
                result &= installer.UninstallTeklaPlugins2019();
            }
            catch (Exception ex)
            {
                Base.DLLogFile.AddLog(ex);
                MessageBox.Show("Error", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Base.DLLogFile.AddEndLog(result);
            Base.DLLogFile.AddSeparator();
        }
        #endregion RX-Common.NET
    }
}

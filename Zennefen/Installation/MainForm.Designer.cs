using Zennefen.Installation.Revit;

namespace Zennefen.Installation
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageDiagnostics;
        private System.Windows.Forms.Button btnShowLogInstall;
        private System.Windows.Forms.Button btnInstall;
        private System.Windows.Forms.Button btnShowLogDiagnostics;
        private System.Windows.Forms.Button btnStartDiag;
        private System.Windows.Forms.TabPage tabPageInstall;
        private System.Windows.Forms.TabPage tabPageUninstall;
        private System.Windows.Forms.Button btnUninstall;
        private System.Windows.Forms.Button btnShowLogUninstall;
        private System.Windows.Forms.Button btnCleanUp;
        private System.Windows.Forms.CheckedListBox clbApplicationsI;
        private System.Windows.Forms.CheckedListBox clbApplicationsU;
        private System.Windows.Forms.TabPage tabPageRevit;
        private System.Windows.Forms.CheckedListBox clbRevitStructures;
        private System.Windows.Forms.Button btnShowLogRevit;
        private System.Windows.Forms.Button btnInstallRevit;
        private System.Windows.Forms.CheckBox cbExcelAutofix;
        private System.Windows.Forms.TabPage tabPageCOM;
        private System.Windows.Forms.TabPage tabPageRxCommon;
        private System.Windows.Forms.Button btnShowLogRxCommon;
        private System.Windows.Forms.Button btnRegisterRxCommonX86;
        private System.Windows.Forms.GroupBox gbTeklaStructures;
        private System.Windows.Forms.Button btnRegisterTeklaPlugins;
        private System.Windows.Forms.Button btnUnregisterTeklaPlugins;
        private System.Windows.Forms.GroupBox gbRxCommonNET;
        private System.Windows.Forms.Button btnUnregisterRxCommonX86;
        private System.Windows.Forms.Button btnUnregisterRxCommonX64;
        private System.Windows.Forms.Button btnRegisterRxCommonX64;
        private System.Windows.Forms.CheckBox checkExcel;
        private System.Windows.Forms.CheckBox checkCOM;
        private System.Windows.Forms.CheckedListBox clbApplicationsR;
        private System.Windows.Forms.Button btnShowLogCOM;
        private System.Windows.Forms.Button btnRegister;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.tabPageInstall = new System.Windows.Forms.TabPage();
            this.clbApplicationsI = new System.Windows.Forms.CheckedListBox();
            this.btnShowLogInstall = new System.Windows.Forms.Button();
            this.btnInstall = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageUninstall = new System.Windows.Forms.TabPage();
            this.clbApplicationsU = new System.Windows.Forms.CheckedListBox();
            this.btnCleanUp = new System.Windows.Forms.Button();
            this.btnShowLogUninstall = new System.Windows.Forms.Button();
            this.btnUninstall = new System.Windows.Forms.Button();
            this.tabPageRevit = new System.Windows.Forms.TabPage();
            this.clbRevitStructures = new System.Windows.Forms.CheckedListBox();
            this.btnShowLogRevit = new System.Windows.Forms.Button();
            this.btnInstallRevit = new System.Windows.Forms.Button();
            this.tabPageDiagnostics = new System.Windows.Forms.TabPage();
            this.checkCOM = new System.Windows.Forms.CheckBox();
            this.checkExcel = new System.Windows.Forms.CheckBox();
            this.cbExcelAutofix = new System.Windows.Forms.CheckBox();
            this.btnShowLogDiagnostics = new System.Windows.Forms.Button();
            this.btnStartDiag = new System.Windows.Forms.Button();
            this.tabPageCOM = new System.Windows.Forms.TabPage();
            this.clbApplicationsR = new System.Windows.Forms.CheckedListBox();
            this.btnShowLogCOM = new System.Windows.Forms.Button();
            this.btnRegister = new System.Windows.Forms.Button();
            this.tabPageRxCommon = new System.Windows.Forms.TabPage();
            this.gbTeklaStructures = new System.Windows.Forms.GroupBox();
            this.btnRegisterTeklaPlugins = new System.Windows.Forms.Button();
            this.btnUnregisterTeklaPlugins = new System.Windows.Forms.Button();
            this.gbRxCommonNET = new System.Windows.Forms.GroupBox();
            this.btnUnregisterRxCommonX64 = new System.Windows.Forms.Button();
            this.btnRegisterRxCommonX64 = new System.Windows.Forms.Button();
            this.btnRegisterRxCommonX86 = new System.Windows.Forms.Button();
            this.btnUnregisterRxCommonX86 = new System.Windows.Forms.Button();
            this.btnShowLogRxCommon = new System.Windows.Forms.Button();
            System.Windows.Forms.Label label1;
            System.Windows.Forms.Label label2;
            System.Windows.Forms.Label label3;
            System.Windows.Forms.Label label4;
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            this.tabPageInstall.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageUninstall.SuspendLayout();
            this.tabPageRevit.SuspendLayout();
            this.tabPageDiagnostics.SuspendLayout();
            this.tabPageCOM.SuspendLayout();
            this.tabPageRxCommon.SuspendLayout();
            this.gbTeklaStructures.SuspendLayout();
            this.gbRxCommonNET.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPageInstall
            // 
            this.tabPageInstall.Controls.Add(label1);
            this.tabPageInstall.Controls.Add(this.clbApplicationsI);
            this.tabPageInstall.Controls.Add(this.btnShowLogInstall);
            this.tabPageInstall.Controls.Add(this.btnInstall);
            this.tabPageInstall.Location = new System.Drawing.Point(4, 22);
            this.tabPageInstall.Name = "tabPageInstall";
            this.tabPageInstall.Padding = new System.Windows.Forms.Padding(10);
            this.tabPageInstall.Size = new System.Drawing.Size(342, 243);
            this.tabPageInstall.TabIndex = 0;
            this.tabPageInstall.Text = "Install";
            this.tabPageInstall.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(13, 10);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(106, 13);
            label1.TabIndex = 7;
            label1.Text = "Installed Applications";
            // 
            // clbApplicationsI
            // 
            this.clbApplicationsI.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.clbApplicationsI.CheckOnClick = true;
            this.clbApplicationsI.FormattingEnabled = true;
            this.clbApplicationsI.Location = new System.Drawing.Point(13, 26);
            this.clbApplicationsI.Name = "clbApplicationsI";
            this.clbApplicationsI.Size = new System.Drawing.Size(316, 169);
            this.clbApplicationsI.TabIndex = 6;
            // 
            // btnShowLogInstall
            // 
            this.btnShowLogInstall.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnShowLogInstall.Location = new System.Drawing.Point(13, 207);
            this.btnShowLogInstall.Name = "btnShowLogInstall";
            this.btnShowLogInstall.Size = new System.Drawing.Size(75, 23);
            this.btnShowLogInstall.TabIndex = 5;
            this.btnShowLogInstall.Text = "Show Log";
            this.btnShowLogInstall.UseVisualStyleBackColor = true;
            this.btnShowLogInstall.Click += new System.EventHandler(this.btnShowLog_Click);
            // 
            // btnInstall
            // 
            this.btnInstall.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInstall.Location = new System.Drawing.Point(254, 207);
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.Size = new System.Drawing.Size(75, 23);
            this.btnInstall.TabIndex = 4;
            this.btnInstall.Text = "Install";
            this.btnInstall.UseVisualStyleBackColor = true;
            this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabPageInstall);
            this.tabControl.Controls.Add(this.tabPageUninstall);
            this.tabControl.Controls.Add(this.tabPageRevit);
            this.tabControl.Controls.Add(this.tabPageDiagnostics);
            this.tabControl.Controls.Add(this.tabPageCOM);
            this.tabControl.Controls.Add(this.tabPageRxCommon);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(350, 269);
            this.tabControl.TabIndex = 0;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // tabPageUninstall
            // 
            this.tabPageUninstall.Controls.Add(label2);
            this.tabPageUninstall.Controls.Add(this.clbApplicationsU);
            this.tabPageUninstall.Controls.Add(this.btnCleanUp);
            this.tabPageUninstall.Controls.Add(this.btnShowLogUninstall);
            this.tabPageUninstall.Controls.Add(this.btnUninstall);
            this.tabPageUninstall.Location = new System.Drawing.Point(4, 22);
            this.tabPageUninstall.Name = "tabPageUninstall";
            this.tabPageUninstall.Padding = new System.Windows.Forms.Padding(10);
            this.tabPageUninstall.Size = new System.Drawing.Size(342, 243);
            this.tabPageUninstall.TabIndex = 2;
            this.tabPageUninstall.Text = "Uninstall";
            this.tabPageUninstall.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(13, 10);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(106, 13);
            label2.TabIndex = 9;
            label2.Text = "Installed Applications";
            // 
            // clbApplicationsU
            // 
            this.clbApplicationsU.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.clbApplicationsU.CheckOnClick = true;
            this.clbApplicationsU.FormattingEnabled = true;
            this.clbApplicationsU.Location = new System.Drawing.Point(13, 26);
            this.clbApplicationsU.Name = "clbApplicationsU";
            this.clbApplicationsU.Size = new System.Drawing.Size(316, 169);
            this.clbApplicationsU.TabIndex = 8;
            // 
            // btnCleanUp
            // 
            this.btnCleanUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this.btnCleanUp.Location = new System.Drawing.Point(134, 207);
            this.btnCleanUp.Name = "btnCleanUp";
            this.btnCleanUp.Size = new System.Drawing.Size(75, 23);
            this.btnCleanUp.TabIndex = 7;
            this.btnCleanUp.Text = "CleanUp";
            this.btnCleanUp.UseVisualStyleBackColor = true;
            this.btnCleanUp.Click += new System.EventHandler(this.btnCleanUp_Click);
            // 
            // btnShowLogUninstall
            // 
            this.btnShowLogUninstall.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnShowLogUninstall.Location = new System.Drawing.Point(13, 207);
            this.btnShowLogUninstall.Name = "btnShowLogUninstall";
            this.btnShowLogUninstall.Size = new System.Drawing.Size(75, 23);
            this.btnShowLogUninstall.TabIndex = 6;
            this.btnShowLogUninstall.Text = "Show Log";
            this.btnShowLogUninstall.UseVisualStyleBackColor = true;
            this.btnShowLogUninstall.Click += new System.EventHandler(this.btnShowLog_Click);
            // 
            // btnUninstall
            // 
            this.btnUninstall.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUninstall.Location = new System.Drawing.Point(254, 207);
            this.btnUninstall.Name = "btnUninstall";
            this.btnUninstall.Size = new System.Drawing.Size(75, 23);
            this.btnUninstall.TabIndex = 0;
            this.btnUninstall.Text = "Uninstall";
            this.btnUninstall.UseVisualStyleBackColor = true;
            this.btnUninstall.Click += new System.EventHandler(this.btnUninstall_Click);
            // 
            // tabPageRevit
            // 
            this.tabPageRevit.Controls.Add(label3);
            this.tabPageRevit.Controls.Add(this.clbRevitStructures);
            this.tabPageRevit.Controls.Add(this.btnShowLogRevit);
            this.tabPageRevit.Controls.Add(this.btnInstallRevit);
            this.tabPageRevit.Location = new System.Drawing.Point(4, 22);
            this.tabPageRevit.Name = "tabPageRevit";
            this.tabPageRevit.Padding = new System.Windows.Forms.Padding(10);
            this.tabPageRevit.Size = new System.Drawing.Size(342, 243);
            this.tabPageRevit.TabIndex = 4;
            this.tabPageRevit.Text = "Revit";
            this.tabPageRevit.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(13, 10);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(106, 13);
            label3.TabIndex = 11;
            label3.Text = "Installed Applications";
            // 
            // clbRevitStructures
            // 
            this.clbRevitStructures.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.clbRevitStructures.CheckOnClick = true;
            this.clbRevitStructures.FormattingEnabled = true;
            this.clbRevitStructures.Location = new System.Drawing.Point(13, 26);
            this.clbRevitStructures.Name = "clbRevitStructures";
            this.clbRevitStructures.Size = new System.Drawing.Size(316, 169);
            this.clbRevitStructures.TabIndex = 10;
            this.clbRevitStructures.SelectedIndexChanged += new System.EventHandler(this.clbRevitStructures_SelectedIndexChanged);
            // 
            // btnShowLogRevit
            // 
            this.btnShowLogRevit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnShowLogRevit.Location = new System.Drawing.Point(13, 207);
            this.btnShowLogRevit.Name = "btnShowLogRevit";
            this.btnShowLogRevit.Size = new System.Drawing.Size(75, 23);
            this.btnShowLogRevit.TabIndex = 9;
            this.btnShowLogRevit.Text = "Show Log";
            this.btnShowLogRevit.UseVisualStyleBackColor = true;
            this.btnShowLogRevit.Click += new System.EventHandler(this.btnShowLog_Click);
            // 
            // btnInstallRevit
            // 
            this.btnInstallRevit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInstallRevit.Location = new System.Drawing.Point(254, 207);
            this.btnInstallRevit.Name = "btnInstallRevit";
            this.btnInstallRevit.Size = new System.Drawing.Size(75, 23);
            this.btnInstallRevit.TabIndex = 8;
            this.btnInstallRevit.Text = "Install";
            this.btnInstallRevit.UseVisualStyleBackColor = true;
            this.btnInstallRevit.Click += new System.EventHandler(this.btnInstallRevit_Click);
            // 
            // tabPageDiagnostics
            // 
            this.tabPageDiagnostics.Controls.Add(this.checkCOM);
            this.tabPageDiagnostics.Controls.Add(this.checkExcel);
            this.tabPageDiagnostics.Controls.Add(this.cbExcelAutofix);
            this.tabPageDiagnostics.Controls.Add(this.btnShowLogDiagnostics);
            this.tabPageDiagnostics.Controls.Add(this.btnStartDiag);
            this.tabPageDiagnostics.Location = new System.Drawing.Point(4, 22);
            this.tabPageDiagnostics.Name = "tabPageDiagnostics";
            this.tabPageDiagnostics.Padding = new System.Windows.Forms.Padding(10);
            this.tabPageDiagnostics.Size = new System.Drawing.Size(342, 243);
            this.tabPageDiagnostics.TabIndex = 1;
            this.tabPageDiagnostics.Text = "Diagnostics";
            this.tabPageDiagnostics.UseVisualStyleBackColor = true;
            // 
            // checkCOM
            // 
            this.checkCOM.AutoCheck = false;
            this.checkCOM.AutoSize = true;
            this.checkCOM.Checked = true;
            this.checkCOM.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkCOM.Location = new System.Drawing.Point(13, 59);
            this.checkCOM.Name = "checkCOM";
            this.checkCOM.Size = new System.Drawing.Size(176, 17);
            this.checkCOM.TabIndex = 9;
            this.checkCOM.Text = "RF-COM / RS-COM diagnostics";
            this.checkCOM.UseVisualStyleBackColor = true;
            // 
            // checkExcel
            // 
            this.checkExcel.AutoCheck = false;
            this.checkExcel.AutoSize = true;
            this.checkExcel.Checked = true;
            this.checkExcel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkExcel.Location = new System.Drawing.Point(13, 13);
            this.checkExcel.Name = "checkExcel";
            this.checkExcel.Size = new System.Drawing.Size(234, 17);
            this.checkExcel.TabIndex = 8;
            this.checkExcel.Text = "Microsoft Office and OpenOffice diagnostics";
            this.checkExcel.UseVisualStyleBackColor = true;
            // 
            // cbExcelAutofix
            // 
            this.cbExcelAutofix.AutoSize = true;
            this.cbExcelAutofix.Location = new System.Drawing.Point(31, 36);
            this.cbExcelAutofix.Name = "cbExcelAutofix";
            this.cbExcelAutofix.Size = new System.Drawing.Size(138, 17);
            this.cbExcelAutofix.TabIndex = 6;
            this.cbExcelAutofix.Text = "Autofix known problems";
            this.cbExcelAutofix.UseVisualStyleBackColor = true;
            // 
            // btnShowLogDiagnostics
            // 
            this.btnShowLogDiagnostics.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnShowLogDiagnostics.Location = new System.Drawing.Point(13, 207);
            this.btnShowLogDiagnostics.Name = "btnShowLogDiagnostics";
            this.btnShowLogDiagnostics.Size = new System.Drawing.Size(75, 23);
            this.btnShowLogDiagnostics.TabIndex = 4;
            this.btnShowLogDiagnostics.Text = "Show Log";
            this.btnShowLogDiagnostics.UseVisualStyleBackColor = true;
            this.btnShowLogDiagnostics.Click += new System.EventHandler(this.btnShowLog_Click);
            // 
            // btnStartDiag
            // 
            this.btnStartDiag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStartDiag.Location = new System.Drawing.Point(254, 207);
            this.btnStartDiag.Name = "btnStartDiag";
            this.btnStartDiag.Size = new System.Drawing.Size(75, 23);
            this.btnStartDiag.TabIndex = 3;
            this.btnStartDiag.Text = "Start";
            this.btnStartDiag.UseVisualStyleBackColor = true;
            this.btnStartDiag.Click += new System.EventHandler(this.btnStartDiag_Click);
            // 
            // tabPageCOM
            // 
            this.tabPageCOM.Controls.Add(label4);
            this.tabPageCOM.Controls.Add(this.clbApplicationsR);
            this.tabPageCOM.Controls.Add(this.btnShowLogCOM);
            this.tabPageCOM.Controls.Add(this.btnRegister);
            this.tabPageCOM.Location = new System.Drawing.Point(4, 22);
            this.tabPageCOM.Name = "tabPageCOM";
            this.tabPageCOM.Size = new System.Drawing.Size(342, 243);
            this.tabPageCOM.TabIndex = 3;
            this.tabPageCOM.Text = "Registration";
            this.tabPageCOM.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(13, 10);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(316, 13);
            label4.TabIndex = 11;
            label4.Text = "Register COM server, .NET assemblies and Export/Import libraries";
            // 
            // clbApplicationsR
            // 
            this.clbApplicationsR.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.clbApplicationsR.CheckOnClick = true;
            this.clbApplicationsR.FormattingEnabled = true;
            this.clbApplicationsR.Location = new System.Drawing.Point(13, 26);
            this.clbApplicationsR.Name = "clbApplicationsR";
            this.clbApplicationsR.Size = new System.Drawing.Size(316, 169);
            this.clbApplicationsR.TabIndex = 10;
            this.clbApplicationsR.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbApplicationsR_ItemCheck);
            // 
            // btnShowLogCOM
            // 
            this.btnShowLogCOM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnShowLogCOM.Location = new System.Drawing.Point(13, 207);
            this.btnShowLogCOM.Name = "btnShowLogCOM";
            this.btnShowLogCOM.Size = new System.Drawing.Size(75, 23);
            this.btnShowLogCOM.TabIndex = 9;
            this.btnShowLogCOM.Text = "Show Log";
            this.btnShowLogCOM.UseVisualStyleBackColor = true;
            this.btnShowLogCOM.Click += new System.EventHandler(this.btnShowLog_Click);
            // 
            // btnRegister
            // 
            this.btnRegister.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRegister.Location = new System.Drawing.Point(254, 207);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(75, 23);
            this.btnRegister.TabIndex = 8;
            this.btnRegister.Text = "Register";
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // tabPageRxCommon
            // 
            this.tabPageRxCommon.Controls.Add(this.gbTeklaStructures);
            this.tabPageRxCommon.Controls.Add(this.gbRxCommonNET);
            this.tabPageRxCommon.Controls.Add(this.btnShowLogRxCommon);
            this.tabPageRxCommon.Location = new System.Drawing.Point(4, 22);
            this.tabPageRxCommon.Name = "tabPageRxCommon";
            this.tabPageRxCommon.Padding = new System.Windows.Forms.Padding(10);
            this.tabPageRxCommon.Size = new System.Drawing.Size(342, 243);
            this.tabPageRxCommon.TabIndex = 5;
            this.tabPageRxCommon.Text = "RX-Common.NET";
            this.tabPageRxCommon.UseVisualStyleBackColor = true;
            // 
            // gbTeklaStructures
            // 
            this.gbTeklaStructures.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbTeklaStructures.Controls.Add(this.btnRegisterTeklaPlugins);
            this.gbTeklaStructures.Controls.Add(this.btnUnregisterTeklaPlugins);
            this.gbTeklaStructures.Location = new System.Drawing.Point(13, 117);
            this.gbTeklaStructures.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.gbTeklaStructures.Name = "gbTeklaStructures";
            this.gbTeklaStructures.Size = new System.Drawing.Size(316, 55);
            this.gbTeklaStructures.TabIndex = 11;
            this.gbTeklaStructures.TabStop = false;
            this.gbTeklaStructures.Text = "Tekla Structures Plugins";
            // 
            // btnRegisterTeklaPlugins
            // 
            this.btnRegisterTeklaPlugins.Location = new System.Drawing.Point(13, 19);
            this.btnRegisterTeklaPlugins.Margin = new System.Windows.Forms.Padding(10, 3, 5, 10);
            this.btnRegisterTeklaPlugins.Name = "btnRegisterTeklaPlugins";
            this.btnRegisterTeklaPlugins.Size = new System.Drawing.Size(120, 23);
            this.btnRegisterTeklaPlugins.TabIndex = 9;
            this.btnRegisterTeklaPlugins.Text = "Register All Plugins";
            this.btnRegisterTeklaPlugins.UseVisualStyleBackColor = true;
            this.btnRegisterTeklaPlugins.Click += new System.EventHandler(this.btnRegisterTeklaPlugins_Click);
            // 
            // btnUnregisterTeklaPlugins
            // 
            this.btnUnregisterTeklaPlugins.Location = new System.Drawing.Point(143, 19);
            this.btnUnregisterTeklaPlugins.Margin = new System.Windows.Forms.Padding(5, 3, 10, 10);
            this.btnUnregisterTeklaPlugins.Name = "btnUnregisterTeklaPlugins";
            this.btnUnregisterTeklaPlugins.Size = new System.Drawing.Size(120, 23);
            this.btnUnregisterTeklaPlugins.TabIndex = 7;
            this.btnUnregisterTeklaPlugins.Text = "Unregister All Plugins";
            this.btnUnregisterTeklaPlugins.UseVisualStyleBackColor = true;
            this.btnUnregisterTeklaPlugins.Click += new System.EventHandler(this.btnUnregisterTeklaPlugins_Click);
            // 
            // gbRxCommonNET
            // 
            this.gbRxCommonNET.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbRxCommonNET.Controls.Add(this.btnUnregisterRxCommonX64);
            this.gbRxCommonNET.Controls.Add(this.btnRegisterRxCommonX64);
            this.gbRxCommonNET.Controls.Add(this.btnRegisterRxCommonX86);
            this.gbRxCommonNET.Controls.Add(this.btnUnregisterRxCommonX86);
            this.gbRxCommonNET.Location = new System.Drawing.Point(13, 13);
            this.gbRxCommonNET.Name = "gbRxCommonNET";
            this.gbRxCommonNET.Size = new System.Drawing.Size(316, 91);
            this.gbRxCommonNET.TabIndex = 10;
            this.gbRxCommonNET.TabStop = false;
            this.gbRxCommonNET.Text = "RX-Common.NET";
            // 
            // btnUnregisterRxCommonX64
            // 
            this.btnUnregisterRxCommonX64.Location = new System.Drawing.Point(123, 55);
            this.btnUnregisterRxCommonX64.Margin = new System.Windows.Forms.Padding(5, 3, 10, 10);
            this.btnUnregisterRxCommonX64.Name = "btnUnregisterRxCommonX64";
            this.btnUnregisterRxCommonX64.Size = new System.Drawing.Size(100, 23);
            this.btnUnregisterRxCommonX64.TabIndex = 10;
            this.btnUnregisterRxCommonX64.Text = "Unregister x64";
            this.btnUnregisterRxCommonX64.UseVisualStyleBackColor = true;
            this.btnUnregisterRxCommonX64.Click += new System.EventHandler(this.btnUnregisterRxCommonX64_Click);
            // 
            // btnRegisterRxCommonX64
            // 
            this.btnRegisterRxCommonX64.Location = new System.Drawing.Point(13, 55);
            this.btnRegisterRxCommonX64.Margin = new System.Windows.Forms.Padding(10, 3, 5, 10);
            this.btnRegisterRxCommonX64.Name = "btnRegisterRxCommonX64";
            this.btnRegisterRxCommonX64.Size = new System.Drawing.Size(100, 23);
            this.btnRegisterRxCommonX64.TabIndex = 9;
            this.btnRegisterRxCommonX64.Text = "Register x64";
            this.btnRegisterRxCommonX64.UseVisualStyleBackColor = true;
            this.btnRegisterRxCommonX64.Click += new System.EventHandler(this.btnRegisterRxCommonX64_Click);
            // 
            // btnRegisterRxCommonX86
            // 
            this.btnRegisterRxCommonX86.Location = new System.Drawing.Point(13, 19);
            this.btnRegisterRxCommonX86.Margin = new System.Windows.Forms.Padding(10, 3, 5, 10);
            this.btnRegisterRxCommonX86.Name = "btnRegisterRxCommonX86";
            this.btnRegisterRxCommonX86.Size = new System.Drawing.Size(100, 23);
            this.btnRegisterRxCommonX86.TabIndex = 5;
            this.btnRegisterRxCommonX86.Text = "Register x86";
            this.btnRegisterRxCommonX86.UseVisualStyleBackColor = true;
            this.btnRegisterRxCommonX86.Click += new System.EventHandler(this.btnRegisterRxCommonX86_Click);
            // 
            // btnUnregisterRxCommonX86
            // 
            this.btnUnregisterRxCommonX86.Location = new System.Drawing.Point(123, 19);
            this.btnUnregisterRxCommonX86.Margin = new System.Windows.Forms.Padding(5, 3, 10, 10);
            this.btnUnregisterRxCommonX86.Name = "btnUnregisterRxCommonX86";
            this.btnUnregisterRxCommonX86.Size = new System.Drawing.Size(100, 23);
            this.btnUnregisterRxCommonX86.TabIndex = 8;
            this.btnUnregisterRxCommonX86.Text = "Unregister x86";
            this.btnUnregisterRxCommonX86.UseVisualStyleBackColor = true;
            this.btnUnregisterRxCommonX86.Click += new System.EventHandler(this.btnUnregisterRxCommonX86_Click);
            // 
            // btnShowLogRxCommon
            // 
            this.btnShowLogRxCommon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnShowLogRxCommon.Location = new System.Drawing.Point(13, 207);
            this.btnShowLogRxCommon.Name = "btnShowLogRxCommon";
            this.btnShowLogRxCommon.Size = new System.Drawing.Size(75, 23);
            this.btnShowLogRxCommon.TabIndex = 6;
            this.btnShowLogRxCommon.Text = "Show Log";
            this.btnShowLogRxCommon.UseVisualStyleBackColor = true;
            this.btnShowLogRxCommon.Click += new System.EventHandler(this.btnShowLog_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(374, 293);
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Zennefen Installer";
            this.tabPageInstall.ResumeLayout(false);
            this.tabPageInstall.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabPageUninstall.ResumeLayout(false);
            this.tabPageUninstall.PerformLayout();
            this.tabPageRevit.ResumeLayout(false);
            this.tabPageRevit.PerformLayout();
            this.tabPageDiagnostics.ResumeLayout(false);
            this.tabPageDiagnostics.PerformLayout();
            this.tabPageCOM.ResumeLayout(false);
            this.tabPageCOM.PerformLayout();
            this.tabPageRxCommon.ResumeLayout(false);
            this.gbTeklaStructures.ResumeLayout(false);
            this.gbRxCommonNET.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

/*
 * Main window of a file search tool. It collects name, extension, size, date and location
 * criteria, turns them into public search fields, hands the work to JobSearcher objects on
 * background threads, and lists the rows they return in dgvResults. BeginSearch runs on the UI
 * thread and does the setup: it fills the parameter fields, groups the chosen paths into jobs and
 * starts one thread per job. It then polls, moving rows from the locked gloResult buffer (filled
 * through ResultsAddIntoBuffer) into the grid every few seconds, while Application.DoEvents keeps
 * the window responsive. gbStop is the shared stop flag. ReloadSettings reads the combo box
 * histories from list files and SaveUserEntry writes them back, with gdPath and gdExt mapping
 * displayed labels to raw configuration lines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Threading;
using System.Management;
using System.Text.RegularExpressions;

namespace FileSearch {
    public class FormMain : Form {
        /// <summary>
        /// Disposes the designer container before the base form. The results context menu was
        /// created with that container, so it is released here as well.
        /// </summary>
        protected override void Dispose(bool disposing)  {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// These check boxes are public, unlike the other controls. The form itself is passed to
        /// each JobSearcher, so they can be read from outside this class.
        /// </summary>
        public System.Windows.Forms.CheckBox chbSearchFiles;
        public System.Windows.Forms.CheckBox chbSearchDirs;
        public System.Windows.Forms.CheckBox chbSearchHiddenSystem;
        public System.Windows.Forms.CheckBox chbFileDateSup;
        public System.Windows.Forms.CheckBox chbFileDateInf;
        public System.Windows.Forms.CheckBox chbFileDateInvert;
        public System.Windows.Forms.CheckBox chbFileSizeInvert;
        public System.Windows.Forms.CheckBox chbFileNameInvert;
        public System.Windows.Forms.CheckBox chbFileExtInvert;
        private System.Windows.Forms.ComboBox cbxFileName;
        private System.Windows.Forms.DateTimePicker dtpFileDateInf;
        private System.Windows.Forms.DateTimePicker dtpFileDateSup;
        private System.Windows.Forms.ComboBox cbxFileDate;
        private System.Windows.Forms.DataGridView dgvResults;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.ComboBox cbxFileExt;
        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.Label lblFileExt;
        private System.Windows.Forms.Label lblDirectory;
        private System.Windows.Forms.ComboBox cbxPath;
        private System.Windows.Forms.GroupBox grbSearchMode;
        private System.Windows.Forms.RadioButton rdbSmRegExp;
        private System.Windows.Forms.RadioButton rdbSmAllWords;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Label lblFileSizeInf;
        private System.Windows.Forms.ComboBox cbxFileSizeInf;
        private System.Windows.Forms.TextBox txbFileSizeInf;
        private System.Windows.Forms.ComboBox cbxFileSizeSup;
        private System.Windows.Forms.TextBox txbFileSizeSup;
        private System.Windows.Forms.Label lblFileSizeSup;
        private System.Windows.Forms.SaveFileDialog sfdExportCsv;
        private System.Windows.Forms.MenuStrip msMain;
        private System.Windows.Forms.ToolStripMenuItem tsmiTitleFile;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemFileQuit;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemFileNewSearch;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem tsmiTitleSettings;
        private System.Windows.Forms.ToolStripMenuItem tsmiTitleHelp;
        private System.Windows.Forms.ToolStripMenuItem tsmiTitleTools;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemSetGeneral;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemSetDirectories;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemSetExtensions;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemSetNames;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemHelpAbout;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemHelpLicense;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemHelpHomepage;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemHelpDonate;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemHelpSupport;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemHelpOtherProjects;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemHelpEmailAuthors;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemToolsExport;
        private System.Windows.Forms.ContextMenuStrip cmsResults;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemResultOpen;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemResultDetails;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemResultSelect;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemHelpChangesLog;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemHelpTranslate;
        private System.Windows.Forms.Button btnPathSelect;
        private System.Windows.Forms.FolderBrowserDialog fbdPath;
        private System.Windows.Forms.ComboBox cbxResultSearch;
        private System.Windows.Forms.Button btnResultSearch;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemSetResultSearch;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemReloadSettings;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemReinitSettings;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemHelpUpdate;
        private System.Windows.Forms.ToolStripMenuItem tsmiItemSetManual;

        /// <summary>
        /// Builds the layout and attaches every event handler shown in this class. Each
        /// "&lt;undefined&gt;" text is a placeholder that the constructor replaces with a localized
        /// string. AcceptButton and CancelButton make Enter start a search and Escape stop one. The
        /// four invert boxes and the result search controls start disabled until the RuleEnabling
        /// methods allow them.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.dgvResults = new System.Windows.Forms.DataGridView();
            this.cmsResults = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiItemResultOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemResultSelect = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemResultDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSearch = new System.Windows.Forms.Button();
            this.cbxFileExt = new System.Windows.Forms.ComboBox();
            this.lblFileName = new System.Windows.Forms.Label();
            this.lblFileExt = new System.Windows.Forms.Label();
            this.lblDirectory = new System.Windows.Forms.Label();
            this.cbxPath = new System.Windows.Forms.ComboBox();
            this.grbSearchMode = new System.Windows.Forms.GroupBox();
            this.rdbSmRegExp = new System.Windows.Forms.RadioButton();
            this.rdbSmAllWords = new System.Windows.Forms.RadioButton();
            this.chbSearchFiles = new System.Windows.Forms.CheckBox();
            this.chbSearchDirs = new System.Windows.Forms.CheckBox();
            this.chbSearchHiddenSystem = new System.Windows.Forms.CheckBox();
            this.btnStop = new System.Windows.Forms.Button();
            this.cbxFileName = new System.Windows.Forms.ComboBox();
            this.dtpFileDateInf = new System.Windows.Forms.DateTimePicker();
            this.dtpFileDateSup = new System.Windows.Forms.DateTimePicker();
            this.cbxFileDate = new System.Windows.Forms.ComboBox();
            this.chbFileDateSup = new System.Windows.Forms.CheckBox();
            this.chbFileDateInf = new System.Windows.Forms.CheckBox();
            this.lblFileSizeInf = new System.Windows.Forms.Label();
            this.cbxFileSizeInf = new System.Windows.Forms.ComboBox();
            this.txbFileSizeInf = new System.Windows.Forms.TextBox();
            this.cbxFileSizeSup = new System.Windows.Forms.ComboBox();
            this.txbFileSizeSup = new System.Windows.Forms.TextBox();
            this.lblFileSizeSup = new System.Windows.Forms.Label();
            this.sfdExportCsv = new System.Windows.Forms.SaveFileDialog();
            this.msMain = new System.Windows.Forms.MenuStrip();
            this.tsmiTitleFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemFileNewSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiItemFileQuit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiTitleTools = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemToolsExport = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiTitleSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemSetGeneral = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiItemSetNames = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemSetExtensions = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemSetDirectories = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemSetResultSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiItemReloadSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemReinitSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiTitleHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemHelpHomepage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemHelpLicense = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemHelpUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiItemHelpDonate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemHelpSupport = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemHelpOtherProjects = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemHelpEmailAuthors = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiItemHelpChangesLog = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiItemHelpTranslate = new System.Windows.Forms.ToolStripMenuItem();
            this.chbFileDateInvert = new System.Windows.Forms.CheckBox();
            this.chbFileSizeInvert = new System.Windows.Forms.CheckBox();
            this.chbFileNameInvert = new System.Windows.Forms.CheckBox();
            this.chbFileExtInvert = new System.Windows.Forms.CheckBox();
            this.btnPathSelect = new System.Windows.Forms.Button();
            this.fbdPath = new System.Windows.Forms.FolderBrowserDialog();
            this.cbxResultSearch = new System.Windows.Forms.ComboBox();
            this.btnResultSearch = new System.Windows.Forms.Button();
            this.tsmiItemSetManual = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgvResults)).BeginInit();
            this.cmsResults.SuspendLayout();
            this.grbSearchMode.SuspendLayout();
            this.msMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvResults
            // 
            this.dgvResults.AllowUserToAddRows = false;
            this.dgvResults.AllowUserToDeleteRows = false;
            this.dgvResults.AllowUserToOrderColumns = true;
            this.dgvResults.AllowUserToResizeRows = false;
            this.dgvResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvResults.ColumnHeadersHeight = 21;
            this.dgvResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvResults.ContextMenuStrip = this.cmsResults;
            this.dgvResults.Location = new System.Drawing.Point(12, 207);
            this.dgvResults.Name = "dgvResults";
            this.dgvResults.ReadOnly = true;
            this.dgvResults.RowHeadersWidth = 20;
            this.dgvResults.RowTemplate.Height = 18;
            this.dgvResults.Size = new System.Drawing.Size(891, 357);
            this.dgvResults.TabIndex = 0;
            this.dgvResults.TabStop = false;
            this.dgvResults.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvResults_CellDoubleClick);
            this.dgvResults.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.dgvResults_SortCompare);
            // 
            // cmsResults
            // 
            this.cmsResults.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiItemResultOpen,
            this.tsmiItemResultSelect,
            this.tsmiItemResultDetails});
            this.cmsResults.Name = "cmsResults";
            this.cmsResults.Size = new System.Drawing.Size(148, 70);
            this.cmsResults.Opening += new System.ComponentModel.CancelEventHandler(this.cmsResults_Opening);
            this.cmsResults.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cmsResults_ItemClicked);
            // 
            // tsmiItemResultOpen
            // 
            this.tsmiItemResultOpen.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.tsmiItemResultOpen.Name = "tsmiItemResultOpen";
            this.tsmiItemResultOpen.Size = new System.Drawing.Size(147, 22);
            this.tsmiItemResultOpen.Text = "<undefined>";
            // 
            // tsmiItemResultSelect
            // 
            this.tsmiItemResultSelect.Name = "tsmiItemResultSelect";
            this.tsmiItemResultSelect.Size = new System.Drawing.Size(147, 22);
            this.tsmiItemResultSelect.Text = "<undefined>";
            // 
            // tsmiItemResultDetails
            // 
            this.tsmiItemResultDetails.Name = "tsmiItemResultDetails";
            this.tsmiItemResultDetails.Size = new System.Drawing.Size(147, 22);
            this.tsmiItemResultDetails.Text = "<undefined>";
            // 
            // btnSearch
            // 
            this.btnSearch.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSearch.Location = new System.Drawing.Point(484, 108);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(82, 23);
            this.btnSearch.TabIndex = 603;
            this.btnSearch.TabStop = false;
            this.btnSearch.Text = "<undefined>";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // cbxFileExt
            // 
            this.cbxFileExt.FormattingEnabled = true;
            this.cbxFileExt.Location = new System.Drawing.Point(293, 46);
            this.cbxFileExt.Name = "cbxFileExt";
            this.cbxFileExt.Size = new System.Drawing.Size(273, 21);
            this.cbxFileExt.TabIndex = 300;
            this.cbxFileExt.SelectionChangeCommitted += new System.EventHandler(this.cbxFileExt_SelectionChangeCommitted);
            this.cbxFileExt.TextChanged += new System.EventHandler(this.cbxFileExt_TextChanged);
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.Location = new System.Drawing.Point(9, 30);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(66, 13);
            this.lblFileName.TabIndex = 6;
            this.lblFileName.Text = "<undefined>";
            // 
            // lblFileExt
            // 
            this.lblFileExt.AutoSize = true;
            this.lblFileExt.Location = new System.Drawing.Point(290, 30);
            this.lblFileExt.Name = "lblFileExt";
            this.lblFileExt.Size = new System.Drawing.Size(66, 13);
            this.lblFileExt.TabIndex = 7;
            this.lblFileExt.Text = "<undefined>";
            // 
            // lblDirectory
            // 
            this.lblDirectory.AutoSize = true;
            this.lblDirectory.Location = new System.Drawing.Point(9, 164);
            this.lblDirectory.Name = "lblDirectory";
            this.lblDirectory.Size = new System.Drawing.Size(66, 13);
            this.lblDirectory.TabIndex = 9;
            this.lblDirectory.Text = "<undefined>";
            // 
            // cbxPath
            // 
            this.cbxPath.FormattingEnabled = true;
            this.cbxPath.Location = new System.Drawing.Point(12, 180);
            this.cbxPath.Name = "cbxPath";
            this.cbxPath.Size = new System.Drawing.Size(519, 21);
            this.cbxPath.TabIndex = 200;
            this.cbxPath.SelectionChangeCommitted += new System.EventHandler(this.cbxPath_SelectionChangeCommitted);
            // 
            // grbSearchMode
            // 
            this.grbSearchMode.Controls.Add(this.rdbSmRegExp);
            this.grbSearchMode.Controls.Add(this.rdbSmAllWords);
            this.grbSearchMode.Location = new System.Drawing.Point(12, 72);
            this.grbSearchMode.Name = "grbSearchMode";
            this.grbSearchMode.Size = new System.Drawing.Size(134, 68);
            this.grbSearchMode.TabIndex = 101;
            this.grbSearchMode.TabStop = false;
            this.grbSearchMode.Text = "<undefined>";
            // 
            // rdbSmRegExp
            // 
            this.rdbSmRegExp.AutoSize = true;
            this.rdbSmRegExp.Location = new System.Drawing.Point(6, 42);
            this.rdbSmRegExp.Name = "rdbSmRegExp";
            this.rdbSmRegExp.Size = new System.Drawing.Size(84, 17);
            this.rdbSmRegExp.TabIndex = 101;
            this.rdbSmRegExp.TabStop = true;
            this.rdbSmRegExp.Text = "<undefined>";
            this.rdbSmRegExp.UseVisualStyleBackColor = true;
            this.rdbSmRegExp.Click += new System.EventHandler(this.rdbSmRegExp_Click);
            // 
            // rdbSmAllWords
            // 
            this.rdbSmAllWords.AutoSize = true;
            this.rdbSmAllWords.Checked = true;
            this.rdbSmAllWords.Location = new System.Drawing.Point(6, 19);
            this.rdbSmAllWords.Name = "rdbSmAllWords";
            this.rdbSmAllWords.Size = new System.Drawing.Size(84, 17);
            this.rdbSmAllWords.TabIndex = 101;
            this.rdbSmAllWords.TabStop = true;
            this.rdbSmAllWords.Text = "<undefined>";
            this.rdbSmAllWords.UseVisualStyleBackColor = true;
            this.rdbSmAllWords.Click += new System.EventHandler(this.rdbSmAllWords_Click);
            // 
            // chbSearchFiles
            // 
            this.chbSearchFiles.AutoSize = true;
            this.chbSearchFiles.Checked = true;
            this.chbSearchFiles.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSearchFiles.Location = new System.Drawing.Point(293, 108);
            this.chbSearchFiles.Name = "chbSearchFiles";
            this.chbSearchFiles.Size = new System.Drawing.Size(85, 17);
            this.chbSearchFiles.TabIndex = 600;
            this.chbSearchFiles.Text = "<undefined>";
            this.chbSearchFiles.UseVisualStyleBackColor = true;
            this.chbSearchFiles.CheckedChanged += new System.EventHandler(this.chbSearch_CheckedChanged);
            this.chbSearchFiles.Click += new System.EventHandler(this.chbSearchFiles_Click);
            // 
            // chbSearchDirs
            // 
            this.chbSearchDirs.AutoSize = true;
            this.chbSearchDirs.Checked = true;
            this.chbSearchDirs.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSearchDirs.Location = new System.Drawing.Point(293, 131);
            this.chbSearchDirs.Name = "chbSearchDirs";
            this.chbSearchDirs.Size = new System.Drawing.Size(85, 17);
            this.chbSearchDirs.TabIndex = 601;
            this.chbSearchDirs.Text = "<undefined>";
            this.chbSearchDirs.UseVisualStyleBackColor = true;
            this.chbSearchDirs.CheckedChanged += new System.EventHandler(this.chbSearch_CheckedChanged);
            this.chbSearchDirs.Click += new System.EventHandler(this.chbSearchDirs_Click);
            // 
            // chbSearchHiddenSystem
            // 
            this.chbSearchHiddenSystem.AutoSize = true;
            this.chbSearchHiddenSystem.Location = new System.Drawing.Point(293, 154);
            this.chbSearchHiddenSystem.Name = "chbSearchHiddenSystem";
            this.chbSearchHiddenSystem.Size = new System.Drawing.Size(85, 17);
            this.chbSearchHiddenSystem.TabIndex = 602;
            this.chbSearchHiddenSystem.Text = "<undefined>";
            this.chbSearchHiddenSystem.UseVisualStyleBackColor = true;
            this.chbSearchHiddenSystem.Click += new System.EventHandler(this.chbSearchHiddenSystem_Click);
            // 
            // btnStop
            // 
            this.btnStop.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnStop.Enabled = false;
            this.btnStop.Location = new System.Drawing.Point(484, 137);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(82, 23);
            this.btnStop.TabIndex = 604;
            this.btnStop.TabStop = false;
            this.btnStop.Text = "<undefined>";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // cbxFileName
            // 
            this.cbxFileName.FormattingEnabled = true;
            this.cbxFileName.Location = new System.Drawing.Point(12, 46);
            this.cbxFileName.Name = "cbxFileName";
            this.cbxFileName.Size = new System.Drawing.Size(275, 21);
            this.cbxFileName.TabIndex = 100;
            this.cbxFileName.TextChanged += new System.EventHandler(this.cbxFileName_TextChanged);
            // 
            // dtpFileDateInf
            // 
            this.dtpFileDateInf.Location = new System.Drawing.Point(722, 131);
            this.dtpFileDateInf.Name = "dtpFileDateInf";
            this.dtpFileDateInf.Size = new System.Drawing.Size(182, 20);
            this.dtpFileDateInf.TabIndex = 504;
            this.dtpFileDateInf.ValueChanged += new System.EventHandler(this.dtpFileDateInf_ValueChanged);
            // 
            // dtpFileDateSup
            // 
            this.dtpFileDateSup.Location = new System.Drawing.Point(722, 82);
            this.dtpFileDateSup.Name = "dtpFileDateSup";
            this.dtpFileDateSup.Size = new System.Drawing.Size(182, 20);
            this.dtpFileDateSup.TabIndex = 502;
            this.dtpFileDateSup.ValueChanged += new System.EventHandler(this.dtpFileDateSup_ValueChanged);
            // 
            // cbxFileDate
            // 
            this.cbxFileDate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxFileDate.FormattingEnabled = true;
            this.cbxFileDate.Location = new System.Drawing.Point(722, 32);
            this.cbxFileDate.Name = "cbxFileDate";
            this.cbxFileDate.Size = new System.Drawing.Size(182, 21);
            this.cbxFileDate.TabIndex = 500;
            // 
            // chbFileDateSup
            // 
            this.chbFileDateSup.AutoSize = true;
            this.chbFileDateSup.Location = new System.Drawing.Point(722, 59);
            this.chbFileDateSup.Name = "chbFileDateSup";
            this.chbFileDateSup.Size = new System.Drawing.Size(85, 17);
            this.chbFileDateSup.TabIndex = 501;
            this.chbFileDateSup.Text = "<undefined>";
            this.chbFileDateSup.UseVisualStyleBackColor = true;
            this.chbFileDateSup.CheckedChanged += new System.EventHandler(this.chbFileDate_CheckedChanged);
            // 
            // chbFileDateInf
            // 
            this.chbFileDateInf.AutoSize = true;
            this.chbFileDateInf.Location = new System.Drawing.Point(722, 108);
            this.chbFileDateInf.Name = "chbFileDateInf";
            this.chbFileDateInf.Size = new System.Drawing.Size(85, 17);
            this.chbFileDateInf.TabIndex = 503;
            this.chbFileDateInf.Text = "<undefined>";
            this.chbFileDateInf.UseVisualStyleBackColor = true;
            this.chbFileDateInf.CheckedChanged += new System.EventHandler(this.chbFileDate_CheckedChanged);
            // 
            // lblFileSizeInf
            // 
            this.lblFileSizeInf.AutoSize = true;
            this.lblFileSizeInf.Location = new System.Drawing.Point(572, 92);
            this.lblFileSizeInf.Name = "lblFileSizeInf";
            this.lblFileSizeInf.Size = new System.Drawing.Size(66, 13);
            this.lblFileSizeInf.TabIndex = 58;
            this.lblFileSizeInf.Text = "<undefined>";
            // 
            // cbxFileSizeInf
            // 
            this.cbxFileSizeInf.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxFileSizeInf.FormattingEnabled = true;
            this.cbxFileSizeInf.Location = new System.Drawing.Point(641, 108);
            this.cbxFileSizeInf.Name = "cbxFileSizeInf";
            this.cbxFileSizeInf.Size = new System.Drawing.Size(60, 21);
            this.cbxFileSizeInf.TabIndex = 403;
            this.cbxFileSizeInf.SelectionChangeCommitted += new System.EventHandler(this.cbxFileSizeInf_SelectionChangeCommitted);
            // 
            // txbFileSizeInf
            // 
            this.txbFileSizeInf.Location = new System.Drawing.Point(575, 108);
            this.txbFileSizeInf.Name = "txbFileSizeInf";
            this.txbFileSizeInf.Size = new System.Drawing.Size(60, 20);
            this.txbFileSizeInf.TabIndex = 402;
            this.txbFileSizeInf.Validating += new System.ComponentModel.CancelEventHandler(this.txbFileSize_Validating);
            this.txbFileSizeInf.Validated += new System.EventHandler(this.txbFileSize_Validated);
            // 
            // cbxFileSizeSup
            // 
            this.cbxFileSizeSup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxFileSizeSup.FormattingEnabled = true;
            this.cbxFileSizeSup.Location = new System.Drawing.Point(641, 65);
            this.cbxFileSizeSup.Name = "cbxFileSizeSup";
            this.cbxFileSizeSup.Size = new System.Drawing.Size(60, 21);
            this.cbxFileSizeSup.TabIndex = 401;
            this.cbxFileSizeSup.SelectionChangeCommitted += new System.EventHandler(this.cbxFileSizeSup_SelectionChangeCommitted);
            // 
            // txbFileSizeSup
            // 
            this.txbFileSizeSup.Location = new System.Drawing.Point(575, 65);
            this.txbFileSizeSup.Name = "txbFileSizeSup";
            this.txbFileSizeSup.Size = new System.Drawing.Size(60, 20);
            this.txbFileSizeSup.TabIndex = 400;
            this.txbFileSizeSup.Validating += new System.ComponentModel.CancelEventHandler(this.txbFileSize_Validating);
            this.txbFileSizeSup.Validated += new System.EventHandler(this.txbFileSize_Validated);
            // 
            // lblFileSizeSup
            // 
            this.lblFileSizeSup.Location = new System.Drawing.Point(572, 32);
            this.lblFileSizeSup.Name = "lblFileSizeSup";
            this.lblFileSizeSup.Size = new System.Drawing.Size(129, 30);
            this.lblFileSizeSup.TabIndex = 53;
            this.lblFileSizeSup.Text = "<undefined>";
            // 
            // sfdExportCsv
            // 
            this.sfdExportCsv.DefaultExt = "csv";
            // 
            // msMain
            // 
            this.msMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiTitleFile,
            this.tsmiTitleTools,
            this.tsmiTitleSettings,
            this.tsmiTitleHelp});
            this.msMain.Location = new System.Drawing.Point(0, 0);
            this.msMain.Name = "msMain";
            this.msMain.Size = new System.Drawing.Size(915, 24);
            this.msMain.TabIndex = 102;
            this.msMain.Text = "msMain";
            // 
            // tsmiTitleFile
            // 
            this.tsmiTitleFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiItemFileNewSearch,
            this.toolStripSeparator4,
            this.tsmiItemFileQuit});
            this.tsmiTitleFile.Name = "tsmiTitleFile";
            this.tsmiTitleFile.Size = new System.Drawing.Size(89, 20);
            this.tsmiTitleFile.Text = "<undefined>";
            this.tsmiTitleFile.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.msMainMenu_ItemClicked);
            // 
            // tsmiItemFileNewSearch
            // 
            this.tsmiItemFileNewSearch.Name = "tsmiItemFileNewSearch";
            this.tsmiItemFileNewSearch.Size = new System.Drawing.Size(186, 22);
            this.tsmiItemFileNewSearch.Text = "<undefined>";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(183, 6);
            // 
            // tsmiItemFileQuit
            // 
            this.tsmiItemFileQuit.Name = "tsmiItemFileQuit";
            this.tsmiItemFileQuit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4)));
            this.tsmiItemFileQuit.Size = new System.Drawing.Size(186, 22);
            this.tsmiItemFileQuit.Text = "<undefined>";
            // 
            // tsmiTitleTools
            // 
            this.tsmiTitleTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiItemToolsExport});
            this.tsmiTitleTools.Name = "tsmiTitleTools";
            this.tsmiTitleTools.Size = new System.Drawing.Size(89, 20);
            this.tsmiTitleTools.Text = "<undefined>";
            this.tsmiTitleTools.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.msMainMenu_ItemClicked);
            // 
            // tsmiItemToolsExport
            // 
            this.tsmiItemToolsExport.Name = "tsmiItemToolsExport";
            this.tsmiItemToolsExport.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.tsmiItemToolsExport.Size = new System.Drawing.Size(184, 22);
            this.tsmiItemToolsExport.Text = "<undefined>";
            // 
            // tsmiTitleSettings
            // 
            this.tsmiTitleSettings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiItemSetManual,
            this.tsmiItemSetGeneral,
            this.toolStripSeparator3,
            this.tsmiItemSetNames,
            this.tsmiItemSetExtensions,
            this.tsmiItemSetDirectories,
            this.tsmiItemSetResultSearch,
            this.toolStripSeparator2,
            this.tsmiItemReloadSettings,
            this.tsmiItemReinitSettings});
            this.tsmiTitleSettings.Name = "tsmiTitleSettings";
            this.tsmiTitleSettings.Size = new System.Drawing.Size(89, 20);
            this.tsmiTitleSettings.Text = "<undefined>";
            this.tsmiTitleSettings.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.msMainMenu_ItemClicked);
            // 
            // tsmiItemSetGeneral
            // 
            this.tsmiItemSetGeneral.Name = "tsmiItemSetGeneral";
            this.tsmiItemSetGeneral.Size = new System.Drawing.Size(181, 22);
            this.tsmiItemSetGeneral.Text = "<undefined>";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(178, 6);
            // 
            // tsmiItemSetNames
            // 
            this.tsmiItemSetNames.Name = "tsmiItemSetNames";
            this.tsmiItemSetNames.Size = new System.Drawing.Size(181, 22);
            this.tsmiItemSetNames.Text = "<undefined>";
            // 
            // tsmiItemSetExtensions
            // 
            this.tsmiItemSetExtensions.Name = "tsmiItemSetExtensions";
            this.tsmiItemSetExtensions.Size = new System.Drawing.Size(181, 22);
            this.tsmiItemSetExtensions.Text = "<undefined>";
            // 
            // tsmiItemSetDirectories
            // 
            this.tsmiItemSetDirectories.Name = "tsmiItemSetDirectories";
            this.tsmiItemSetDirectories.Size = new System.Drawing.Size(181, 22);
            this.tsmiItemSetDirectories.Text = "<undefined>";
            // 
            // tsmiItemSetResultSearch
            // 
            this.tsmiItemSetResultSearch.Name = "tsmiItemSetResultSearch";
            this.tsmiItemSetResultSearch.Size = new System.Drawing.Size(181, 22);
            this.tsmiItemSetResultSearch.Text = "<undefined>";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(178, 6);
            // 
            // tsmiItemReloadSettings
            // 
            this.tsmiItemReloadSettings.Name = "tsmiItemReloadSettings";
            this.tsmiItemReloadSettings.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.R)));
            this.tsmiItemReloadSettings.Size = new System.Drawing.Size(181, 22);
            this.tsmiItemReloadSettings.Text = "<undefined>";
            // 
            // tsmiItemReinitSettings
            // 
            this.tsmiItemReinitSettings.Name = "tsmiItemReinitSettings";
            this.tsmiItemReinitSettings.Size = new System.Drawing.Size(181, 22);
            this.tsmiItemReinitSettings.Text = "<undefined>";
            // 
            // tsmiTitleHelp
            // 
            this.tsmiTitleHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiItemHelpAbout,
            this.tsmiItemHelpHomepage,
            this.tsmiItemHelpLicense,
            this.tsmiItemHelpUpdate,
            this.toolStripSeparator5,
            this.tsmiItemHelpDonate,
            this.tsmiItemHelpSupport,
            this.tsmiItemHelpOtherProjects,
            this.tsmiItemHelpEmailAuthors,
            this.toolStripSeparator1,
            this.tsmiItemHelpChangesLog,
            this.tsmiItemHelpTranslate});
            this.tsmiTitleHelp.Name = "tsmiTitleHelp";
            this.tsmiTitleHelp.Size = new System.Drawing.Size(89, 20);
            this.tsmiTitleHelp.Text = "<undefined>";
            this.tsmiTitleHelp.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.msMainMenu_ItemClicked);
            // 
            // tsmiItemHelpAbout
            // 
            this.tsmiItemHelpAbout.Name = "tsmiItemHelpAbout";
            this.tsmiItemHelpAbout.Size = new System.Drawing.Size(144, 22);
            this.tsmiItemHelpAbout.Text = "<undefined>";
            // 
            // tsmiItemHelpHomepage
            // 
            this.tsmiItemHelpHomepage.Name = "tsmiItemHelpHomepage";
            this.tsmiItemHelpHomepage.Size = new System.Drawing.Size(144, 22);
            this.tsmiItemHelpHomepage.Text = "<undefined>";
            // 
            // tsmiItemHelpLicense
            // 
            this.tsmiItemHelpLicense.Name = "tsmiItemHelpLicense";
            this.tsmiItemHelpLicense.Size = new System.Drawing.Size(144, 22);
            this.tsmiItemHelpLicense.Text = "<undefined>";
            // 
            // tsmiItemHelpUpdate
            // 
            this.tsmiItemHelpUpdate.Name = "tsmiItemHelpUpdate";
            this.tsmiItemHelpUpdate.Size = new System.Drawing.Size(144, 22);
            this.tsmiItemHelpUpdate.Text = "<undefined>";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(141, 6);
            // 
            // tsmiItemHelpDonate
            // 
            this.tsmiItemHelpDonate.Name = "tsmiItemHelpDonate";
            this.tsmiItemHelpDonate.Size = new System.Drawing.Size(144, 22);
            this.tsmiItemHelpDonate.Text = "<undefined>";
            // 
            // tsmiItemHelpSupport
            // 
            this.tsmiItemHelpSupport.Name = "tsmiItemHelpSupport";
            this.tsmiItemHelpSupport.Size = new System.Drawing.Size(144, 22);
            this.tsmiItemHelpSupport.Text = "<undefined>";
            // 
            // tsmiItemHelpOtherProjects
            // 
            this.tsmiItemHelpOtherProjects.Name = "tsmiItemHelpOtherProjects";
            this.tsmiItemHelpOtherProjects.Size = new System.Drawing.Size(144, 22);
            this.tsmiItemHelpOtherProjects.Text = "<undefined>";
            // 
            // tsmiItemHelpEmailAuthors
            // 
            this.tsmiItemHelpEmailAuthors.Name = "tsmiItemHelpEmailAuthors";
            this.tsmiItemHelpEmailAuthors.Size = new System.Drawing.Size(144, 22);
            this.tsmiItemHelpEmailAuthors.Text = "<undefined>";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(141, 6);
            // 
            // tsmiItemHelpChangesLog
            // 
            this.tsmiItemHelpChangesLog.Name = "tsmiItemHelpChangesLog";
            this.tsmiItemHelpChangesLog.Size = new System.Drawing.Size(144, 22);
            this.tsmiItemHelpChangesLog.Text = "<undefined>";
            // 
            // tsmiItemHelpTranslate
            // 
            this.tsmiItemHelpTranslate.Name = "tsmiItemHelpTranslate";
            this.tsmiItemHelpTranslate.Size = new System.Drawing.Size(144, 22);
            this.tsmiItemHelpTranslate.Text = "<undefined>";
            // 
            // chbFileDateInvert
            // 
            this.chbFileDateInvert.AutoSize = true;
            this.chbFileDateInvert.Enabled = false;
            this.chbFileDateInvert.Location = new System.Drawing.Point(722, 157);
            this.chbFileDateInvert.Name = "chbFileDateInvert";
            this.chbFileDateInvert.Size = new System.Drawing.Size(85, 17);
            this.chbFileDateInvert.TabIndex = 505;
            this.chbFileDateInvert.Text = "<undefined>";
            this.chbFileDateInvert.UseVisualStyleBackColor = true;
            // 
            // chbFileSizeInvert
            // 
            this.chbFileSizeInvert.AutoSize = true;
            this.chbFileSizeInvert.Enabled = false;
            this.chbFileSizeInvert.Location = new System.Drawing.Point(575, 135);
            this.chbFileSizeInvert.Name = "chbFileSizeInvert";
            this.chbFileSizeInvert.Size = new System.Drawing.Size(85, 17);
            this.chbFileSizeInvert.TabIndex = 404;
            this.chbFileSizeInvert.Text = "<undefined>";
            this.chbFileSizeInvert.UseVisualStyleBackColor = true;
            // 
            // chbFileNameInvert
            // 
            this.chbFileNameInvert.AutoSize = true;
            this.chbFileNameInvert.Enabled = false;
            this.chbFileNameInvert.Location = new System.Drawing.Point(152, 82);
            this.chbFileNameInvert.Name = "chbFileNameInvert";
            this.chbFileNameInvert.Size = new System.Drawing.Size(85, 17);
            this.chbFileNameInvert.TabIndex = 102;
            this.chbFileNameInvert.Text = "<undefined>";
            this.chbFileNameInvert.UseVisualStyleBackColor = true;
            // 
            // chbFileExtInvert
            // 
            this.chbFileExtInvert.AutoSize = true;
            this.chbFileExtInvert.Enabled = false;
            this.chbFileExtInvert.Location = new System.Drawing.Point(293, 73);
            this.chbFileExtInvert.Name = "chbFileExtInvert";
            this.chbFileExtInvert.Size = new System.Drawing.Size(85, 17);
            this.chbFileExtInvert.TabIndex = 301;
            this.chbFileExtInvert.Text = "<undefined>";
            this.chbFileExtInvert.UseVisualStyleBackColor = true;
            // 
            // btnPathSelect
            // 
            this.btnPathSelect.Location = new System.Drawing.Point(537, 178);
            this.btnPathSelect.Name = "btnPathSelect";
            this.btnPathSelect.Size = new System.Drawing.Size(28, 23);
            this.btnPathSelect.TabIndex = 201;
            this.btnPathSelect.Text = "...";
            this.btnPathSelect.UseVisualStyleBackColor = true;
            this.btnPathSelect.Click += new System.EventHandler(this.btnPathSelect_Click);
            // 
            // fbdPath
            // 
            this.fbdPath.ShowNewFolderButton = false;
            // 
            // cbxResultSearch
            // 
            this.cbxResultSearch.Enabled = false;
            this.cbxResultSearch.FormattingEnabled = true;
            this.cbxResultSearch.Location = new System.Drawing.Point(571, 180);
            this.cbxResultSearch.Name = "cbxResultSearch";
            this.cbxResultSearch.Size = new System.Drawing.Size(244, 21);
            this.cbxResultSearch.TabIndex = 700;
            this.cbxResultSearch.Enter += new System.EventHandler(this.cbxResultSearch_Enter);
            this.cbxResultSearch.Leave += new System.EventHandler(this.cbxResultSearch_Leave);
            // 
            // btnResultSearch
            // 
            this.btnResultSearch.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnResultSearch.Enabled = false;
            this.btnResultSearch.Location = new System.Drawing.Point(821, 178);
            this.btnResultSearch.Name = "btnResultSearch";
            this.btnResultSearch.Size = new System.Drawing.Size(82, 23);
            this.btnResultSearch.TabIndex = 701;
            this.btnResultSearch.Text = "<undefined>";
            this.btnResultSearch.UseVisualStyleBackColor = true;
            this.btnResultSearch.Click += new System.EventHandler(this.btnResultSearch_Click);
            // 
            // tsmiItemSetManual
            // 
            this.tsmiItemSetManual.Name = "tsmiItemSetManual";
            this.tsmiItemSetManual.Size = new System.Drawing.Size(181, 22);
            this.tsmiItemSetManual.Text = "<undefined>";
            // 
            // FormMain
            // 
            this.AcceptButton = this.btnSearch;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnStop;
            this.ClientSize = new System.Drawing.Size(915, 576);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.btnResultSearch);
            this.Controls.Add(this.cbxResultSearch);
            this.Controls.Add(this.chbFileSizeInvert);
            this.Controls.Add(this.btnPathSelect);
            this.Controls.Add(this.chbFileExtInvert);
            this.Controls.Add(this.chbFileDateInvert);
            this.Controls.Add(this.msMain);
            this.Controls.Add(this.dgvResults);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.cbxPath);
            this.Controls.Add(this.cbxFileDate);
            this.Controls.Add(this.lblFileSizeInf);
            this.Controls.Add(this.cbxFileExt);
            this.Controls.Add(this.chbFileNameInvert);
            this.Controls.Add(this.cbxFileSizeInf);
            this.Controls.Add(this.txbFileSizeInf);
            this.Controls.Add(this.cbxFileSizeSup);
            this.Controls.Add(this.txbFileSizeSup);
            this.Controls.Add(this.lblFileSizeSup);
            this.Controls.Add(this.chbFileDateInf);
            this.Controls.Add(this.chbFileDateSup);
            this.Controls.Add(this.cbxFileName);
            this.Controls.Add(this.dtpFileDateSup);
            this.Controls.Add(this.grbSearchMode);
            this.Controls.Add(this.dtpFileDateInf);
            this.Controls.Add(this.chbSearchFiles);
            this.Controls.Add(this.lblDirectory);
            this.Controls.Add(this.lblFileExt);
            this.Controls.Add(this.chbSearchHiddenSystem);
            this.Controls.Add(this.chbSearchDirs);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormMain";
            this.Text = "<undefined>";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Shown += new System.EventHandler(this.FormMain_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.dgvResults)).EndInit();
            this.cmsResults.ResumeLayout(false);
            this.grbSearchMode.ResumeLayout(false);
            this.grbSearchMode.PerformLayout();
            this.msMain.ResumeLayout(false);
            this.msMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Constantes

            /// <summary>
            /// File names are joined to the executable path and opened by the Help and Settings
            /// menus. The web constants become menu tooltips, which msMainMenu_ItemClicked passes
            /// to Process.Start.
            /// </summary>
            private const string gsWebsite = "http://www.file-search.example/";
            private const string gsAuthorsEmail = "author@file-search.example";
            private const string gsUrlAuthor = "http://www.file-search.example/author";
            private const string gsUrlDonate = "http://www.file-search.example/donate";
            private const string gsFileManual = "manual.txt";
            private const string gsFileAbout = "readme.txt";
            private const string gsFileLicense = "license.txt";
            private const string gsFileChangesLog = "changeslog.txt";
            private const string gsFileTranslate = "translate.txt";
        #endregion

        public static System.Random grRndNumber = new System.Random();
        /// <summary>
        /// Column headers, in eColResults order. SetLangVars fills this array. It is used for the
        /// grid setup, for the detail popup and as the CSV header row.
        /// </summary>
        private static string[] gsColLabel;
        /// <summary>
        /// Column positions in dgvResults. Rows are added as object arrays in this order, so
        /// gsColLabel and gnColAttribute must list their entries in the same order.
        /// </summary>
        private enum eColResults { File = 0, Path = 1, Type = 2, SizeHuman = 3, SizeOctets = 4, LastUpdated = 5, Created = 6, Owner = 7, Sid = 8, NtAccountDesc = 9, Attributs = 10, }
        /// <summary>
        /// Per-column flags. Bit 16384 puts the value in parentheses after the previous column in
        /// the detail popup, bit 8192 formats it through GetAttrMarkers, and bit 4096 would hide it
        /// from the popup. The whole value also goes to Rum.PrepareDataGridView.
        /// </summary>
        private int[] gnColAttribute = { 0, 0, 0, 2, 16384+7, 0, 0, 0, 16384+1, 1, 8192, };

        /// <summary>
        /// Bit flags for SaveUserEntry. For example, 1|2|4 = 7 saves the name, extension and path
        /// histories together, and 8 saves only the result search history.
        /// </summary>
        private enum eList { ResultSearch = 8, Path = 4, Extension = 2, File = 1, }
        /// <summary>
        /// Localized attribute names, indexed in parallel with gsFileAttrFa and gsFileAttrLetter.
        /// All three arrays must keep the same order and length of 11.
        /// </summary>
        private static string[] gsFileAttrDesc;
        public System.IO.FileAttributes[] gsFileAttrFa = { System.IO.FileAttributes.ReadOnly, System.IO.FileAttributes.Hidden, System.IO.FileAttributes.System, System.IO.FileAttributes.Archive, System.IO.FileAttributes.Compressed, System.IO.FileAttributes.Encrypted, System.IO.FileAttributes.NotContentIndexed, System.IO.FileAttributes.Offline, System.IO.FileAttributes.ReparsePoint, System.IO.FileAttributes.SparseFile, System.IO.FileAttributes.Temporary, };
        /// <summary>
        /// One letter per attribute, in gsFileAttrFa order. GetAttrMarkers reads a marker string
        /// with one character per attribute, where '-' means the attribute is absent.
        /// </summary>
        public string[] gsFileAttrLetter = { "R", "H", "S", "A", "C", "E", "I", "O", "P", "F", "T", };
        /// <summary>
        /// Default extension entry for a new search. It is the first history entry whose value is
        /// "*", captured once by ReloadSettings and applied by SetNewSearch.
        /// </summary>
        private string gsNewSearchFileExt = string.Empty;
        /// <summary>
        /// Initial directory taken from the command line. SetNewSearch reapplies it on every new
        /// search.
        /// </summary>
        private string gsNewSearchPath = string.Empty;

        /// <summary>
        /// Rows waiting to be shown. Every access holds a lock on this list, so rows can be
        /// appended off the UI thread while FillDataGridView empties it on the UI thread.
        /// </summary>
        private List<object[]> gloResult = new List<object[]>();
        /// <summary>
        /// Cache object built in the constructor. It is saved after each completed wait loop in
        /// BeginSearch and replaced with a fresh one by ReinitSettings.
        /// </summary>
        public lib_ActiveDirectory gadCache;
        public lib_Shell gsCache = new lib_Shell();
        /// <summary>
        /// Starts as true, meaning idle. BeginSearch sets it to false. The Stop button, form
        /// closing and the end of btnSearch_Click set it back to true.
        /// </summary>
        public bool gbStop = true;

        /// <summary>
        /// 1 means glreSearch holds one Regex per name part and glsSearchName is null. 0 means the
        /// reverse: glsSearchName holds one lowercase word list per part. BeginSearch sets all
        /// three together before any thread starts.
        /// </summary>
        public int gnSearchType;
        /// <summary>
        /// Each entry is { Regex, bool }. The bool is true only for the empty extension, which
        /// stands for names without an extension. An empty list means no extension filter.
        /// </summary>
        public List<object[]> gloSearchExt;
        public List<Regex> glreSearch;
        public List<List<string>> glsSearchName;
        /// <summary>
        /// Maps each label shown in cbxPath to the raw line of the directories list it came from.
        /// One raw tag such as &lt;drivesByFilesystem&gt; can own several labels. Entries are added
        /// but never removed.
        /// </summary>
        private Dictionary<string,string> gdPath = new Dictionary<string,string>();
        /// <summary>
        /// Maps each displayed extension entry to its raw line from the extensions list, before
        /// placeholder replacement and normalization.
        /// </summary>
        private Dictionary<string, string> gdExt = new Dictionary<string,string>();
        /// <summary>
        /// Raw drive tags that matched no drive when the path list was built.
        /// SaveUserEntry_MoveToTopRelative appends them, so they stay in the saved file.
        /// </summary>
        private List<string> glsPathEmpty = new List<string>();

        /// <summary>
        /// The bool is true only when the text box was non-empty and parsed as a long. The long
        /// then holds bytes: the typed number times 1024 to the power of the selected unit index.
        /// </summary>
        public bool gbFileSizeSup;
        public long gnFileSizeSup;
        public bool gbFileSizeInf;
        public long gnFileSizeInf;
        /// <summary>
        /// Index of the chosen entry in cbxFileDate. The two dates are truncated to midnight by
        /// BeginSearch.
        /// </summary>
        public int gnFileDateType;
        public DateTime gdFileDateSup;
        public DateTime gdFileDateInf;

        /// <summary>
        /// gbCalendarBusy marks a picker value that one ValueChanged handler sets on the other
        /// picker, so the other picker does not tick its own check box.
        /// gbIgnoreCalendarValueChanged swallows one ValueChanged event after SetNewSearch resets a
        /// picker.
        /// </summary>
        private bool gbCalendarBusy;
        private bool gbIgnoreCalendarValueChanged;
        /// <summary>
        /// Set when closing was requested. ButtonsEnable(true) then closes the form once the
        /// current operation has finished.
        /// </summary>
        private bool gbQuit;
        /// <summary>
        /// Stamped by ButtonsEnable(false). UpdateNbResults uses it to show the elapsed time.
        /// </summary>
        private DateTime gdtStart;
        /// <summary>
        /// Time of the last grid refresh during a search. It is initialized once, not per search.
        /// </summary>
        private DateTime gdtLastUpdate = DateTime.Now;
        private int gnUpdateDelaySec = lib_Config.GetSettings("updateDelay",2);
        /// <summary>
        /// 0 puts every path in one job, 1 groups paths by root, and 2 also merges roots that share
        /// a physical disk. GetHardwareConf drops 2 to 0 when the disk map is unavailable.
        /// </summary>
        private int gnJobsShareMethod = lib_Config.GetSettings("jobsShareMethod", 2);
        private bool gbAskBeforeRegexConversion = lib_Config.GetSettings("askBeforeRegexConversion", true);
        /// <summary>
        /// One array per physical disk, listing that disk's lowercased roots. It is filled only in
        /// mode 2 and compared with the "c:\"-style roots that BeginSearch builds.
        /// </summary>
        private string[][] gsPathInSameJob;

        /// <summary>
        /// Localizes every control, fills the size unit and date type lists, prepares the grid and
        /// then calls ReloadSettings. That call must come last because it ends in SetNewSearch,
        /// which selects entries in those lists.
        /// </summary>
        public FormMain()  {
            InitializeComponent();
            Text = Application.ProductName + " v" + Application.ProductVersion + " - " + gsWebsite;

            btnSearch.Text = lib_Config.GetLocaleString("formBtnSearch");
            btnResultSearch.Text = lib_Config.GetLocaleString("formBtnResultSearch");

            lblFileName.Text = lib_Config.GetLocaleString("formLblFileName");
            lblFileExt.Text = lib_Config.GetLocaleString("formLblFileExt");
            lblDirectory.Text = lib_Config.GetLocaleString("formLblDirectory");
            grbSearchMode.Text = lib_Config.GetLocaleString("formGrbSearchMode");
            rdbSmRegExp.Text = lib_Config.GetLocaleString("formRdbSmRegExp");
            rdbSmAllWords.Text = lib_Config.GetLocaleString("formRdbSmAllWords");
            chbSearchFiles.Text = lib_Config.GetLocaleString("formChbSearchFiles");
            chbSearchDirs.Text = lib_Config.GetLocaleString("formChbSearchDirs");
            chbSearchHiddenSystem.Text = lib_Config.GetLocaleString("formChbSearchHiddenSystem");
            btnStop.Text = lib_Config.GetLocaleString("formBtnStop");
            lblFileSizeSup.Text = lib_Config.GetLocaleString("formFileSizeSup");
            lblFileSizeInf.Text = lib_Config.GetLocaleString("formFileSizeInf");
            chbFileDateSup.Text = lib_Config.GetLocaleString("formFileDateSup");
            chbFileDateInf.Text = lib_Config.GetLocaleString("formFileDateInf");

            //File
            tsmiTitleFile.Text = lib_Config.GetLocaleString("menuTitleFile");
            tsmiItemFileNewSearch.Text = lib_Config.GetLocaleString("menuItemFileNewSearch");
            tsmiItemFileQuit.Text = lib_Config.GetLocaleString("menuItemFileQuit");
            //Tools
            tsmiTitleTools.Text = lib_Config.GetLocaleString("menuTitleTools");
            tsmiItemToolsExport.Text = lib_Config.GetLocaleString("menuItemToolsExport");
            //Settings
            tsmiTitleSettings.Text = lib_Config.GetLocaleString("menuTitleSettings");
            tsmiItemSetManual.Text = lib_Config.GetLocaleString("menuItemSetManual");
            tsmiItemSetGeneral.Text = lib_Config.GetLocaleString("menuItemSetGeneral");
            tsmiItemSetDirectories.Text = lib_Config.GetLocaleString("menuItemSetDirectories");
            tsmiItemSetExtensions.Text = lib_Config.GetLocaleString("menuItemSetExtensions");
            tsmiItemSetNames.Text = lib_Config.GetLocaleString("menuItemSetNames");
            tsmiItemSetResultSearch.Text = lib_Config.GetLocaleString("menuItemSetResultSearch");
            tsmiItemReloadSettings.Text = lib_Config.GetLocaleString("menuItemReloadSettings");
            tsmiItemReinitSettings.Text = lib_Config.GetLocaleString("menuItemReinitSettings");
            tsmiItemReinitSettings.Enabled = !lib_Config.IsPortableMode();
            //Help
            tsmiTitleHelp.Text = lib_Config.GetLocaleString("menuTitleHelp");
            tsmiItemHelpAbout.Text = lib_Config.GetLocaleString("menuItemHelpAbout");
            tsmiItemHelpHomepage.Text = lib_Config.GetLocaleString("menuItemHelpHomepage");
            tsmiItemHelpLicense.Text = lib_Config.GetLocaleString("menuItemHelpLicense");
            tsmiItemHelpUpdate.Text = lib_Config.GetLocaleString("menuItemHelpUpdate");
            tsmiItemHelpDonate.Text = lib_Config.GetLocaleString("menuItemHelpDonate");
            tsmiItemHelpSupport.Text = lib_Config.GetLocaleString("menuItemHelpSupport");
            tsmiItemHelpOtherProjects.Text = lib_Config.GetLocaleString("menuItemHelpOtherProjects");
            tsmiItemHelpEmailAuthors.Text = lib_Config.GetLocaleString("menuItemHelpEmailAuthors");
            tsmiItemHelpChangesLog.Text = lib_Config.GetLocaleString("menuItemHelpChangesLog");
            tsmiItemHelpTranslate.Text = lib_Config.GetLocaleString("menuItemHelpTranslate");
            tsmiItemHelpHomepage.ToolTipText = gsWebsite;
            tsmiItemHelpDonate.ToolTipText = gsUrlDonate;
            tsmiItemHelpSupport.ToolTipText = "http://www.file-search.example/support";
            tsmiItemHelpOtherProjects.ToolTipText = gsUrlAuthor;
            tsmiItemHelpEmailAuthors.ToolTipText = "mailto:" + gsAuthorsEmail + "?subject=" + Application.ProductName + " v" + Application.ProductVersion;

            sfdExportCsv.Filter = lib_Config.GetLocaleString("formExportFileFilter");
            chbFileNameInvert.Text = lib_Config.GetLocaleString("formChbInvertFileName");
            chbFileExtInvert.Text = lib_Config.GetLocaleString("formChbInvertFileExt");
            chbFileSizeInvert.Text = lib_Config.GetLocaleString("formChbInvertFileSize");
            chbFileDateInvert.Text = lib_Config.GetLocaleString("formChbInvertFileDate");

            tsmiItemResultOpen.Text = lib_Config.GetLocaleString("menuItemResultOpen");
            tsmiItemResultSelect.Text = lib_Config.GetLocaleString("menuItemResultSelect");
            tsmiItemResultDetails.Text = lib_Config.GetLocaleString("menuItemResultDetails");
            
            // Each unit string may hold the "${1}" placeholder, which is replaced with the plural
            // marker. The same list fills both size combos, so a unit's index is the same in both
            // and acts as the power of 1024.
            foreach (string sHumanUnit in lib_Conversion.gsHumanSizeUnit) {
                string sUnitCur = sHumanUnit.Replace("${1}",lib_Conversion.gsHumanSizePlural);
                cbxFileSizeSup.Items.Add(sUnitCur);
                cbxFileSizeInf.Items.Add(sUnitCur);
            }
            
            // The locale string is a comma-separated list, and its item order defines
            // gnFileDateType.
            string sFileDateType = lib_Config.GetLocaleString("formFileDateType");
            foreach (string sFileDateCur in sFileDateType.Split(',')) {
                cbxFileDate.Items.Add(sFileDateCur);
            }
            
            // A path given on the command line becomes the default directory for each new search.
            if (Program.gsCmdParam != null) {
                gsNewSearchPath = Program.gsCmdParam;
            }
            Rum.PrepareDataGridView(dgvResults,gsColLabel,gnColAttribute);

            // The cache file name is turned into a path under the user's application data before
            // the first lib_ActiveDirectory instance is created.
            lib_ActiveDirectory.gsCacheFile = Program.gLibConfig.UserAppDataFile(lib_ActiveDirectory.gsCacheFile);
            gadCache = new lib_ActiveDirectory();

            ReloadSettings();
        }

        /// <summary>
        /// Puts the caret in the name box when the window first appears.
        /// </summary>
        private void FormMain_Shown(object sender, EventArgs e) {
            cbxFileName.Focus();
        }

        /// <summary>
        /// Closing during a search is cancelled once. The flags ask the search to stop, and when
        /// btnSearch_Click reaches ButtonsEnable(true), gbQuit makes it call Close again, now with
        /// gbStop true.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e) {
            if (!gbStop) {
                e.Cancel = true;
            }
            gbStop = true;
            gbQuit = true;
        }

        /// <summary>
        /// Only raises the stop flag. The search loop in BeginSearch keeps running until every
        /// thread has ended.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e) {
            try {
                gbStop = true;
                btnStop.Enabled = false;
            } catch (Exception fault) {
                Program.gLibLog.CatchError(fault);
            }
        }

        /// <summary>
        /// The finally block always restores the idle state, even if BeginSearch throws. An invalid
        /// regular expression, for example, is logged and the controls are re-enabled.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e) {
            try {
                try {
                    ButtonsEnable(false);
                    BeginSearch();
                } catch (Exception fault) {
                    Program.gLibLog.CatchError(fault);
                }
            } finally {
                gbStop = true;
                ButtonsEnable(true);
            }
        }

        /// <summary>
        /// The browser starts at the value part of the current entry. For "Local drives (C:\;D:\)"
        /// that is "C:\;D:\". The path text is replaced only when the user confirms.
        /// </summary>
        private void btnPathSelect_Click(object sender, EventArgs e) {
            try {
                ButtonsEnable(false);
                fbdPath.SelectedPath = GetUserValue(cbxPath.Text);
                if (fbdPath.ShowDialog() != DialogResult.OK) {
                    return;
                }
                cbxPath.Text = fbdPath.SelectedPath;
            } catch (Exception fault) {
                Program.gLibLog.CatchError(fault);
            } finally {
                ButtonsEnable(true);
            }
        }

        /// <summary>
        /// Finds the next row whose file name contains the typed text, ignoring case. The search
        /// starts below the row of the first selected cell and can wrap around to the top.
        /// </summary>
        private void btnResultSearch_Click(object sender, EventArgs e) {
            string sSearch = cbxResultSearch.Text.Trim().ToLower();
            if (sSearch.Length == 0) {
                return;
            }
            
            // The typed text goes into the result search history before searching, even if nothing
            // is found.
            SaveUserEntry((int)eList.ResultSearch);
            int nLastRow = -1;
            bool bRestartInBeginning = true;

            // With no selection, bRestartInBeginning stays true, so a full pass without a match
            // ends at once with the no-result message instead of offering to wrap.
            DataGridViewSelectedCellCollection dvscCellSelected = dgvResults.SelectedCells;
            if (dvscCellSelected.Count > 0) {
                nLastRow = dvscCellSelected[0].RowIndex;
                bRestartInBeginning = false;
            }

            while(true) {
                for (int nR=nLastRow+1; nR<dgvResults.Rows.Count; nR++) {
                    string sRowFilename = (string)dgvResults.Rows[nR].Cells[(int)eColResults.File].Value;
                    sRowFilename = sRowFilename.ToLower();
                    if (sRowFilename.IndexOf(sSearch) > -1) {
                        dgvResults.ClearSelection();
                        dgvResults.Rows[nR].Cells[(int)eColResults.File].Selected = true;
                        dgvResults.Focus();
                        
                        dgvResults.FirstDisplayedScrollingColumnIndex = 0;
                        // Centers the hit. For example, row 50 with 20 visible rows gives 50 - 10
                        // + 1 = 41 as the first displayed row. Values below zero are clamped.
                        int nRowVisible = nR - dgvResults.DisplayedRowCount(false) / 2 + 1;
                        if (nRowVisible < 0) {
                            nRowVisible = 0;
                        }
                        dgvResults.FirstDisplayedScrollingRowIndex = nRowVisible;
                        return;
                    }
                }
                // After a failed pass that started from a selection, the user may restart from row
                // 0. That second pass also re-checks the rows above the selection.
                if (bRestartInBeginning) {
                    MessageBox.Show(lib_Config.GetLocaleString("errSearchNoResult"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }  else if (MessageBox.Show(lib_Config.GetLocaleString("askRetrySearchInResults"), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) {
                    return;
                }
                bRestartInBeginning = true;
                nLastRow = -1;
            }
        }

        private delegate void delegateMsMainMenuItemClicked(ToolStripItem tsiClicked);
        /// <summary>
        /// Clicks are ignored while ButtonsEnable(false) has the menu disabled. Otherwise
        /// BeginInvoke queues the overload below, so the action runs after this click event has
        /// returned.
        /// </summary>
        private void msMainMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            if (!msMain.Enabled) {
                return;
            }
            try {
                delegateMsMainMenuItemClicked dIndirect = new delegateMsMainMenuItemClicked(msMainMenu_ItemClicked);
                object[] oIndirectPara = { e.ClickedItem, };
                BeginInvoke(dIndirect, oIndirectPara);
            } catch (Exception fault) {
                Program.gLibLog.CatchError(fault);
            }
        }

        /// <summary>
        /// Dispatches on the item's Name, so renaming a menu item in the designer silently disables
        /// its action. The controls stay disabled until the action returns.
        /// </summary>
        private void msMainMenu_ItemClicked(ToolStripItem tsiClicked) {
            try {
                try {
                    ButtonsEnable(false);
                    switch (tsiClicked.Name) {
                        //File
                        case ("tsmiItemFileNewSearch"):
                            SetNewSearch();
                            cbxFileName.Focus();
                            break;
                        case ("tsmiItemFileQuit"):
                            Close();
                            break;
                        //Tools
                        case ("tsmiItemToolsExport"):
                            AllResultsExport();
                            break;
                        //Settings
                        case ("tsmiItemSetManual"):
                            // Text files and list files are opened with Process.Start, which uses
                            // the shell's default handler. An edited list takes effect only after
                            // a settings reload.
                            Process.Start(Program.gLibConfig.GetExecPath()+gsFileManual);
                            break;
                        case("tsmiItemSetGeneral"):
                            Process.Start(Program.gLibConfig.LocateSettingsFile(lib_Config.gsDefaultConfSettings));
                            break;
                        case ("tsmiItemSetDirectories"):
                            Process.Start(Program.gsDirectoriesList);
                            break;
                        case ("tsmiItemSetExtensions"):
                            Process.Start(Program.gsExtensionsList);
                            break;
                        case ("tsmiItemSetNames"):
                            Process.Start(Program.gsNamesList);
                            break;
                        case ("tsmiItemSetResultSearch"):
                            Process.Start(Program.gsResultSearchesList);
                            break;
                        case ("tsmiItemReloadSettings"):
                            ReloadSettings();
                            break;
                        case ("tsmiItemReinitSettings"):
                            ReinitSettings();
                            break;
                        //Help
                        case ("tsmiItemHelpAbout"):
                            Process.Start(Program.gLibConfig.GetExecPath()+gsFileAbout);
                            break;
                        case ("tsmiItemHelpLicense"):
                            Process.Start(Program.gLibConfig.GetExecPath()+gsFileLicense);
                            break;
                        case ("tsmiItemHelpUpdate"):
                            CheckForUpdate();
                            break;
                        // These items keep their address in ToolTipText, which the constructor
                        // sets, so one Process.Start call serves all five.
                        case ("tsmiItemHelpHomepage"):
                        case ("tsmiItemHelpDonate"):
                        case ("tsmiItemHelpSupport"):
                        case ("tsmiItemHelpOtherProjects"):
                        case ("tsmiItemHelpEmailAuthors"):
                            Process.Start(tsiClicked.ToolTipText);
                            break;
                        case ("tsmiItemHelpChangesLog"):
                            Process.Start(Program.gLibConfig.GetExecPath()+gsFileChangesLog);
                            break;
                        case ("tsmiItemHelpTranslate"):
                            HowToTranslate();
                            break;
                    }
                } catch (Exception fault) {
                    Program.gLibLog.CatchError(fault);
                }
            } finally {
                ButtonsEnable(true);
            }
        }

        private delegate void delegateCmsResultsItemClicked(ToolStripItem tsiClicked);
        /// <summary>
        /// Same deferral as msMainMenu_ItemClicked, but with no enabled check.
        /// </summary>
        private void cmsResults_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            try {
                delegateCmsResultsItemClicked dIndirect = new delegateCmsResultsItemClicked(cmsResults_ItemClicked);
                object[] oIndirectPara = { e.ClickedItem, };
                BeginInvoke(dIndirect, oIndirectPara);
            } catch (Exception fault) {
                Program.gLibLog.CatchError(fault);
            }
        }

        /// <summary>
        /// Also called directly by dgvResults_CellDoubleClick, without the BeginInvoke step.
        /// </summary>
        private void cmsResults_ItemClicked(ToolStripItem tsiClicked) {
            try {
                try {
                    ButtonsEnable(false);
                    switch (tsiClicked.Name) {
                        case ("tsmiItemResultOpen"):
                            ResultOpen(false);
                            break;
                        case ("tsmiItemResultSelect"):
                            ResultOpen(true);
                            break;
                        case ("tsmiItemResultDetails"):
                            ResultShowDetails();
                            break;
                    }
                } catch (Exception fault) {
                    Program.gLibLog.CatchError(fault);
                }
            } finally {
                ButtonsEnable(true);
            }
        }

        /// <summary>
        /// The context menu does not open unless at least one cell is selected, because every
        /// action works on the selection.
        /// </summary>
        private void cmsResults_Opening(object sender, CancelEventArgs e) {
            e.Cancel = dgvResults.SelectedCells.Count < 1;
        }

        private void txbFileSizeSup_Validating(object sender, CancelEventArgs e) {
            e.Cancel = ValidatorNumber(txbFileSizeSup.Text);
        }

        /// <summary>
        /// Shared by both size boxes. A non-numeric entry cancels validation, which keeps focus in
        /// the box, and flashes it red.
        /// </summary>
        private void txbFileSize_Validating(object sender, CancelEventArgs e) {
            TextBox tbxCur = (TextBox)sender;
            // The assignment sets e.Cancel and also drives the if statement.
            if (e.Cancel = ValidatorNumber(tbxCur.Text)) {
                ValidationFlash(tbxCur);
            }
        }

        /// <summary>
        /// Header clicks give index -1 and are ignored. A double click on the name or path column
        /// opens the item, and any other column shows its details.
        /// </summary>
        private void dgvResults_CellDoubleClick(object sender, DataGridViewCellEventArgs e) {
            int nRow = e.RowIndex;
            int nCol = e.ColumnIndex;
            if (nRow == -1 || nCol == -1) {
                return;
            }
            if (nCol == (int)eColResults.File || nCol == (int)eColResults.Path) {
                cmsResults_ItemClicked(tsmiItemResultOpen);
            } else {
                cmsResults_ItemClicked(tsmiItemResultDetails);
            }
        }

        /// <summary>
        /// Sorts the human-readable size column by the byte count held in the SizeOctets column.
        /// Cells with no value sort before cells with a value. For byte values 2048 and 900 the
        /// result is +1. Those cells must hold boxed long values, because unboxing to long fails
        /// for any other type.
        /// </summary>
        private void dgvResults_SortCompare(object sender, DataGridViewSortCompareEventArgs e) {
            int nColIndex = e.Column.Index;
            if (nColIndex != (int)eColResults.SizeHuman) {
                return;
            }
            
            object cValue1,cValue2;
            cValue1 = dgvResults.Rows[e.RowIndex1].Cells[(int)eColResults.SizeOctets].Value;
            cValue2 = dgvResults.Rows[e.RowIndex2].Cells[(int)eColResults.SizeOctets].Value;
            if (cValue1 != null && cValue2 == null) {
                e.SortResult = +1;
            } else if (cValue1 == null && cValue2 != null) {
                e.SortResult = -1;
            } else if (cValue1 == null && cValue2 == null) {
                e.SortResult = 0;
            } else if ((long)cValue1 > (long)cValue2) {
                e.SortResult = +1;
            } else if ((long)cValue1 < (long)cValue2) {
                e.SortResult = -1;
            } else {
                e.SortResult = 0;
            }

            e.Handled = true;
        }

        private void cbxFileExt_SelectionChangeCommitted(object sender, EventArgs e) {
            cbxFileName.Focus();
        }

        private void cbxPath_SelectionChangeCommitted(object sender, EventArgs e) {
            cbxFileName.Focus();
        }

        /// <summary>
        /// The two pickers keep Sup &lt;= Inf. Moving Sup past Inf drags Inf along, and
        /// gbCalendarBusy keeps that programmatic change from ticking the Inf check box. A user
        /// change ticks Sup's own box.
        /// </summary>
        private void dtpFileDateSup_ValueChanged(object sender, EventArgs e) {
            if (gbIgnoreCalendarValueChanged) {
                gbIgnoreCalendarValueChanged = false;
                return;
            }
            if (!gbCalendarBusy) {
                chbFileDateSup.Checked = true;
            }
            
            gbCalendarBusy = true;
            if (dtpFileDateSup.Value > dtpFileDateInf.Value) {
                dtpFileDateInf.Value = dtpFileDateSup.Value;
                gbCalendarBusy = false;
            } else {
                gbCalendarBusy = false;
            }
        }

        /// <summary>
        /// Mirror of the Sup handler: moving Inf below Sup pulls Sup down to the same day.
        /// </summary>
        private void dtpFileDateInf_ValueChanged(object sender, EventArgs e) {
            if (gbIgnoreCalendarValueChanged) {
                gbIgnoreCalendarValueChanged = false;
                return;
            }
            if (!gbCalendarBusy) {
                chbFileDateInf.Checked = true;
            }

            gbCalendarBusy = true;
            if (dtpFileDateInf.Value < dtpFileDateSup.Value) {
                dtpFileDateSup.Value = dtpFileDateInf.Value;
                gbCalendarBusy = false;
            } else {
                gbCalendarBusy = false;
            }
        }

        /// <summary>
        /// These click handlers only send focus back to the name box, so Enter then triggers
        /// AcceptButton from there.
        /// </summary>
        private void rdbSmAllWords_Click(object sender, EventArgs e) {
            cbxFileName.Focus();
        }

        private void rdbSmRegExp_Click(object sender, EventArgs e) {
            cbxFileName.Focus();
        }

        private void chbSearchFiles_Click(object sender, EventArgs e) {
            cbxFileName.Focus();
        }

        private void chbSearchDirs_Click(object sender, EventArgs e) {
            cbxFileName.Focus();
        }

        private void chbSearchHiddenSystem_Click(object sender, EventArgs e) {
            cbxFileName.Focus();
        }

        /// <summary>
        /// After a unit is picked, focus moves to the matching number box.
        /// </summary>
        private void cbxFileSizeSup_SelectionChangeCommitted(object sender, EventArgs e) {
            txbFileSizeSup.Focus();
        }

        private void cbxFileSizeInf_SelectionChangeCommitted(object sender, EventArgs e) {
            txbFileSizeInf.Focus();
        }

        /// <summary>
        /// Skipped while btnSearch is disabled, which includes the whole search. So BeginSearch
        /// rewriting this text does not toggle the invert box, and neither does any edit while both
        /// Files and Directories are unchecked. Unchecking happens whenever the box becomes
        /// disabled.
        /// </summary>
        private void cbxFileName_TextChanged(object sender, EventArgs e) {
            if(!btnSearch.Enabled) {
                return;
            }
            RuleEnablingInvertName();
            if (!chbFileNameInvert.Enabled) {
                chbFileNameInvert.Checked = false;
            }
        }

        private void cbxFileExt_TextChanged(object sender, EventArgs e) {
            if (!btnSearch.Enabled) {
                return;
            }
            RuleEnablingInvertExt();
            if (!chbFileExtInvert.Enabled) {
                chbFileExtInvert.Checked = false;
            }
        }

        /// <summary>
        /// Any non-empty size bound unticks the directory search. Clearing the bound does not tick
        /// it again.
        /// </summary>
        private void txbFileSize_Validated(object sender, EventArgs e) {
            TextBox tbxCur = (TextBox)sender;
            if (tbxCur.Text.Length > 0) {
                chbSearchDirs.Checked = false;
            }
            RuleEnablingInvertSize();
            if (!chbFileSizeInvert.Enabled) {
                chbFileSizeInvert.Checked = false;
            }
        }

        private void chbFileDate_CheckedChanged(object sender, EventArgs e) {
            RuleEnablingInvertDate();
            if (!chbFileDateInvert.Enabled) {
                chbFileDateInvert.Checked = false;
            }
        }

        /// <summary>
        /// Both the files and directories check boxes use this handler. The search button is usable
        /// only while at least one of them is ticked.
        /// </summary>
        private void chbSearch_CheckedChanged(object sender, EventArgs e) {
            RuleEnablingSearchFilesDirs();
        }

        /// <summary>
        /// While the result search box has focus, Enter runs the result search instead of a new
        /// file search.
        /// </summary>
        private void cbxResultSearch_Enter(object sender, EventArgs e) {
            AcceptButton = btnResultSearch;
        }
        
        private void cbxResultSearch_Leave(object sender, EventArgs e) {
            AcceptButton = btnSearch;
        }

        /// <summary>
        /// Each invert box is enabled only while its criterion is set. ButtonsEnable(true) calls
        /// this to restore them after an operation.
        /// </summary>
        private void RuleEnablingInvertAll() {
            RuleEnablingInvertName();
            RuleEnablingInvertExt();
            RuleEnablingInvertSize();
            RuleEnablingInvertDate();
        }
        private void RuleEnablingInvertName() {
            chbFileNameInvert.Enabled = cbxFileName.Text.Length > 0;
        }
        private void RuleEnablingInvertExt() {
            // An extension entry whose value is "*" matches everything, so inverting it is not
            // offered. "All (*)" gives the value "*", while "Images (jpg)" gives "jpg".
            chbFileExtInvert.Enabled = cbxFileExt.Text.Length > 0 && GetUserValue(cbxFileExt.Text).Trim()!="*";
        }
        private void RuleEnablingInvertSize() {
            chbFileSizeInvert.Enabled = txbFileSizeInf.Text.Length > 0 || txbFileSizeSup.Text.Length > 0;
        }
        private void RuleEnablingInvertDate() {
            chbFileDateInvert.Enabled = chbFileDateInf.Checked || chbFileDateSup.Checked;
        }

        private void RuleEnablingSearchFilesDirs() {
            btnSearch.Enabled = chbSearchFiles.Checked || chbSearchDirs.Checked;
        }

        /// <summary>
        /// Static, so it can run before any FormMain exists. It has to run first: the constructor
        /// passes gsColLabel to Rum.PrepareDataGridView, and export and details index both arrays.
        /// </summary>
        public static void SetLangVars() {
            gsColLabel = new string[] {
                lib_Config.GetLocaleString("colLabelFile"),
                lib_Config.GetLocaleString("colLabelPath"),
                lib_Config.GetLocaleString("colLabelType"),
                lib_Config.GetLocaleString("colLabelSizeHuman"),
                lib_Config.GetLocaleString("colLabelSizeOctets"),
                lib_Config.GetLocaleString("colLabelModification"),
                lib_Config.GetLocaleString("colLabelCreation"),
                lib_Config.GetLocaleString("colLabelOwner"),
                lib_Config.GetLocaleString("colLabelSid"),
                lib_Config.GetLocaleString("colLabelNtAccountDesc"),
                lib_Config.GetLocaleString("colLabelAttributs"),
            };
            gsFileAttrDesc = new string[] {
                lib_Config.GetLocaleString("fileAttrReadOnly"),
                lib_Config.GetLocaleString("fileAttrHidden"),
                lib_Config.GetLocaleString("fileAttrSystem"),
                lib_Config.GetLocaleString("fileAttrArchive"),
                lib_Config.GetLocaleString("fileAttrCompressed"),
                lib_Config.GetLocaleString("fileAttrEncrypted"),
                lib_Config.GetLocaleString("fileAttrNotContentIndexed"),
                lib_Config.GetLocaleString("fileAttrOffline"),
                lib_Config.GetLocaleString("fileAttrReparsePoint"),
                lib_Config.GetLocaleString("fileAttrSparseFile"),
                lib_Config.GetLocaleString("fileAttrTemporary"),
            };
        }

        /// <summary>
        /// Rebuilds cbxPath from the directories list. Special tags expand into drive groups, and
        /// every other line is shown after placeholder replacement. gdPath remembers which raw line
        /// each label came from.
        /// </summary>
        private void GetHardwareConf(string sDirectoriesList) {
            // In mode 2, builds gsPathInSameJob from the disk-to-drives map. If no map is
            // available, the form falls back to mode 0 for the rest of its life.
            if (gnJobsShareMethod == 2) {
                Dictionary<string, string> dDrivesPerDisk = Rum.DrivesPerDisk("\\\\"+System.Environment.MachineName);
                if (dDrivesPerDisk == null) {
                    gnJobsShareMethod = 0;
                } else {
                    gsPathInSameJob = new string[dDrivesPerDisk.Count][];
                    int nI = 0;
                    foreach (string sDisk in dDrivesPerDisk.Keys) {
                        gsPathInSameJob[nI] = dDrivesPerDisk[sDisk].ToLower().Split(';');
                        nI++;
                    }
                }
            }

            // Banned entries must equal the root exactly as Directory.GetLogicalDrives returns it,
            // compared with ==, which is case-sensitive.
            string[] sBannedDir = lib_Config.GetSettings("bannedDirectories", string.Empty).Split(';');

            string sDirTag, sDirLabel;

            cbxPath.Items.Clear();
            glsPathEmpty.Clear();
            List<string> lsDirectoriesList = lib_Config.ReadConfig(sDirectoriesList);
            string[] sLogicalDrives = Directory.GetLogicalDrives();
            int[] nAllHddDriveType = { (int)DriveType.Fixed, (int)DriveType.Ram };
            int[] nRemovableDriveType = { (int)DriveType.Removable };
            int[] nCdDriveType = { (int)DriveType.CDRom };
            int[] nNetworkDriveType = { (int)DriveType.Network };
            List<string> lFilesystems;
            // Each tag produces its labels in the position where it appears in the file, so the
            // saved order of the history is kept.
            foreach (string sCurrentLine in lsDirectoriesList) {
                switch (sCurrentLine) {
                    case ("<localDrives>"):
                        ComboBoxAddDrivesSuite(sLogicalDrives, sBannedDir, lib_Config.GetLocaleString("dirsLocalDrives"), nAllHddDriveType, null, sCurrentLine);
                        break;
                    case ("<removableDrives>"):
                        ComboBoxAddDrivesSuite(sLogicalDrives, sBannedDir, lib_Config.GetLocaleString("dirsRemovableDrives"), nRemovableDriveType, null, sCurrentLine);
                        break;
                    case ("<opticalDrives>"):
                        ComboBoxAddDrivesSuite(sLogicalDrives, sBannedDir, lib_Config.GetLocaleString("dirsOpticalDrives"), nCdDriveType, null, sCurrentLine);
                        break;
                    case ("<networkDrives>"):
                        ComboBoxAddDrivesSuite(sLogicalDrives, sBannedDir, lib_Config.GetLocaleString("dirsNetworkDrives"), nNetworkDriveType, null, sCurrentLine);
                        break;
                    // Adds one entry per distinct file system format, each listing every drive
                    // with that format. Drives whose format cannot be read, which throws
                    // IOException, are skipped.
                    case ("<drivesByFilesystem>"):
                        lFilesystems = new List<string>();
                        foreach (string sLogicalDriveCur in sLogicalDrives) {
                            DriveInfo diDrive = new DriveInfo(sLogicalDriveCur);
                            string sFilesysName = null;
                            try {
                                sFilesysName = diDrive.DriveFormat;
                            } catch (IOException) {
                                continue;
                            }
                            if (!lFilesystems.Contains(sFilesysName)) {
                                lFilesystems.Add(sFilesysName);
                                string[] sLabelPara = { sFilesysName, };
                                ComboBoxAddDrivesSuite(sLogicalDrives, sBannedDir, lib_Config.GetLocaleString("dirsPerFilesys", sLabelPara), null, sFilesysName, sCurrentLine);
                            }
                        }
                        break;
                    // Adds one entry per non-banned drive, labeled with its letter and root. Every
                    // such label maps back to the single <allDrives> tag.
                    case ("<allDrives>"):
                        bool bDirBan;
                        for (int nDrive=0; nDrive<sLogicalDrives.Length; nDrive++) {
                            string sCurrentDrive = sLogicalDrives[nDrive];
                            DriveInfo diDrive = new DriveInfo(sCurrentDrive);
                            bDirBan = false;
                            for (int nB=0; nB<sBannedDir.Length; nB++) {
                                if (sBannedDir[nB] == sCurrentDrive) {
                                    bDirBan = true;
                                    break;
                                }
                            }
                            if (!bDirBan) {
                                string[] sLabelPara = { sCurrentDrive.Substring(0,1), sCurrentDrive, };
                                sDirLabel = lib_Config.GetLocaleString("dirsOneDrive",sLabelPara);
                                cbxPath.Items.Add(sDirLabel);
                                if (!gdPath.ContainsKey(sDirLabel)) {
                                    gdPath.Add(sDirLabel,sCurrentLine);
                                }
                            }
                        }
                        break;
                    // Any other line is a literal path. Each Program.glsSpec pair replaces its
                    // first string with its second before the line is displayed.
                    default:
                        sDirTag = sCurrentLine;
                        foreach (string[] asSpec in Program.glsSpec) {
                            sDirTag = sDirTag.Replace(asSpec[0],asSpec[1]);
                        }

                        cbxPath.Items.Add(sDirTag);
                        if (!gdPath.ContainsKey(sDirTag)) {
                            gdPath.Add(sDirTag,sCurrentLine);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Resets the criteria to defaults: empty name and sizes, the remembered "*" extension and
        /// start path, and search options read from the settings. The first path item is used when
        /// no path is set.
        /// </summary>
        public void SetNewSearch() {
            txbFileSizeSup.Text = string.Empty;
            txbFileSizeInf.Text = string.Empty;
            // Index 2 is the third unit in lib_Conversion.gsHumanSizeUnit. With byte units, the
            // typed number is multiplied by 1024^2.
            if (lib_Conversion.gsHumanSizeUnit.Length > 2) {
                cbxFileSizeSup.SelectedIndex = 2;
                cbxFileSizeInf.SelectedIndex = cbxFileSizeSup.SelectedIndex;
            }
            if (cbxFileDate.Items.Count > -1) {
                cbxFileDate.SelectedIndex = 0;
            }
            
            chbFileDateSup.Checked = false;
            chbFileDateInf.Checked = false;
            // Each flag absorbs the ValueChanged event of the next assignment, so resetting a
            // picker does not tick its date check box.
            gbIgnoreCalendarValueChanged = true;
            dtpFileDateSup.Value = DateTime.Now;
            gbIgnoreCalendarValueChanged = true;
            dtpFileDateInf.Value = DateTime.Now;
            
            cbxFileName.Text = string.Empty;
            if (gsNewSearchFileExt.Length > 0) {
                cbxFileExt.Text = gsNewSearchFileExt;
            }
            if (gsNewSearchPath.Length > 0) {
                cbxPath.Text = gsNewSearchPath;
            }
            
            if (cbxPath.Text.Length == 0 && cbxPath.Items.Count>0) {
                cbxPath.Text = cbxPath.Items[0].ToString();
            }

            // A searchMode setting of 1 selects regular expressions, and any other value selects
            // all-words mode.
            int nSearchMode = lib_Config.GetSettings("searchMode",0);
            if (nSearchMode == 1) {
                rdbSmRegExp.Select();
            } else {
                rdbSmAllWords.Select();
            }
            
            // Both kinds default to unticked. If the settings leave both off,
            // chbSearch_CheckedChanged disables the search button.
            chbSearchFiles.Checked = lib_Config.GetSettings("searchFiles",false);
            chbSearchDirs.Checked = lib_Config.GetSettings("searchDirectories",false);
            chbSearchHiddenSystem.Checked = lib_Config.GetSettings("searchHiddenSystem",false);
            
            chbFileNameInvert.Checked = false;
            chbFileExtInvert.Checked = false;
            chbFileSizeInvert.Checked = false;
            chbFileDateInvert.Checked = false;
        }

        /// <summary>
        /// Collects the non-banned drives that pass the filter into a ";"-joined list. The drive
        /// type filter is used when nDriveType is given, otherwise the sFilesystem filter. The
        /// result becomes one entry such as "Label (C:\;D:\)", the format GetSelectedValues splits
        /// apart again.
        /// </summary>
        private void ComboBoxAddDrivesSuite(string[] sLogicalDrives, string[] sBannedDir, string sLabel, int[] nDriveType, string sFilesystem, string sDirTag) {
            string sDriveList = string.Empty;

            for (int nDrive=0; nDrive<sLogicalDrives.Length; nDrive++) {
                string sCurrentDrive = sLogicalDrives[nDrive];
                bool bDirBan = false;
                for (int nB=0; nB<sBannedDir.Length; nB++) {
                    if (sBannedDir[nB] == sCurrentDrive) {
                        bDirBan = true;
                        break;
                    }
                }
                if (!bDirBan) {
                    DriveInfo diDrive = new DriveInfo(sCurrentDrive);
                    if (nDriveType != null) {
                        bool bKoDriveType = true;
                        foreach (int nDriveCur in nDriveType) {
                            DriveType dtDrive = (DriveType)nDriveCur;
                            if (diDrive.DriveType == dtDrive) {
                                bKoDriveType = false;
                                break;
                            }
                        }
                        if (bKoDriveType) {
                            continue;
                        }
                    } else {                    
                        try {
                            if (diDrive.DriveFormat != sFilesystem) {
                                continue;
                            }
                        } catch (IOException) {
                            continue;
                        }
                    }
                    if (sDriveList.Length == 0) {
                        sDriveList = sCurrentDrive;
                    } else {
                        sDriveList += ";" + sCurrentDrive;
                    }
                }
            }
            // A group with no matching drive shows nothing. Its tag goes into glsPathEmpty so the
            // line is still written back when the history is saved.
            if (sDriveList.Length > 0) {
                string sDirLabel = sLabel + " (" + sDriveList + ")";
                cbxPath.Items.Add(sDirLabel);
                if (!gdPath.ContainsKey(sDirLabel)) {
                    gdPath.Add(sDirLabel,sDirTag);
                }
            } else {
                glsPathEmpty.Add(sDirTag);
            }
        }

        /// <summary>
        /// Switches between the busy state (false) and the idle state (true). Entering the busy
        /// state stamps gdtStart and shows the wait cursor. Leaving it closes the form instead if a
        /// close was requested.
        /// </summary>
        private void ButtonsEnable(bool bEnabled) {
            if (bEnabled) {
                if (gbQuit) {
                    Close();
                    return;
                }
                btnStop.Enabled = false;
                Cursor = Cursors.Default;
                dgvResults.Cursor = Cursor;
            } else {
                gdtStart = DateTime.Now;
                Cursor = Cursors.WaitCursor;
            }

            msMain.Enabled = bEnabled;
            cbxFileName.Enabled = bEnabled;
            btnSearch.Enabled = bEnabled;
            btnPathSelect.Enabled = bEnabled;
            cbxFileExt.Enabled = bEnabled;
            cbxPath.Enabled = bEnabled;
            rdbSmRegExp.Enabled = bEnabled;
            rdbSmAllWords.Enabled = bEnabled;
            chbSearchFiles.Enabled = bEnabled;
            chbSearchDirs.Enabled = bEnabled;
            chbSearchHiddenSystem.Enabled = bEnabled;
            chbFileDateSup.Enabled = bEnabled;
            chbFileDateInf.Enabled = bEnabled;
            cbxFileSizeSup.Enabled = bEnabled;
            cbxFileSizeInf.Enabled = bEnabled;
            cbxFileDate.Enabled = bEnabled;
            txbFileSizeSup.Enabled = bEnabled;
            txbFileSizeInf.Enabled = bEnabled;
            dtpFileDateSup.Enabled = bEnabled;
            dtpFileDateInf.Enabled = bEnabled;
            tsmiItemFileNewSearch.Enabled = bEnabled;
            if (bEnabled) {
                RuleEnablingInvertAll();
                RuleEnablingResultsChanged();
            } else {
                chbFileNameInvert.Enabled = false;
                chbFileExtInvert.Enabled = false;
                chbFileSizeInvert.Enabled = false;
                chbFileDateInvert.Enabled = false;
                cbxResultSearch.Enabled = bEnabled;
                btnResultSearch.Enabled = bEnabled;
            }

            // Lets the UI repaint the new enabled states at once, because the caller usually runs
            // a long operation on the UI thread next.
            Application.DoEvents();
        }
        
        /// <summary>
        /// Each history is written only when its combo has text, its eList bit is in nMask and its
        /// "dontSave..." setting is off. The length limits come from the settings, 20 by default.
        /// </summary>
        private void SaveUserEntry(int nMask) {
        
            if (cbxFileName.Text.Length > 0 && (nMask & (int)eList.File) == (int)eList.File && !lib_Config.GetSettings("dontSaveNames",false)) {
                int nNameMax = lib_Config.GetSettings("historyNbNames",20);
                List<string> lsNamesToWrite = SaveUserEntry_MoveToTopWithLabel(cbxFileName,nNameMax,false);
                lib_Config.WriteConfig(Program.gsNamesList, lsNamesToWrite);
            }

            if (cbxFileExt.Text.Length > 0 && (nMask & (int)eList.Extension) == (int)eList.Extension && !lib_Config.GetSettings("dontSaveExtensions", false)) {
                int nExtMax = lib_Config.GetSettings("historyNbExtensions",20);
                List<string> lsExtToWrite = SaveUserEntry_MoveToTopWithLabel(cbxFileExt,nExtMax,true);
                lib_Config.WriteConfig(Program.gsExtensionsList, lsExtToWrite);
            }

            if (cbxPath.Text.Length > 0 && (nMask & (int)eList.Path) == (int)eList.Path && !lib_Config.GetSettings("dontSaveDirectories",false)) {
                int nDirMax = lib_Config.GetSettings("historyNbDirectories",20);
                List<string> lsDirToWrite = SaveUserEntry_MoveToTopRelative(cbxPath,nDirMax);
                lib_Config.WriteConfig(Program.gsDirectoriesList, lsDirToWrite);
            }

            if (cbxResultSearch.Text.Length > 0 && (nMask & (int)eList.ResultSearch) == (int)eList.ResultSearch && !lib_Config.GetSettings("dontSaveSearchesInResults",false)) {
                int nResSearchMax = lib_Config.GetSettings("historyNbSearchesInResults",20);
                List<string> lsResSearchToWrite = SaveUserEntry_MoveToTopWithLabel(cbxResultSearch,nResSearchMax,false);
                lib_Config.WriteConfig(Program.gsResultSearchesList, lsResSearchToWrite);
            }
        }

        /// <summary>
        /// Moves the current value to the top and trims the list to nNbMaxLines. The combo items
        /// are replaced with the result, which is returned for saving. With bUseLabels, every item
        /// with the same label as the current value moves up too. For example, typing "Images
        /// (jpg;gif)" puts it above the old "Images (jpg)", and both are kept.
        /// </summary>
        private List<string> SaveUserEntry_MoveToTopWithLabel(ComboBox cbxCur, int nNbMaxLines, bool bUseLabels) {
            List<string> lsTop = new List<string>();
            List<string> lsBottom = new List<string>();

            string sCurrentValue = cbxCur.Text;
            // A value not yet in the list is added once at the top. A value already in the list is
            // picked up by the loop below, so it is never listed twice.
            if (!cbxCur.Items.Contains(sCurrentValue)) {
                lsTop.Add(sCurrentValue);
            }

            string sCurrentValueLabel = null;
            if (bUseLabels) {
                sCurrentValueLabel = GetUserLabel(sCurrentValue);
            }

            // Without labels, or when the value has no "(...)" part, only exact matches move up.
            if (sCurrentValueLabel == null) {
                foreach (string sCurrentItem in cbxCur.Items) {
                    if (sCurrentItem == sCurrentValue) {
                        lsTop.Add(sCurrentItem);
                    } else {
                        lsBottom.Add(sCurrentItem);
                    }
                }
            } else {
                foreach (object sCurrentItem in cbxCur.Items) {
                    string sCurrentItemLabel = GetUserLabel(sCurrentItem.ToString());
                    if (sCurrentItemLabel == sCurrentValueLabel) {
                        lsTop.Add(sCurrentItem.ToString());
                    } else {
                        lsBottom.Add(sCurrentItem.ToString());
                    }
                }
            }
            List<string> lsAll = new List<string>();
            lsAll.AddRange(lsTop);
            lsAll.AddRange(lsBottom);
            // Removing index nNbMaxLines repeatedly leaves exactly the first nNbMaxLines entries.
            while (lsAll.Count > nNbMaxLines) {
                lsAll.RemoveAt(nNbMaxLines);
            }

            cbxCur.Items.Clear();
            cbxCur.Items.AddRange(lsAll.ToArray());
     
            return lsAll;
        }

        /// <summary>
        /// Path history grouped by raw line. All labels produced by one tag, such as every
        /// &lt;drivesByFilesystem&gt; entry, move to the top together and count as a single saved
        /// line. It returns raw lines, not labels.
        /// </summary>
        private List<string> SaveUserEntry_MoveToTopRelative(ComboBox cbxCur, int nNbMaxLines) {
            List<string> lsTop = new List<string>();
            List<string> lsBottom = new List<string>();

            string sCurrentValue = cbxCur.Text;
            // A typed path unknown to gdPath becomes its own raw line, so the lookups below find
            // it.
            if (!gdPath.ContainsKey(sCurrentValue)) {
                lsTop.Add(sCurrentValue);
                gdPath.Add(sCurrentValue,sCurrentValue);
            }
            
            string sCurrentValueRaw = gdPath[sCurrentValue];
            foreach (object sCurrentItem in cbxCur.Items) {
                string sCurrentItemRaw = gdPath[sCurrentItem.ToString()];
                if (sCurrentItemRaw == sCurrentValueRaw) {
                    lsTop.Add(sCurrentItem.ToString());
                } else {
                    lsBottom.Add(sCurrentItem.ToString());
                }
            }

            List<string> lsAll = new List<string>();
            lsAll.AddRange(lsTop);
            lsAll.AddRange(lsBottom);

            List<string> lsRawSaved = new List<string>();
            cbxCur.Items.Clear();
            foreach (string sAllCur in lsAll) {
                string sAllCurRaw = gdPath[sAllCur];
                // Stops at the first new raw line once nNbMaxLines distinct raw lines are kept.
                // Further labels of a raw line already kept are still shown.
                if (lsRawSaved.Count == nNbMaxLines && !lsRawSaved.Contains(sAllCurRaw)) {
                    break;
                }
                cbxCur.Items.Add(sAllCur);
                if (!lsRawSaved.Contains(sAllCurRaw)) {
                    lsRawSaved.Add(sAllCurRaw);
                }
            }
            // Drive tags that matched nothing fill the remaining slots, so they are not dropped
            // from the file.
            for (int nP=0; nP<nNbMaxLines-lsRawSaved.Count && nP<glsPathEmpty.Count; nP++) {
                lsRawSaved.Add(glsPathEmpty[nP]);
            }

            return lsRawSaved;
        }
        
        /// <summary>
        /// Turns a wildcard name into an unanchored regular expression. With a dot, the part before
        /// the last dot gets wildcards on both sides and the extension is anchored at the end. For
        /// example, "a*.txt" becomes "*a**.txt", then "*a*\.txt$", then ".*a.*\.txt$", and finally
        /// "a.*\.txt$" once the leading ".*" is stripped. "ab?c" gives "ab.c", and "*foo*" gives
        /// "foo".
        /// </summary>
        private string ConvertDos2Regex(string sDosPattern) {
            int nDotPos = sDosPattern.LastIndexOf('.');
            if (nDotPos > -1) {
                sDosPattern = "*" + sDosPattern.Substring(0,nDotPos) + "*" + sDosPattern.Substring(nDotPos);
                sDosPattern = sDosPattern.Replace(".","\\.") + "$";
            }
            while (sDosPattern.IndexOf("**")>-1) {
                sDosPattern = sDosPattern.Replace("**","*");
            }
            sDosPattern = sDosPattern.Replace("*",".*");
            sDosPattern = sDosPattern.Replace('?','.');
            while (sDosPattern.StartsWith(".*")) {
                sDosPattern = sDosPattern.Substring(2);
            }
            while (sDosPattern.EndsWith(".*")) {
                sDosPattern = sDosPattern.Substring(0,sDosPattern.Length-2);
            }
            return sDosPattern;
        }

        /// <summary>
        /// sPreMsg must contain "${1}", which is replaced with the localized count and elapsed time
        /// since gdtStart. The plural marker is used only above one result, so 0 and 1 are
        /// singular.
        /// </summary>
        private void UpdateNbResults(string sPreMsg) {
            int nNumResults = dgvResults.Rows.Count;
            string sPlural;
            if (nNumResults > 1) {
                sPlural = "s";
            } else {
                sPlural = string.Empty;
            }
            string[] sLabelPara = { sPlural, nNumResults.ToString(), lib_Conversion.HumanTime(Rum.DurationSec(DateTime.Now,gdtStart)), };
            string sNbResults = lib_Config.GetLocaleString("elementsInSearch",sLabelPara);
            Text = sPreMsg.Replace("${1}",sNbResults);
        }

        /// <summary>
        /// Searching within results is offered only once the grid holds rows.
        /// </summary>
        private void RuleEnablingResultsChanged() {
            bool bResultAlready = dgvResults.Rows.Count > 0;
            cbxResultSearch.Enabled = bResultAlready;
            btnResultSearch.Enabled = bResultAlready;
        }

        private string GetUserValue(string sUserInput) {
            return GetSelectedValues(sUserInput)[1];
        }

        private string GetUserLabel(string sUserInput) {
            return GetSelectedValues(sUserInput)[0];
        }

        /// <summary>
        /// Splits "Label (value)" into { label, value }. For example, "Documents (doc;txt)" gives {
        /// "Documents ", "doc;txt" }, and the label keeps its trailing space. Text that does not
        /// end in ")" or has no "(" gives { null, whole text }.
        /// </summary>
        private string[] GetSelectedValues(string sUserInput) {
            string[] sSelectValues = new string[2];
            if (! sUserInput.EndsWith(")")) {
                sSelectValues[0] = null;
                sSelectValues[1] = sUserInput;
                return sSelectValues;
            }
            int nParenthesisBefore = sUserInput.IndexOf('(');
            if (nParenthesisBefore <= -1) {
                sSelectValues[0] = null;
                sSelectValues[1] = sUserInput;
            } else {
                // A backslash before the "(" means the text is a path, as in "C:\Old (copy)", and
                // it stays whole. In "Local drives (C:\;D:\)" the backslashes come after the "(",
                // so that text is split.
                int nAntiSlash = sUserInput.IndexOf('\\');
                if (nAntiSlash > -1 && nAntiSlash < nParenthesisBefore) {
                    sSelectValues[0] = null;
                    sSelectValues[1] = sUserInput;
                    return sSelectValues;
                }
                sSelectValues[0] = sUserInput.Substring(0,nParenthesisBefore);
                sSelectValues[1] = sUserInput.Substring(nParenthesisBefore+1,sUserInput.Length-nParenthesisBefore-2);
            }
            return sSelectValues;
        }

        /// <summary>
        /// Normalizes an extension entry. The value part is lowercased and dots are removed from
        /// each ";" item longer than one character, while a lone "." stays. For example, "Images
        /// (.JPG;.png)" becomes "Images (jpg;png)", and the label keeps its case.
        /// </summary>
        private string GetFixedValues(string sUserInput) {
            string[] sParenth = GetSelectedValues(sUserInput);
            sParenth[1] = sParenth[1].ToLower();
            string[] sParenthValues = sParenth[1].Split(';');
            for (int nV=0; nV<sParenthValues.Length; nV++) {
                if (sParenthValues[nV].Length > 1) {
                    sParenthValues[nV] = sParenthValues[nV].Replace(".",string.Empty);
                }
            }
            sParenth[1] = string.Join(";",sParenthValues);
            if (sParenth[0] != null){
                return sParenth[0] + "(" + sParenth[1] + ")";
            }
            return sParenth[1];
        }

        /// <summary>
        /// Expects at least one character per gsFileAttrFa entry, in the same order, with '-' for
        /// an absent attribute. For example, "R--A-------" gives the read-only and archive
        /// descriptions joined by ", ". All '-' gives the localized "normal" text.
        /// </summary>
        private string GetAttrMarkers(string sMarkers) {
            char[] cMarkersLetter = sMarkers.ToCharArray();
            string sMarkersFull = null;
            for (int nA=0; nA<gsFileAttrFa.Length; nA++) {
                if (cMarkersLetter[nA] != '-') {
                    if (sMarkersFull == null) {
                        sMarkersFull = gsFileAttrDesc[nA];
                    } else {
                        sMarkersFull += ", " + gsFileAttrDesc[nA];
                    }
                }
            }
            if (sMarkersFull == null) {
                sMarkersFull = lib_Config.GetLocaleString("fileAttrDescNormal");
            }
            return sMarkersFull;
        }

        /// <summary>
        /// Runs on the UI thread. It adds every buffered row and empties the buffer while holding
        /// the lock, so rows appended during the copy are neither lost nor added twice.
        /// </summary>
        private void FillDataGridView() {
            lock (gloResult) {
                foreach (object[] oAllRows in gloResult) {
                    dgvResults.Rows.Add(oAllRows);
                }
                gloResult.Clear();
            }
        }

        /// <summary>
        /// Builds a default export file name. Characters that Windows forbids in file names become
        /// spaces, runs of spaces collapse and the result is trimmed. For example, "*.txt;a?b"
        /// gives ".txt;a b". If nothing is left, sDefaultValue is returned.
        /// </summary>
        private string CleanFilename(string sCleanMe, string sDefaultValue) {
            sCleanMe = sCleanMe.Replace('/',' ');
            sCleanMe = sCleanMe.Replace('\\',' ');
            sCleanMe = sCleanMe.Replace(':',' ');
            sCleanMe = sCleanMe.Replace('*',' ');
            sCleanMe = sCleanMe.Replace('?',' ');
            sCleanMe = sCleanMe.Replace('"',' ');
            sCleanMe = sCleanMe.Replace('<',' ');
            sCleanMe = sCleanMe.Replace('>',' ');
            sCleanMe = sCleanMe.Replace('|',' ');
            while (sCleanMe.IndexOf("  ") > -1) {
                sCleanMe = sCleanMe.Replace("  "," ");
            }
            sCleanMe = sCleanMe.Trim();
            if (sCleanMe.Length == 0) {
                sCleanMe = sDefaultValue;
            }
            return sCleanMe;
        }

        /// <summary>
        /// Returns true when the text is invalid, which is what Validating's Cancel expects. Empty
        /// text is accepted, so "" gives false, "12" gives false and "1.5" gives true.
        /// </summary>
        private bool ValidatorNumber(string sValue) {
            if (sValue.Length == 0) {
                return false;
            }
            int nValue;
            return ! int.TryParse(sValue, out nValue);
        }

        /// <summary>
        /// Runs a whole search on the UI thread. It validates and normalizes the criteria, fills
        /// the public search fields, groups paths into jobs, starts one JobSearcher thread per job,
        /// then polls until every thread has ended. Stop and form closing are processed during that
        /// polling through Application.DoEvents.
        /// </summary>
        private void BeginSearch() {
            gbStop = false;
            try {
                btnStop.Enabled = true;

                // The value part of the path entry may hold several ";"-separated paths.
                string sPath = GetUserValue(cbxPath.Text);
                if (sPath.Length == 0) {
                    MessageBox.Show(lib_Config.GetLocaleString("errDirsMiss"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    cbxPath.Focus();
                    return;
                }
                
                // With no name the search lists everything, so it uses word mode.
                string sSearchNames = cbxFileName.Text.Trim();
                if (sSearchNames.Length == 0) {
                    rdbSmAllWords.Checked = true;
                }
                string[] sNames = sSearchNames.Split(';');
                // A name-less search with a specific extension that also includes directories
                // needs a choice. The user either confirms unticking directories or the search is
                // abandoned.
                if (sNames.Length==1 && sNames[0].Length==0 && chbSearchDirs.Checked) {
                    string sExtInput = cbxFileExt.Text.Trim();
                    if (sExtInput.Length!=0 && GetUserValue(sExtInput)!="*") {
                        if (MessageBox.Show(lib_Config.GetLocaleString("askDisableDirectories"), Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel) {
                            return;
                        }
                        chbSearchDirs.Checked = false;
                    }
                }
                
                // In word mode, any regular expression metacharacter in a name switches to regex
                // mode. The user is asked first when the setting allows it, and a cancel aborts.
                if (!rdbSmRegExp.Checked) {
                    char[] cForbRegEx = { '^', '$', '\\', '+','(',')','[',']','{','}', '|', '"', '/', ':', '<', '>', };
                    foreach (string sCur in sNames)
                    {
                        for (int nC=0; nC<cForbRegEx.Length; nC++)
                        {
                            if (sCur.IndexOf(cForbRegEx[nC]) > -1)
                            {
                                if (gbAskBeforeRegexConversion && MessageBox.Show(lib_Config.GetLocaleString("askRegexConversion"), Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel) {
                                    return;
                                }
                                rdbSmRegExp.Checked = true;
                                break;
                            }
                        }
                        if (rdbSmRegExp.Checked) {
                            break;
                        }
                    }
                }
                
                // Wildcards or a dot in a word-mode name mean a wildcard pattern. After the
                // optional prompt, each part goes through ConvertDos2Regex and regex mode is
                // turned on. For example, "report*.pdf" becomes "report.*\.pdf$".
                if (!rdbSmRegExp.Checked){
                    bool bAskWithExt = false;
                    foreach (string sCur in sNames) {
                        if (sCur.IndexOf('*')>-1 || sCur.IndexOf('?')>-1 || sCur.IndexOf('.')>-1) {
                            bAskWithExt = true;
                            break;
                        }
                    }
                    if (bAskWithExt)
                    {
                        if (gbAskBeforeRegexConversion && MessageBox.Show(lib_Config.GetLocaleString("askRegexConversion"), Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                        {
                            return;
                        }
                        // When the name holds a dot, the extension now sits in the converted
                        // pattern. The extension combo is switched to its first "*" entry so no
                        // second extension filter applies.
                        if (cbxFileName.Text.IndexOf('.')>-1) {
                            for (int nExt=0; nExt<cbxFileExt.Items.Count; nExt++) {
                                string sExtCur = cbxFileExt.Items[nExt].ToString();
                                if (GetUserValue(sExtCur) == "*") {
                                    cbxFileExt.Text = sExtCur;
                                    break;
                                }
                            }
                        }
                        rdbSmRegExp.Checked = true;
                        for (int nI=0; nI<sNames.Length; nI++) {
                            sNames[nI] = ConvertDos2Regex(sNames[nI]);
                        }
                    }
                }
                
                // The normalized parts are written back into the name box, so the history saves
                // what was actually searched.
                for (int nTR=0; nTR<sNames.Length; nTR++) {
                    sNames[nTR] = lib_Conversion.TrimAll(sNames[nTR]);
                }
                cbxFileName.Text = string.Join(";",sNames);
                
                // Exactly one of the two lists is created and the other is nulled, matching
                // gnSearchType.
                if (rdbSmRegExp.Checked)
                {
                    glreSearch = new List<Regex>();
                    glsSearchName = null;
                    gnSearchType = 1;
                }
                else
                {
                    glsSearchName = new List<List<string>>();
                    glreSearch = null;
                    gnSearchType = 0;
                }
                foreach (string sCur in sNames)
                {
                    List<string> lsWords = new List<string>();
                    if (rdbSmRegExp.Checked)
                    {
                        // Patterns ignore case, as the names are matched in lowercase; the pattern
                        // itself is not lowercased, so "\D" or "\S" keep their meaning.
                        // ECMAScript limits the syntax and makes \w and \d ASCII-only.
                        // An invalid pattern throws here, and btnSearch_Click logs it.
                        glreSearch.Add(new Regex(sCur, RegexOptions.ECMAScript | RegexOptions.IgnoreCase));
                    }
                    else
                    {
                        // Word mode stores each ";" part as lowercase words split on spaces. For
                        // example, "Annual Report;budget" gives [["annual","report"],["budget"]].
                        foreach (string sWordCur in sCur.ToLower().Split(' '))
                        {
                            lsWords.Add(sWordCur);
                        }
                        glsSearchName.Add(lsWords);
                    }
                }
                
                // Histories are saved only after the name has parsed. An invalid pattern throws
                // before this line, so it is not stored.
                SaveUserEntry((int)eList.File | (int)eList.Extension | (int)eList.Path);
                
                // Only a fully empty extension box means all extensions. An entry like "No
                // extension ()" has an empty value but non-empty text, so it searches for names
                // without an extension.
                string sExtensions = cbxFileExt.Text.Trim().ToLower();
                string sExtensionsValue = GetUserValue(sExtensions).Trim();
                if (sExtensionsValue.Length == 0 && sExtensions.Length == 0) {
                    sExtensionsValue = "*";
                }
                gloSearchExt = new List<object[]>();
                bool bAllExt = true;
                // A "*" anywhere in the list disables extension filtering, leaving gloSearchExt
                // empty.
                string[] sExt = sExtensionsValue.Split(';');
                foreach (string sCur in sExt) {
                    if (sCur == "*") {
                        bAllExt = false;
                        break;
                    }
                }
                if (bAllExt) {
                    foreach (string sCur in sExt) {
                        Regex reExtCur;
                        bool bNoExtension = false;
                        // "." becomes a pattern for a leading dot. The empty item carries the
                        // no-extension flag with a pattern that matches any dot. Any other item
                        // gets a dot prefix and an end anchor, so "txt" becomes "\.txt$" and "t?t"
                        // becomes "\.t.t$".
                        if (sCur == ".") {
                            reExtCur = new Regex("^\\.", RegexOptions.ECMAScript);
                        } else if (sCur.Length == 0) {
                            reExtCur = new Regex("\\.", RegexOptions.ECMAScript);
                            bNoExtension = true;
                        } else {
                            reExtCur = new Regex("\\." + ConvertDos2Regex(sCur) + "$", RegexOptions.ECMAScript);
                        }
                        object[] oExt = { reExtCur, bNoExtension, };
                        gloSearchExt.Add(oExt);
                    }
                }
                
                // The assignment records whether text exists, then TryParse decides validity. The
                // unit index scales the value, so 5 with index 2 gives 5 × 1048576 = 5242880
                // bytes.
                string sFileSizeMax = txbFileSizeSup.Text;
                if (gbFileSizeSup = (sFileSizeMax.Length>0)) {
                    gbFileSizeSup = long.TryParse(sFileSizeMax, out gnFileSizeSup);
                }
                if (gbFileSizeSup) {
                    gnFileSizeSup = gnFileSizeSup * (long)Math.Pow(1024,cbxFileSizeSup.SelectedIndex);
                }

                string sFileSizeMin = txbFileSizeInf.Text;
                if (gbFileSizeInf = (sFileSizeMin.Length>0)) {
                    gbFileSizeInf = long.TryParse(sFileSizeMin, out gnFileSizeInf);
                }
                if (gbFileSizeInf) {
                    gnFileSizeInf = gnFileSizeInf * (long)Math.Pow(1024,cbxFileSizeInf.SelectedIndex);
                }

                // Dates lose their time part, so the bounds are whole days.
                gnFileDateType = cbxFileDate.SelectedIndex;
                gdFileDateSup = dtpFileDateSup.Value.Date;
                gdFileDateInf = dtpFileDateInf.Value.Date;

                UpdateNbResults(lib_Config.GetLocaleString("statusSearchInProgress"));

                // Old rows are discarded only after every check above has passed, so a cancelled
                // prompt keeps the previous results.
                gloResult.Clear();
                dgvResults.Rows.Clear();
                
                List<List<string[]>> llsPathJob = new List<List<string[]>>();
                
                // Groups paths that share a root into one job, so paths on the same root run in
                // the same thread.
                if (gnJobsShareMethod > 0){
                    foreach (string sCur in sPath.Split(';')) {
                        int nSlashToScan;
                        // The root ends at the first backslash from index 2 onward. "C:\Data\x"
                        // gives "c:\", "\\srv\share" gives "\\srv\", and "C:" gives "c:\".
                        if (sCur.Length > 1) {
                            nSlashToScan = sCur.IndexOf('\\',2);
                        } else {
                            nSlashToScan = -1;
                        }
                        if (nSlashToScan == -1) {
                            nSlashToScan = sCur.Length;
                        }

                        string sCurTruncated = sCur.Substring(0,nSlashToScan).ToLower()+"\\";
                        bool bCurNotFound = true;
                        int nCurJob = -1;
                        // Joins the first job holding a path that, with a trailing backslash,
                        // starts with this root.
                        for (int nJob=0; nJob<llsPathJob.Count && bCurNotFound!=false; nJob++) {
                            for (int nJobPath=0; nJobPath<llsPathJob[nJob].Count; nJobPath++) {
                                string sJobPathCur = llsPathJob[nJob][nJobPath][0]+"\\";
                                if (sJobPathCur.StartsWith(sCurTruncated)) {
                                    nCurJob = nJob;
                                    bCurNotFound = false;
                                    break;
                                }
                            }
                        }

                        // Mode 2: when no job has this root yet, the roots on the same physical
                        // disk are tried. For example, with C: and D: on one disk, "C:\;D:\" ends
                        // up as one job, while E: on another disk gets its own.
                        if (nCurJob==-1 && gnJobsShareMethod==2)
                        {
                            bool bSkip=true;
                            for (int nDisk=0; nDisk<gsPathInSameJob.Length && bSkip!=false; nDisk++) {
                                for (int nDiskPath=0; nDiskPath<gsPathInSameJob[nDisk].Length; nDiskPath++) {
                                    if (sCurTruncated == gsPathInSameJob[nDisk][nDiskPath]) {
                                        for (int nTruncated=0; nTruncated<gsPathInSameJob[nDisk].Length && bCurNotFound!=false; nTruncated++) {
                                            if (nTruncated != nDiskPath) {
                                                sCurTruncated = gsPathInSameJob[nDisk][nTruncated];
                                                bCurNotFound = true;
                                                for (int nJob=0; nJob<llsPathJob.Count && bCurNotFound!=false; nJob++) {
                                                    for (int nJobPath=0; nJobPath<llsPathJob[nJob].Count; nJobPath++) {
                                                        string sJobPathCur = llsPathJob[nJob][nJobPath][0]+"\\";
                                                        if (sJobPathCur.StartsWith(sCurTruncated)) {
                                                            nCurJob = nJob;
                                                            bCurNotFound = false;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        bSkip = false;
                                        break;
                                    }
                                }
                            }
                        }
                        
                        // Entries are { lowercased, original }. The lowercased form is used for
                        // matching, and the original is what JobSearcher receives.
                        string[] sRawCur = { sCur.ToLower(), sCur, };
                        if (nCurJob==-1)
                        {
                            List<string[]> loNewJob = new List<string[]>();
                            loNewJob.Add(sRawCur);
                            llsPathJob.Add(loNewJob);
                        }
                        else
                        {
                            llsPathJob[nCurJob].Add(sRawCur);
                        }
                    }
                } else {
                    // Mode 0: every path goes into a single job, so a single thread runs.
                    List<string[]> loUniquePath = new List<string[]>();
                    foreach (string sCur in sPath.Split(';')) {
                        string[] sRawCur = { sCur.ToLower(), sCur, };
                        loUniquePath.Add(sRawCur);
                    }
                    llsPathJob.Add(loUniquePath);
                }

                // One thread per job, each given this form and that job's paths.
                List<Thread> loThreadCur = new List<Thread>();
                foreach (List<string[]> llsPatDistri in llsPathJob) {
                    try {
                        List<string> lsDirsPatternOriginal = new List<string>();
                        foreach (string[] sPatCur in llsPatDistri) {
                            lsDirsPatternOriginal.Add(sPatCur[1]);
                        }

                        JobSearcher jsCur = new JobSearcher(this,lsDirsPatternOriginal);
                        ThreadStart dStart = new ThreadStart(jsCur.run);
                        Thread thCur = new Thread(dStart);
                        thCur.Start();
                        loThreadCur.Add(thCur);
                    } catch (Exception fault) {
                        gbStop = true;
                        throw fault;
                    }
                }

                // Busy-polls until no thread is alive. More than gnUpdateDelaySec seconds after
                // the last refresh, the buffer is flushed into the grid and the title count is
                // updated.
                bool bWait = true;
                while (bWait) {
                    DateTime dtCur = DateTime.Now;
                    if (Rum.DurationSec(dtCur, gdtLastUpdate) > gnUpdateDelaySec) {
                        gdtLastUpdate = dtCur;
				        FillDataGridView();
                        UpdateNbResults(lib_Config.GetLocaleString("statusSearchInProgress"));
                    }
                    Application.DoEvents();
                    bWait = false;
                    foreach (Thread thCur in loThreadCur) {
                        if (thCur.IsAlive) {
                            bWait = true;
                            break;
                        }
                    }
                }
                // Moves rows buffered since the last refresh into the grid once all threads have
                // ended.
                if (gloResult.Count > 0) {
                    FillDataGridView();
                }

                gadCache.CacheSave();
            } finally {
                // gbStop is true here only when Stop, closing or a failed thread start set it. A
                // normal finish or an early validation return leaves it false and shows the
                // completed status.
                if (gbStop) {
                    Text = lib_Config.GetLocaleString("statusSearchInterrupted");
                } else {
                    UpdateNbResults(lib_Config.GetLocaleString("statusSearchDone"));
                }
                RuleEnablingResultsChanged();
            }
        }

        /// <summary>
        /// Opens each selected item, or only selects it in the shell when bSelectOnly is true. A
        /// cell in the path column targets the directory itself, and any other column targets
        /// directory + "\" + file name. Duplicates are dropped, and opening more than one item
        /// needs confirmation.
        /// </summary>
        private void ResultOpen(bool bSelectOnly) {

            List<string> lsPathToOpen = new List<string>();
            foreach (DataGridViewCell dgvCellCur in dgvResults.SelectedCells) {
                int nRowIndex = dgvCellCur.RowIndex;
                DataGridViewRow dvrCur = dgvResults.Rows[nRowIndex];
                string sResPath = dvrCur.Cells[(int)eColResults.Path].Value.ToString();
                string sFullPath = string.Empty;
                if (dgvCellCur.ColumnIndex == (int)eColResults.Path) {
                    sFullPath = sResPath;
                } else {
                    sFullPath = sResPath + "\\" + dvrCur.Cells[(int)eColResults.File].Value.ToString();
                }
                if (sFullPath.Length > 0 && !lsPathToOpen.Contains(sFullPath)) {
                    lsPathToOpen.Add(sFullPath);
                }
            }
            if (lsPathToOpen.Count > 1) {
                string[] sLabelPara = { lsPathToOpen.Count.ToString(), };
                if (MessageBox.Show(lib_Config.GetLocaleString("askOpenSelected", sLabelPara), Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel) {
                    return;
                }
            }

            // Failures are collected so one bad item does not stop the rest, and they are reported
            // together at the end.
            List<Exception> loErrOpening = new List<Exception>();

            foreach (string sOpenCur in lsPathToOpen) {
                try {
                    if (bSelectOnly) {
                        lib_Shell.DocumentSelect(sOpenCur);
                    } else {
                        lib_Shell.DocumentOpen(sOpenCur);
                    }
                } catch (Exception fault)  {
                    loErrOpening.Add(fault);
                }
            }
            if (loErrOpening.Count > 0) {
                Program.gLibLog.CatchError(lib_Config.GetLocaleString("errOpenSelected"), loErrOpening.ToArray());
            }
        }

        /// <summary>
        /// Works only with exactly one selected cell. It builds one "Label : value" line per
        /// non-empty column of that row.
        /// </summary>
        private void ResultShowDetails() {
            DataGridViewSelectedCellCollection dvscCellSelected = dgvResults.SelectedCells;
            if (dvscCellSelected.Count != 1) {
                return;
            }
            
            string sFileDetails = string.Empty;
            DataGridViewRow dvrCur = dgvResults.Rows[dvscCellSelected[0].RowIndex];
            bool bStarted = false;
            for (int nCol=0; nCol<dvrCur.Cells.Count; nCol++) {
                if ((gnColAttribute[nCol] & 4096) != 4096) {
                    object cCell = dvrCur.Cells[nCol].Value;
                    if (cCell != null) {
                        string sCell = cCell.ToString();
                        if (sCell.Length > 0) {
                            // Flagged columns attach in parentheses to the previous line instead
                            // of starting a new one. For example, the byte count follows the human
                            // size, and consecutive flagged columns share one pair of parentheses.
                            if ((gnColAttribute[nCol] & 16384) == 16384) {
                                if (!bStarted) {
                                    sFileDetails += " (";
                                    bStarted = true;
                                }
                            } else {
                                if (bStarted) {
                                    sFileDetails += ")";
                                    bStarted = false;
                                }
                                sFileDetails += "\n" + gsColLabel[nCol] + " : ";
                            }
                            // The attribute column is expanded into descriptive names instead of
                            // showing the raw markers.
                            if ((gnColAttribute[nCol] & 8192) == 8192) {
                                sFileDetails += GetAttrMarkers(sCell);
                            } else {
                                sFileDetails += sCell;
                            }
                        }
                    }
                }
            }
            
            if (bStarted) {
                sFileDetails += ")";
            }

            MessageBox.Show(sFileDetails, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Writes every grid row to a CSV file whose default name comes from the search name. The
        /// header row comes first, and each cell is written as its ToString value or "" when empty.
        /// The file is then opened with the shell.
        /// </summary>
        private void AllResultsExport() {
            string sFileCleaned = CleanFilename(cbxFileName.Text,Application.ProductName);
            sfdExportCsv.FileName = sFileCleaned;
            if (sfdExportCsv.ShowDialog() != DialogResult.OK) {
                return;
            }

            string sCsvPath = sfdExportCsv.FileName;
            if (sCsvPath.Length == 0) {
                return;
            }

            int nNumRawHeaders = gsColLabel.Length;
            string[][] sRawValues = new string[dgvResults.Rows.Count][];
            for (int nRow=0; nRow<sRawValues.Length; nRow++) {
                sRawValues[nRow]=new string[nNumRawHeaders];
                for (int nCol=0; nCol<nNumRawHeaders; nCol++) {
                    object cCell = dgvResults.Rows[nRow].Cells[nCol].Value;
                    if (cCell == null) {
                        sRawValues[nRow][nCol] = string.Empty;
                    } else {
                        sRawValues[nRow][nCol] = cCell.ToString();
                    }
                }
            }

            // The file is overwritten if it exists and uses the system's default ANSI code page.
            // The finally block closes it even if writing throws.
            StreamWriter swOutCsv = new StreamWriter(sCsvPath,false,Encoding.Default);
            if (swOutCsv == null) {
                return;
            }
            try {
                string[][] sHeaders = new string[1][];
                sHeaders[0] = gsColLabel;
                lib_FileCsv.WriteFile(swOutCsv, sHeaders, -1);
                lib_FileCsv.WriteFile(swOutCsv, sRawValues, -1);
            } finally {
                swOutCsv.Close();
            }
            
            // Only the opening step is caught here. A write failure propagates to the menu
            // handler's logging.
            try {
                lib_Shell.DocumentOpen(sCsvPath);
            } catch (Exception fault) {
                string[] sExportFailedPara = { sCsvPath, };
                Program.gLibLog.CatchError(lib_Config.GetLocaleString("errExportFailed", sExportFailedPara), fault);
            }
        }

        /// <summary>
        /// Shows translation instructions with the current locale id, then opens the translation
        /// notes file.
        /// </summary>
        private void HowToTranslate() {
            string[] sTranslatePara = { Program.gLibConfig.GetLocaleId(), };
            MessageBox.Show(lib_Config.GetLocaleString("msgTranslate", sTranslatePara), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            Process.Start(Program.gLibConfig.GetExecPath()+gsFileTranslate);        
        }
        private void CheckForUpdate() {
            lib_Web VerifyPage = new lib_Web();
            string sLatestVersion = VerifyPage.GetLatestVersion("file-search");
            // System.Version compares numerically, component by component, so "1.2" is older than
            // "1.10". A null from the version check shows the no-update message.
            if (sLatestVersion != null && new Version(Application.ProductVersion) < new Version(sLatestVersion)) {
                string[] sExistingUpdatePara = { sLatestVersion, };
                if (MessageBox.Show(lib_Config.GetLocaleString("msgUpdateFound",sExistingUpdatePara),Application.ProductName,MessageBoxButtons.OKCancel,MessageBoxIcon.Exclamation) == DialogResult.Cancel) {
                    return;
                }
                Process.Start(gsWebsite);
            }  else {
                MessageBox.Show(lib_Config.GetLocaleString("msgUpdateNone"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Reloads the name, extension, directory and result search histories, each in its own try
        /// so one unreadable file does not block the others. It ends with SetNewSearch.
        /// </summary>
        private void ReloadSettings() {
            cbxFileName.Items.Clear();
            try {
                List<string> lsNames = lib_Config.ReadConfig(Program.gsNamesList);
                foreach (string sLineCur in lsNames) {
                    cbxFileName.Items.Add(sLineCur);
                }
            } catch (Exception fault) {
                Program.gLibLog.CatchError(fault,MessageBoxIcon.Exclamation);
            }

            cbxFileExt.Items.Clear();
            try {
                List<string> lsExtensions = lib_Config.ReadConfig(Program.gsExtensionsList);
                foreach (string sLineCur in lsExtensions) {
                    // Extension lines are shown after placeholder replacement and GetFixedValues
                    // normalization. gdExt keeps the mapping back to the raw line.
                    string sLineVerbose = sLineCur;
                    foreach (string[] asSpec in Program.glsSpec) {
                        sLineVerbose = sLineVerbose.Replace(asSpec[0],asSpec[1]);
                    }
                    sLineVerbose = GetFixedValues(sLineVerbose);

                    cbxFileExt.Items.Add(sLineVerbose);
                    if (!gdExt.ContainsKey(sLineVerbose)) {
                        gdExt.Add(sLineVerbose,sLineCur);
                    }
                    // Only the first "*" entry ever found becomes the default. The field is not
                    // cleared, so later reloads keep it.
                    if (gsNewSearchFileExt.Length == 0 && GetUserValue(sLineVerbose) == "*") {
                        gsNewSearchFileExt = sLineVerbose;
                    }
                }
            } catch (Exception fault) {
                Program.gLibLog.CatchError(fault,MessageBoxIcon.Exclamation);
            }

            try {
                GetHardwareConf(Program.gsDirectoriesList);
            } catch (Exception fault) {
                Program.gLibLog.CatchError(fault,MessageBoxIcon.Exclamation);
            }

            cbxResultSearch.Items.Clear();
            try {
                List<string> lsResultSearches = lib_Config.ReadConfig(Program.gsResultSearchesList);
                foreach (string sLineCur in lsResultSearches) {
                    cbxResultSearch.Items.Add(sLineCur);
                }
            } catch (Exception fault) {
                Program.gLibLog.CatchError(fault, MessageBoxIcon.Exclamation);
            }

            SetNewSearch();
        }

        /// <summary>
        /// After confirmation, restores the four default list files, starts an empty cache and
        /// reloads. The constructor disables this item in portable mode.
        /// </summary>
        private void ReinitSettings() {
            if (MessageBox.Show(lib_Config.GetLocaleString("askReinitSettings"), Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel) {
                return;
            }
            Program.gLibConfig.ReplaceWithDefaultFile(Program.gsBasicExtensionsList);
            Program.gLibConfig.ReplaceWithDefaultFile(Program.gsBasicDirectoriesList);
            Program.gLibConfig.ReplaceWithDefaultFile(Program.gsBasicNamesList);
            Program.gLibConfig.ReplaceWithDefaultFile(Program.gsBasicResultSearchesList);
            gadCache = new lib_ActiveDirectory(false);
            ReloadSettings();
        }

        /// <summary>
        /// Blocks the UI thread for 200 ms. The DoEvents calls make the red color appear and
        /// disappear around the pause.
        /// </summary>
        private void ValidationFlash(TextBox tbxCur) {
            Color colSave = tbxCur.BackColor;
            tbxCur.BackColor = Color.Red;
            Application.DoEvents();
            Thread.Sleep(200);
            tbxCur.BackColor = colSave;
            Application.DoEvents();
        }

        /// <summary>
        /// Appends rows under the same lock that FillDataGridView takes, so appending from a search
        /// thread is safe while the UI thread empties the buffer.
        /// </summary>
        public void ResultsAddIntoBuffer(List<object[]> loRows) {
            lock (gloResult) {
		        gloResult.AddRange(loRows);
            }            
        }
    }
}

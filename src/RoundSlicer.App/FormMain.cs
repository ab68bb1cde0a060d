/*
 * Provides a window that splits a file into numbered ".part" files, joins such files back into one
 * file, and erases files, each job on its own BackgroundWorker. The constructor decrypts an
 * embedded resource with Rijndael and loads a SecretSharer and an Eraser plugin from it; their
 * progress events become worker progress percentages. A job starts from a menu item, a button
 * (through file dialogs) or files dropped on a button, and a "-s" or "-j" command line starts one
 * when the form is shown. The Processing property locks the UI while a worker runs, and each
 * RunWorkerCompleted handler clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RoundSlicer.Core;


namespace RoundSlicer.App
{
	public class FormMain : Form
	{
		/// <summary>
		/// Rijndael key assigned to the decryptor in the constructor; it has to be the key the
		/// embedded core resource was encrypted with, or the plugins cannot be loaded.
		/// </summary>
		private static readonly byte[] KEY = new byte[32];

		/// <summary>
		/// Matches names produced by the split worker, "&lt;original name&gt;_&lt;n&gt;.part";
		/// group 1 gives back the original name, e.g. "report.pdf_3.part" yields "report.pdf".
		/// </summary>
		private static readonly Regex s_splittedFileNameRegex = new Regex("^(.*)_[0-9]+.part$");

		/// <summary>
		/// Single plugin instances created in the constructor and shared by all three workers;
		/// their events are subscribed once there.
		/// </summary>
		private readonly SecretSharer m_secretSharer;
		private readonly Eraser       m_eraser;

		private bool m_processing;
		/// <summary>
		/// Starts as Normal and is changed only by command-line parsing in FormMain_Shown.
		/// </summary>
		private EMode m_mode;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region UI Component


		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.MenuStrip menuStripMain;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem optionToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showHelpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.OpenFileDialog openFileDialogSplit;
		private System.Windows.Forms.SaveFileDialog saveFileDialogJoin;
		private System.Windows.Forms.HelpProvider helpProviderMain;
		private System.Windows.Forms.ToolStripMenuItem splitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem joinToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.OpenFileDialog openFileDialogJoin;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogSplit;
		private IntUpDown intUpDown1;
		private IntUpDown intUpDown2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.TrackBar trackBar1;
		private System.Windows.Forms.TrackBar trackBar2;
		private System.Windows.Forms.Button buttonSplit;
		private System.Windows.Forms.Button buttonJoin;
		private System.Windows.Forms.Button buttonErase;
		private System.Windows.Forms.ToolStripMenuItem eraseToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.OpenFileDialog openFileDialogErase;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripProgressBar toolStripProgressBarMain;
		private System.ComponentModel.BackgroundWorker backgroundWorkerSplit;
		private System.ComponentModel.BackgroundWorker backgroundWorkerJoin;
		private System.ComponentModel.BackgroundWorker backgroundWorkerErase;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelMessage;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Timer timerPromote;



		/// <summary>
		/// Designer setup: the split-count controls range from 2 to MaxSplitCount, and both
		/// threshold controls bind their Maximum to SplitCount, so the threshold cannot be set
		/// above the split count; the reminder timer fires every 300000 ms (five minutes).
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
			this.menuStripMain = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.splitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.joinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.eraseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.optionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openFileDialogSplit = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialogJoin = new System.Windows.Forms.SaveFileDialog();
			this.helpProviderMain = new System.Windows.Forms.HelpProvider();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.buttonSplit = new System.Windows.Forms.Button();
			this.buttonJoin = new System.Windows.Forms.Button();
			this.buttonErase = new System.Windows.Forms.Button();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripProgressBarMain = new System.Windows.Forms.ToolStripProgressBar();
			this.toolStripStatusLabelMessage = new System.Windows.Forms.ToolStripStatusLabel();
			this.panelMain = new System.Windows.Forms.Panel();
			this.intUpDown1 = new RoundSlicer.App.IntUpDown();
			this.intUpDown2 = new RoundSlicer.App.IntUpDown();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.trackBar2 = new System.Windows.Forms.TrackBar();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.openFileDialogJoin = new System.Windows.Forms.OpenFileDialog();
			this.folderBrowserDialogSplit = new System.Windows.Forms.FolderBrowserDialog();
			this.openFileDialogErase = new System.Windows.Forms.OpenFileDialog();
			this.backgroundWorkerSplit = new System.ComponentModel.BackgroundWorker();
			this.backgroundWorkerJoin = new System.ComponentModel.BackgroundWorker();
			this.backgroundWorkerErase = new System.ComponentModel.BackgroundWorker();
			this.timerPromote = new System.Windows.Forms.Timer(this.components);
			this.menuStripMain.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.panelMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.intUpDown1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.intUpDown2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBar2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			this.SuspendLayout();
			// 
			// menuStripMain
			// 
			this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolToolStripMenuItem,
            this.helpToolStripMenuItem});
			resources.ApplyResources(this.menuStripMain, "menuStripMain");
			this.menuStripMain.Name = "menuStripMain";
			this.helpProviderMain.SetShowHelp(this.menuStripMain, ((bool)(resources.GetObject("menuStripMain.ShowHelp"))));
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.splitToolStripMenuItem,
            this.joinToolStripMenuItem,
            this.toolStripSeparator2,
            this.eraseToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
			// 
			// splitToolStripMenuItem
			// 
			this.splitToolStripMenuItem.Name = "splitToolStripMenuItem";
			resources.ApplyResources(this.splitToolStripMenuItem, "splitToolStripMenuItem");
			this.splitToolStripMenuItem.Click += new System.EventHandler(this.splitToolStripMenuItem_Click);
			// 
			// joinToolStripMenuItem
			// 
			this.joinToolStripMenuItem.Name = "joinToolStripMenuItem";
			resources.ApplyResources(this.joinToolStripMenuItem, "joinToolStripMenuItem");
			this.joinToolStripMenuItem.Click += new System.EventHandler(this.joinToolStripMenuItem_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// eraseToolStripMenuItem
			// 
			this.eraseToolStripMenuItem.Name = "eraseToolStripMenuItem";
			resources.ApplyResources(this.eraseToolStripMenuItem, "eraseToolStripMenuItem");
			this.eraseToolStripMenuItem.Click += new System.EventHandler(this.eraseToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// toolToolStripMenuItem
			// 
			this.toolToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionToolStripMenuItem});
			this.toolToolStripMenuItem.Name = "toolToolStripMenuItem";
			resources.ApplyResources(this.toolToolStripMenuItem, "toolToolStripMenuItem");
			// 
			// optionToolStripMenuItem
			// 
			this.optionToolStripMenuItem.Name = "optionToolStripMenuItem";
			resources.ApplyResources(this.optionToolStripMenuItem, "optionToolStripMenuItem");
			this.optionToolStripMenuItem.Click += new System.EventHandler(this.optionToolStripMenuItem_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showHelpToolStripMenuItem,
            this.aboutToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
			// 
			// showHelpToolStripMenuItem
			// 
			this.showHelpToolStripMenuItem.Name = "showHelpToolStripMenuItem";
			resources.ApplyResources(this.showHelpToolStripMenuItem, "showHelpToolStripMenuItem");
			this.showHelpToolStripMenuItem.Click += new System.EventHandler(this.showHelpToolStripMenuItem_Click);
			// 
			// aboutToolStripMenuItem
			// 
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
			// 
			// openFileDialogSplit
			// 
			resources.ApplyResources(this.openFileDialogSplit, "openFileDialogSplit");
			// 
			// saveFileDialogJoin
			// 
			resources.ApplyResources(this.saveFileDialogJoin, "saveFileDialogJoin");
			// 
			// helpProviderMain
			// 
			resources.ApplyResources(this.helpProviderMain, "helpProviderMain");
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			this.helpProviderMain.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			this.helpProviderMain.SetShowHelp(this.label2, ((bool)(resources.GetObject("label2.ShowHelp"))));
			// 
			// buttonSplit
			// 
			this.buttonSplit.AllowDrop = true;
			this.buttonSplit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.buttonSplit, "buttonSplit");
			this.buttonSplit.Name = "buttonSplit";
			this.helpProviderMain.SetShowHelp(this.buttonSplit, ((bool)(resources.GetObject("buttonSplit.ShowHelp"))));
			this.buttonSplit.UseVisualStyleBackColor = false;
			this.buttonSplit.Click += new System.EventHandler(this.buttonSplit_Click);
			this.buttonSplit.DragDrop += new System.Windows.Forms.DragEventHandler(this.buttonSplit_DragDrop);
			this.buttonSplit.DragEnter += new System.Windows.Forms.DragEventHandler(this.button_DragEnter);
			// 
			// buttonJoin
			// 
			this.buttonJoin.AllowDrop = true;
			this.buttonJoin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.buttonJoin, "buttonJoin");
			this.buttonJoin.Name = "buttonJoin";
			this.helpProviderMain.SetShowHelp(this.buttonJoin, ((bool)(resources.GetObject("buttonJoin.ShowHelp"))));
			this.buttonJoin.UseVisualStyleBackColor = false;
			this.buttonJoin.Click += new System.EventHandler(this.buttonJoin_Click);
			this.buttonJoin.DragDrop += new System.Windows.Forms.DragEventHandler(this.buttonJoin_DragDrop);
			this.buttonJoin.DragEnter += new System.Windows.Forms.DragEventHandler(this.button_DragEnter);
			// 
			// buttonErase
			// 
			this.buttonErase.AllowDrop = true;
			this.buttonErase.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
			resources.ApplyResources(this.buttonErase, "buttonErase");
			this.buttonErase.Name = "buttonErase";
			this.helpProviderMain.SetShowHelp(this.buttonErase, ((bool)(resources.GetObject("buttonErase.ShowHelp"))));
			this.buttonErase.UseVisualStyleBackColor = false;
			this.buttonErase.Click += new System.EventHandler(this.buttonErase_Click);
			this.buttonErase.DragDrop += new System.Windows.Forms.DragEventHandler(this.buttonErase_DragDrop);
			this.buttonErase.DragEnter += new System.Windows.Forms.DragEventHandler(this.button_DragEnter);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBarMain,
            this.toolStripStatusLabelMessage});
			resources.ApplyResources(this.statusStrip1, "statusStrip1");
			this.statusStrip1.Name = "statusStrip1";
			this.helpProviderMain.SetShowHelp(this.statusStrip1, ((bool)(resources.GetObject("statusStrip1.ShowHelp"))));
			this.statusStrip1.SizingGrip = false;
			// 
			// toolStripProgressBarMain
			// 
			this.toolStripProgressBarMain.Name = "toolStripProgressBarMain";
			resources.ApplyResources(this.toolStripProgressBarMain, "toolStripProgressBarMain");
			// 
			// toolStripStatusLabelMessage
			// 
			this.toolStripStatusLabelMessage.Name = "toolStripStatusLabelMessage";
			resources.ApplyResources(this.toolStripStatusLabelMessage, "toolStripStatusLabelMessage");
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.label1);
			this.panelMain.Controls.Add(this.intUpDown1);
			this.panelMain.Controls.Add(this.buttonErase);
			this.panelMain.Controls.Add(this.intUpDown2);
			this.panelMain.Controls.Add(this.buttonJoin);
			this.panelMain.Controls.Add(this.label2);
			this.panelMain.Controls.Add(this.buttonSplit);
			this.panelMain.Controls.Add(this.checkBox1);
			this.panelMain.Controls.Add(this.trackBar2);
			this.panelMain.Controls.Add(this.trackBar1);
			resources.ApplyResources(this.panelMain, "panelMain");
			this.panelMain.Name = "panelMain";
			this.helpProviderMain.SetShowHelp(this.panelMain, ((bool)(resources.GetObject("panelMain.ShowHelp"))));
			// 
			// intUpDown1
			// 
			this.intUpDown1.DataBindings.Add(new System.Windows.Forms.Binding("Value", global::RoundSlicer.App.Properties.Settings.Default, "SplitCount", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			resources.ApplyResources(this.intUpDown1, "intUpDown1");
			this.intUpDown1.Maximum = global::RoundSlicer.App.Properties.Settings.Default.MaxSplitCount;
			this.intUpDown1.Minimum = 2;
			this.intUpDown1.Name = "intUpDown1";
			this.helpProviderMain.SetShowHelp(this.intUpDown1, ((bool)(resources.GetObject("intUpDown1.ShowHelp"))));
			this.intUpDown1.Value = global::RoundSlicer.App.Properties.Settings.Default.SplitCount;
			// 
			// intUpDown2
			// 
			this.intUpDown2.DataBindings.Add(new System.Windows.Forms.Binding("Value", global::RoundSlicer.App.Properties.Settings.Default, "Threshold", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.intUpDown2.DataBindings.Add(new System.Windows.Forms.Binding("Maximum", global::RoundSlicer.App.Properties.Settings.Default, "SplitCount", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			resources.ApplyResources(this.intUpDown2, "intUpDown2");
			this.intUpDown2.Maximum = global::RoundSlicer.App.Properties.Settings.Default.SplitCount;
			this.intUpDown2.Minimum = 2;
			this.intUpDown2.Name = "intUpDown2";
			this.helpProviderMain.SetShowHelp(this.intUpDown2, ((bool)(resources.GetObject("intUpDown2.ShowHelp"))));
			this.intUpDown2.Value = global::RoundSlicer.App.Properties.Settings.Default.Threshold;
			// 
			// checkBox1
			// 
			resources.ApplyResources(this.checkBox1, "checkBox1");
			this.checkBox1.Checked = global::RoundSlicer.App.Properties.Settings.Default.EraseAfterSplit;
			this.checkBox1.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::RoundSlicer.App.Properties.Settings.Default, "EraseAfterSplit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.checkBox1.Name = "checkBox1";
			this.helpProviderMain.SetShowHelp(this.checkBox1, ((bool)(resources.GetObject("checkBox1.ShowHelp"))));
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// trackBar2
			// 
			this.trackBar2.DataBindings.Add(new System.Windows.Forms.Binding("Maximum", global::RoundSlicer.App.Properties.Settings.Default, "SplitCount", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.trackBar2.DataBindings.Add(new System.Windows.Forms.Binding("Value", global::RoundSlicer.App.Properties.Settings.Default, "Threshold", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			resources.ApplyResources(this.trackBar2, "trackBar2");
			this.trackBar2.Maximum = global::RoundSlicer.App.Properties.Settings.Default.SplitCount;
			this.trackBar2.Minimum = 2;
			this.trackBar2.Name = "trackBar2";
			this.helpProviderMain.SetShowHelp(this.trackBar2, ((bool)(resources.GetObject("trackBar2.ShowHelp"))));
			this.trackBar2.Value = global::RoundSlicer.App.Properties.Settings.Default.Threshold;
			// 
			// trackBar1
			// 
			this.trackBar1.DataBindings.Add(new System.Windows.Forms.Binding("Value", global::RoundSlicer.App.Properties.Settings.Default, "SplitCount", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			resources.ApplyResources(this.trackBar1, "trackBar1");
			this.trackBar1.Maximum = global::RoundSlicer.App.Properties.Settings.Default.MaxSplitCount;
			this.trackBar1.Minimum = 2;
			this.trackBar1.Name = "trackBar1";
			this.helpProviderMain.SetShowHelp(this.trackBar1, ((bool)(resources.GetObject("trackBar1.ShowHelp"))));
			this.trackBar1.Value = global::RoundSlicer.App.Properties.Settings.Default.SplitCount;
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.helpProviderMain.SetShowHelp(this.buttonCancel, ((bool)(resources.GetObject("buttonCancel.ShowHelp"))));
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// openFileDialogJoin
			// 
			resources.ApplyResources(this.openFileDialogJoin, "openFileDialogJoin");
			this.openFileDialogJoin.Multiselect = true;
			// 
			// folderBrowserDialogSplit
			// 
			resources.ApplyResources(this.folderBrowserDialogSplit, "folderBrowserDialogSplit");
			// 
			// openFileDialogErase
			// 
			resources.ApplyResources(this.openFileDialogErase, "openFileDialogErase");
			this.openFileDialogErase.Multiselect = true;
			// 
			// backgroundWorkerSplit
			// 
			this.backgroundWorkerSplit.WorkerReportsProgress = true;
			this.backgroundWorkerSplit.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerSplit_DoWork);
			this.backgroundWorkerSplit.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerSplit_ProgressChanged);
			this.backgroundWorkerSplit.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerSplit_RunWorkerCompleted);
			// 
			// backgroundWorkerJoin
			// 
			this.backgroundWorkerJoin.WorkerReportsProgress = true;
			this.backgroundWorkerJoin.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerJoin_DoWork);
			this.backgroundWorkerJoin.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerJoin_ProgressChanged);
			this.backgroundWorkerJoin.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerJoin_RunWorkerCompleted);
			// 
			// backgroundWorkerErase
			// 
			this.backgroundWorkerErase.WorkerReportsProgress = true;
			this.backgroundWorkerErase.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerErase_DoWork);
			this.backgroundWorkerErase.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerErase_ProgressChanged);
			this.backgroundWorkerErase.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerErase_RunWorkerCompleted);
			// 
			// timerPromote
			// 
			this.timerPromote.Enabled = true;
			this.timerPromote.Interval = 300000;
			this.timerPromote.Tick += new System.EventHandler(this.timerPromote_Tick);
			// 
			// FormMain
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.menuStripMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MainMenuStrip = this.menuStripMain;
			this.Name = "FormMain";
			this.helpProviderMain.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
			this.Shown += new System.EventHandler(this.FormMain_Shown);
			this.menuStripMain.ResumeLayout(false);
			this.menuStripMain.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.panelMain.ResumeLayout(false);
			this.panelMain.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.intUpDown1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.intUpDown2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBar2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		

		/// <summary>
		/// Mode chosen from the command line; stays Normal unless a "-s" or "-j" switch is read.
		/// </summary>
		private enum EMode
		{
			Normal,
			Join,
			Split,
			Help,
		}

		/// <summary>
		/// Set to true just before each RunWorkerAsync and back to false in every completed
		/// handler; while true the menu and panel are disabled, Cancel is shown, and FormClosing
		/// refuses to close.
		/// </summary>
		private bool Processing
		{
			set
			{
				m_processing = value;
				menuStripMain.Enabled = !value;
				panelMain.Enabled = !value;
				buttonCancel.Visible = value;
			}
			get
			{
				return m_processing;
			}
		}

		/// <summary>
		/// InitializeComponent has to run first because the plugin event handlers and later steps
		/// use the designer-created workers.
		/// </summary>
		public FormMain()
		{
			InitializeComponent();

			#region Load plugin

			var decryptor = new Encryptor();
			decryptor.Algorithm = Rijndael.Create();
			decryptor.Algorithm.Key = KEY;

			using (var coreMS = new MemoryStream())
			using (var coreCryptedMS = new MemoryStream(RoundSlicer.App.Properties.Resources.RoundSlicer_Core_Impl))
			{
				// coreMS starts empty and receives the decrypted bytes read from the resource
				// stream.
				decryptor.Decrypt(coreMS, coreCryptedMS);

				var eraserLoader = new PluginLoader<Eraser>();
				var secretSharerLoader = new PluginLoader<SecretSharer>();

				// Each loader gets its own stream over a fresh copy of the bytes, so each one
				// reads from position zero.
				using (var ms = new MemoryStream(coreMS.ToArray()))
				{
					eraserLoader.Load(ms);
				}

				using (var ms = new MemoryStream(coreMS.ToArray()))
				{
					secretSharerLoader.Load(ms);
				}

				// Plugins are picked by the keys "default" and "nsa" from the maps built by Load.
				m_secretSharer = secretSharerLoader.PluginMap["default"];
				m_eraser   = eraserLoader.PluginMap["nsa"];
			}

			#endregion

			m_secretSharer.Joining  += m_secretSharer_Joining;
			m_secretSharer.Splitting += m_secretSharer_Splitting;

			m_eraser.Erasing  += m_eraser_Erasing;
		}

		/// <summary>
		/// The eraser runs both for the erase worker and for the erase step of a split, so progress
		/// goes to whichever worker is busy, erase first. Percent is CurrentPosition * 100 /
		/// DataSize, e.g. 512 of 2048 bytes gives 25.
		/// </summary>
		void m_eraser_Erasing(object sender, DataProcessingEventArgs e)
		{
			if (backgroundWorkerErase.IsBusy)
			{
				backgroundWorkerErase.ReportProgress((int)(e.CurrentPosition * 100 / e.DataSize));
			}
			else if (backgroundWorkerSplit.IsBusy)
			{
				backgroundWorkerSplit.ReportProgress((int)(e.CurrentPosition * 100 / e.DataSize));
			}
		}

		/// <summary>
		/// Raised on the worker thread; ReportProgress hands the value to the UI-thread
		/// ProgressChanged handler.
		/// </summary>
		void m_secretSharer_Splitting(object sender, DataProcessingEventArgs e)
		{
			backgroundWorkerSplit.ReportProgress((int)(e.CurrentPosition * 100 / e.DataSize));
		}

		void m_secretSharer_Joining(object sender, DataProcessingEventArgs e)
		{
			backgroundWorkerJoin.ReportProgress((int)(e.CurrentPosition * 100 / e.DataSize));
		}

		/// <summary>
		/// Chain for the dialog path: choose the input file, then the output folder, then start the
		/// job; cancelling either dialog stops it.
		/// </summary>
		private void Split()
		{
			if (openFileDialogSplit.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			Split(openFileDialogSplit.FileName);
		}

		private void Split(string inPath)
		{
			// The folder dialog opens at the input file's own folder.
			folderBrowserDialogSplit.SelectedPath = Path.GetDirectoryName(Path.GetFullPath(inPath));
			
			if (folderBrowserDialogSplit.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			Split(folderBrowserDialogSplit.SelectedPath, inPath);
		}

		private void Split(string outDir, string inPath)
		{
			// Without a licence only files of at most 1024 bytes may be split; if the file length
			// cannot be read, the split-failed message is shown instead.
			if (!Global.Licensed)
			{
				try
				{
					if (new FileInfo(inPath).Length > 1024)
					{
						MessageBoxUtil.ShowErrorDialog(Properties.Resources.ErrorMessage_NotRegistered);
						return;
					}
				}
				catch
				{
					MessageBoxUtil.ShowErrorDialog(Properties.Resources.ErrorMessage_SplitFailed);
					return;
				}
			}

			// When erase-after-split is on, the user must confirm first, since the worker erases
			// the input once splitting ends.
			if (Properties.Settings.Default.EraseAfterSplit)
			{
				if (MessageBoxUtil.ShowYesNoDialog(Properties.Resources.QuestionMessage_EraseAfterSplit) != DialogResult.Yes)
				{
					return;
				}
			}

			Processing = true;
			// Packed as {outDir, inPath}; backgroundWorkerSplit_DoWork unpacks them by these
			// indexes.
			backgroundWorkerSplit.RunWorkerAsync(new string[] { outDir, inPath, });
		}

		private void Join()
		{
			if (openFileDialogJoin.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			Join(openFileDialogJoin.FileNames);
		}

		/// <summary>
		/// Suggests an output name taken from the first input that matches the part pattern.
		/// InitialDirectory is reset for each path tried, so it ends at the matching file's folder,
		/// or at the last file's folder if none match.
		/// </summary>
		private void Join(IEnumerable<string> inPaths)
		{
			foreach (var inPath in inPaths)
			{
				saveFileDialogJoin.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(inPath));
				if (s_splittedFileNameRegex.IsMatch(Path.GetFileName(inPath)))
				{
					saveFileDialogJoin.FileName = s_splittedFileNameRegex.Match(Path.GetFileName(inPath)).Groups[1].Value;
					break;
				}
			}

			if (saveFileDialogJoin.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			Join(saveFileDialogJoin.FileName, inPaths);
		}

		private void Join(string outPath, IEnumerable<string> inPaths)
		{
			Processing = true;
			// The paths are copied into a new List, so the worker reads a fixed snapshot of the
			// list.
			backgroundWorkerJoin.RunWorkerAsync(new object[] { outPath, new List<string>(inPaths), });
		}

		private void Erase()
		{
			if (openFileDialogErase.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			Erase(openFileDialogErase.FileNames);
		}

		/// <summary>
		/// The drop handler asks for confirmation before calling this; the paths are passed to the
		/// worker as given.
		/// </summary>
		private void Erase(IEnumerable<string> paths)
		{
			Processing = true;
			backgroundWorkerErase.RunWorkerAsync(paths);
		}

		private void ShowPromoteDialog()
		{
			if (!Global.Licensed)
			{
				MessageBoxUtil.ShowInformationDialog(Properties.Resources.Message_PleaseRegister);
			}
		}

		#region UI Event handler

		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Saving first means that Reload on a non-OK result restores the settings as they were
		/// when the dialog opened.
		/// </summary>
		private void optionToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Properties.Settings.Default.Save();

			var f = new FormOption();
			if (f.ShowDialog() != DialogResult.OK)
			{
				Properties.Settings.Default.Reload();
			}
		}

		private void showHelpToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Help.ShowHelp(this, helpProviderMain.HelpNamespace, HelpNavigator.Topic);
		}

		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MessageBoxUtil.ShowAboutDialog();
		}

		private void splitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Split();
		}

		private void joinToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Join();
		}

		private void eraseToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Erase();
		}

		private void buttonSplit_Click(object sender, EventArgs e)
		{
			Split();
		}

		private void buttonJoin_Click(object sender, EventArgs e)
		{
			Join();
		}

		private void buttonErase_Click(object sender, EventArgs e)
		{
			Erase();
		}

		/// <summary>
		/// Shared by all three buttons: only file drops get the Copy effect, and any other data
		/// keeps the default effect and cannot be dropped.
		/// </summary>
		private void button_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		private void buttonSplit_DragDrop(object sender, DragEventArgs e)
		{
			if (!e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				return;
			}

			var files = (string[])e.Data.GetData(DataFormats.FileDrop);
			// Splitting takes exactly one input, so drops of several files are refused.
			if (files.Length != 1)
			{
				MessageBoxUtil.ShowErrorDialog(Properties.Resources.ErrorMessage_OneFileRequired);
				return;
			}

			Split(files[0]);
		}

		private void buttonJoin_DragDrop(object sender, DragEventArgs e)
		{
			if (!e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				return;
			}

			var files = (string[])e.Data.GetData(DataFormats.FileDrop);

			// All dropped files are passed on; their count is not checked here.
			Join(files);
		}

		private void buttonErase_DragDrop(object sender, DragEventArgs e)
		{
			if (!e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				return;
			}

			if (MessageBoxUtil.ShowYesNoDialog(Properties.Resources.QuestionMessage_Erase) != DialogResult.Yes)
			{
				return;
			}

			var files = (string[])e.Data.GetData(DataFormats.FileDrop);

			Erase(files);
		}

		/// <summary>
		/// For SplitCount 3 and input "a.txt", writes a.txt_1.part to a.txt_3.part in outDir.
		/// Settings are read when the worker runs, and the erase step runs only after Split
		/// returns, so an exception from Split skips it and arrives in e.Error.
		/// </summary>
		private void backgroundWorkerSplit_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			backgroundWorkerSplit.ReportProgress(0, Properties.Resources.Message_Splitting);

			var args = (string[])e.Argument;
			var outDir = args[0];
			var inPath = args[1];

			var outPaths = new List<string>();
			for (int i = 0; i < Properties.Settings.Default.SplitCount; i++)
			{
				outPaths.Add(Path.Combine(outDir, string.Format("{0}_{1}.part", Path.GetFileName(inPath), i + 1)));
			}

			m_secretSharer.Split(outPaths, inPath, Properties.Settings.Default.Threshold);
			backgroundWorkerSplit.ReportProgress(0, Properties.Resources.Message_SplitComplete);

			if (Properties.Settings.Default.EraseAfterSplit)
			{
				backgroundWorkerSplit.ReportProgress(0, Properties.Resources.Message_Erasing);
				m_eraser.Erase(inPath);
				backgroundWorkerSplit.ReportProgress(0, Properties.Resources.Message_EraseComplete);
			}
		}

		/// <summary>
		/// Plugin progress comes without UserState, so the label keeps the last message; the stage
		/// messages are sent with 0, which resets the bar.
		/// </summary>
		private void backgroundWorkerSplit_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			toolStripProgressBarMain.Value = e.ProgressPercentage;
			if (e.UserState != null)
			{
				toolStripStatusLabelMessage.Text = (string)e.UserState;
			}
		}

		/// <summary>
		/// An exception thrown in DoWork arrives here as e.Error; Processing is cleared either way.
		/// </summary>
		private void backgroundWorkerSplit_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				MessageBoxUtil.ShowErrorDialog(e.Error.Message);
			}
			Processing = false;
		}

		private void backgroundWorkerJoin_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			backgroundWorkerJoin.ReportProgress(0, Properties.Resources.Message_Joining);

			var args = (object[])e.Argument;
			var outPath = (string)args[0];
			var inPaths = (List<string>)args[1];

			m_secretSharer.Join(outPath, inPaths);

			backgroundWorkerJoin.ReportProgress(0, Properties.Resources.Message_JoinComplete);
		}

		private void backgroundWorkerJoin_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			toolStripProgressBarMain.Value = e.ProgressPercentage;
			if (e.UserState != null)
			{
				toolStripStatusLabelMessage.Text = (string)e.UserState;
			}
		}

		private void backgroundWorkerJoin_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				MessageBoxUtil.ShowErrorDialog(e.Error.Message);
			}
			Processing = false;
		}


		/// <summary>
		/// Files are erased one after another in the given order; the last report sets the bar to
		/// 100.
		/// </summary>
		private void backgroundWorkerErase_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			backgroundWorkerErase.ReportProgress(0, Properties.Resources.Message_Erasing);

			var paths = (IEnumerable<string>)e.Argument;
			foreach (var path in paths)
			{
				m_eraser.Erase(path);
			}

			backgroundWorkerErase.ReportProgress(100, Properties.Resources.Message_EraseComplete);
		}

		private void backgroundWorkerErase_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			toolStripProgressBarMain.Value = e.ProgressPercentage;
			if (e.UserState != null)
			{
				toolStripStatusLabelMessage.Text = (string)e.UserState;
			}
		}

		private void backgroundWorkerErase_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				MessageBoxUtil.ShowErrorDialog(e.Error.Message);
			}
			Processing = false;
		}


		/// <summary>
		/// Both plugins are told to cancel, because either may be running; the eraser also runs
		/// during a split's erase step.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			m_secretSharer.CancelAsync();
			m_eraser.CancelAsync();
		}

		/// <summary>
		/// Keeps the window open while a worker runs, including when Exit is chosen from the menu.
		/// </summary>
		private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (Processing)
			{
				MessageBoxUtil.ShowErrorDialog(Properties.Resources.ErrorMessage_ProcessInProgress);
				e.Cancel = true;
				return;
			}
		}

		/// <summary>
		/// Parses the command line: the first argument after the program path must be "-s" or "-j",
		/// and every later one is a path that must not start with "-". Split needs exactly one path
		/// and join at least two, e.g. "-j a_1.part a_2.part". Any violation shows the usage
		/// message and closes the form; with no arguments nothing starts.
		/// </summary>
		void FormMain_Shown(object sender, EventArgs e)
		{
			if (!Global.Licensed)
			{
				ShowPromoteDialog();
			}

			var filePaths = new List<string>();

			try
			{
				int i = 0;
				foreach (var arg in Environment.GetCommandLineArgs())
				{
					if (i == 0)
					{
						// ignores 0th arg
						++i;
						continue;
					}

					switch (m_mode)
					{
					case EMode.Normal:
						switch (arg)
						{
						case "-s":
							m_mode = EMode.Split;
							break;
						case "-j":
							m_mode = EMode.Join;
							break;
						default:
							throw new Exception();
						}
						break;
					case EMode.Join:
					case EMode.Split:
						if (arg.StartsWith("-"))
						{
							throw new Exception();
						}
						filePaths.Add(arg);
						break;
					}
					++i;
				}

				switch (m_mode)
				{
				case EMode.Split:
					if (filePaths.Count != 1)
					{
						throw new Exception();
					}
					break;
				case EMode.Join:
					if (filePaths.Count < 2)
					{
						throw new Exception();
					}
					break;
				}
			}
			catch
			{
				MessageBoxUtil.ShowErrorDialog(Properties.Resources.Message_Usage);
				Close();
				return;
			}

			// A command-line job still goes through the remaining dialogs: the output folder for
			// split and the save dialog for join.
			switch (m_mode)
			{
			case EMode.Split:
				Split(filePaths[0]);
				break;
			case EMode.Join:
				Join(filePaths);
				break;
			}
		}

		/// <summary>
		/// Repeats the registration reminder every five minutes while the program is unlicensed.
		/// </summary>
		private void timerPromote_Tick(object sender, EventArgs e)
		{
			if (!Global.Licensed)
			{
				ShowPromoteDialog();
			}
		}

		#endregion
	}
}

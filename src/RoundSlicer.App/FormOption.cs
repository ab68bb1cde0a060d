/*
 * Modal dialog that edits Settings.MaxSplitCount, kept between the current SplitCount and 255; the
 * binding writes each change into the settings at once, whichever button closes it.
 */
using System.Windows.Forms;

namespace RoundSlicer.App
{
	/// <summary>
	/// The option dialog: edits the settings that the main window does not (the maximum split count).
	/// </summary>
	public class FormOption : Form
	{
		private System.Windows.Forms.Label labelMaxSplitCount;
		private IntUpDown intUpDownMaxSplitCount;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public FormOption()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelMaxSplitCount = new System.Windows.Forms.Label();
			this.intUpDownMaxSplitCount = new RoundSlicer.App.IntUpDown();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.intUpDownMaxSplitCount)).BeginInit();
			this.SuspendLayout();
			// 
			// labelMaxSplitCount
			// 
			this.labelMaxSplitCount.AutoSize = true;
			this.labelMaxSplitCount.Location = new System.Drawing.Point(12, 16);
			this.labelMaxSplitCount.Name = "labelMaxSplitCount";
			this.labelMaxSplitCount.TabIndex = 0;
			this.labelMaxSplitCount.Text = "Maximum split count (from the next start):";
			// 
			// intUpDownMaxSplitCount
			// 
			this.intUpDownMaxSplitCount.DataBindings.Add(new System.Windows.Forms.Binding("Value", global::RoundSlicer.App.Properties.Settings.Default, "MaxSplitCount", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.intUpDownMaxSplitCount.Location = new System.Drawing.Point(288, 14);
			this.intUpDownMaxSplitCount.Maximum = 255;
			this.intUpDownMaxSplitCount.Minimum = global::RoundSlicer.App.Properties.Settings.Default.SplitCount;
			this.intUpDownMaxSplitCount.Name = "intUpDownMaxSplitCount";
			this.intUpDownMaxSplitCount.Size = new System.Drawing.Size(60, 20);
			this.intUpDownMaxSplitCount.TabIndex = 1;
			this.intUpDownMaxSplitCount.Value = global::RoundSlicer.App.Properties.Settings.Default.MaxSplitCount;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(192, 52);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(273, 52);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// FormOption
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(360, 87);
			this.Controls.Add(this.labelMaxSplitCount);
			this.Controls.Add(this.intUpDownMaxSplitCount);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormOption";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Option";
			((System.ComponentModel.ISupportInitialize)(this.intUpDownMaxSplitCount)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

using System;
using System.Windows.Forms;

namespace RoundSlicer.App
{
	static class Program
	{
		/// <summary>
		/// The entry point of RoundSlicer. FormMain reads the command line itself.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Both calls must come before any window is created; SetCompatibleTextRenderingDefault
			// throws once one exists.
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new FormMain());
			// Settings are written once, when Run returns after the main window closes.
			Properties.Settings.Default.Save();
		}
	}
}

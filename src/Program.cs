/*
 * Starts the Windows Forms application with FormMain as its window.
 */
using System;
using System.Windows.Forms;

namespace myOleDbExpress
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new FormMain());
		}
	}
}

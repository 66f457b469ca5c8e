/*
 * Starts the program by running IpptGui as its main window.
 */
using System;
using System.Windows.Forms;

namespace software_ippt
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new IpptGui());
		}
	}
}

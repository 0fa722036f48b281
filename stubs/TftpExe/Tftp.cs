// Stand-in for the Windows tftp.exe client, which is not on this machine. It takes the Windows
// client's command line, tftp.exe -i host PUT source [destination], and hands the same binary
// transfer on to Debian's TFTP client (package tftp-hpa).
using System;
using System.Diagnostics;
using System.IO;

namespace TftpExe
{
	class CKT_Tftp
	{
		static int Main(string[] args)
		{
			int i = 0;
			bool binary = false;
			if (i < args.Length && "-i" == args[i].ToLower())
			{
				binary = true;
				i++;
			}
			if (args.Length < i + 3 || "put" != args[i + 1].ToLower())
			{
				Console.WriteLine("Usage: tftp.exe [-i] host PUT source [destination]");
				return 1;
			}
			string host = args[i];
			string source = args[i + 2];
			string destination = (args.Length > i + 3) ? args[i + 3] : Path.GetFileName(source);
			ProcessStartInfo psi = new ProcessStartInfo("tftp", (binary ? "-m binary " : "") + host + " -c put \"" + source + "\" \"" + destination + "\"");
			psi.UseShellExecute = false;
			using (Process client = Process.Start(psi))
			{
				client.WaitForExit();
				return client.ExitCode;
			}
		}
	}
}

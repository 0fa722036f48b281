/*
 * Drives the KTUpdateConfig tool as a separate process and checks how it edits a config.xml that
 * is read back as a DataSet. Each test instance gets its own temporary folder holding a copy of
 * the exe. The constructor creates that folder and Dispose deletes it with its contents, so tests
 * never share a config. A test writes a minimal config with WriteConfig, calls Run one or more
 * times in order, then reads the file through Read to check tables and rows. Order matters: a run
 * whose last argument is "false" must leave an existing row as it was, while "true" replaces it.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Runs the built KTUpdateConfig.exe under mono, as an installer does, against a config.xml
	/// beside a copy of the exe in a temporary folder.
	/// </summary>
	public class KTUpdateConfigTests : IDisposable
	{
		/// <summary>
		/// The "N" format gives 32 hex digits with no dashes, so each folder name is unique. xUnit
		/// builds a new instance for each test, so each test gets a fresh folder.
		/// </summary>
		string m_Dir = Path.Combine(Path.GetTempPath(), "ktuc" + Guid.NewGuid().ToString("N"));

		public KTUpdateConfigTests()
		{
			Directory.CreateDirectory(m_Dir);
			// The exe comes from the test assembly's base directory. It is placed in the test
			// folder so that it works on the config.xml beside it.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KTUpdateConfig.exe"), Path.Combine(m_Dir, "KTUpdateConfig.exe"));
		}

		public void Dispose()
		{
			Directory.Delete(m_Dir, true);
		}

		string Config { get { return Path.Combine(m_Dir, "config.xml"); } }

		void WriteConfig()
		{
			File.WriteAllText(Config, "<?xml version=\"1.0\" standalone=\"yes\"?><NewDataSet><Environment><FilePath>/tmp</FilePath></Environment></NewDataSet>");
		}

		string Run(params string[] args)
		{
			return RunTool(m_Dir, args);
		}

		/// <summary>
		/// Runs the KTUpdateConfig.exe in Dir on the config.xml beside it, with standard input
		/// closed, and returns what it printed.
		/// </summary>
		public static string RunTool(string Dir, params string[] args)
		{
			// Each argument is wrapped in double quotes, so values containing a '|' or spaces,
			// such as "KTG files|*.KTG", reach the tool as one argument.
			ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "KTUpdateConfig.exe") + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")));
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardInput = true;
			// The working directory is the temp root rather than the copy's folder, so the tool
			// must find config.xml from its own location and not from the current directory.
			psi.WorkingDirectory = Path.GetTempPath();
			using (Process p = Process.Start(psi))
			{
				// Input is closed at once, so a tool that waits for a key press reads end of input
				// instead of blocking the test.
				p.StandardInput.Close();
				// Output is read to the end before WaitForExit, because waiting first could
				// deadlock once the tool fills the redirected output pipe.
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return output;
			}
		}

		DataSet Read()
		{
			DataSet ds = new DataSet();
			ds.ReadXml(Config);
			return ds;
		}

		[Fact]
		public void NoArgumentsPrintsUsageAndLeavesFile()
		{
			WriteConfig();
			string before = File.ReadAllText(Config);
			Assert.Contains("Update Config Usage", Run());
			Assert.Equal(before, File.ReadAllText(Config));
		}

		[Fact]
		public void MissingConfigIsReportedAndNotCreated()
		{
			// With no config.xml present, the tool reports the error and must not create the file.
			Assert.Contains("Could Not find", Run("Plugins", "a", "b", "c", "true"));
			Assert.False(File.Exists(Config));
		}

		[Fact]
		public void DocumentTemplateAddedThenReplacedOnlyWithTrue()
		{
			WriteConfig();
			Run("KTDocumentTemplate", "KTG", "RenreVio.CKT_KTGDocument", "bmp", "false", "KTG", "KTG files|*.KTG", "false");
			// Same key "KTG" with a final "false": the first run's TemplateClassID must stay.
			Run("KTDocumentTemplate", "KTG", "Other.Class", "bmp", "false", "KTG", "KTG files|*.KTG", "false");
			Assert.Equal("RenreVio.CKT_KTGDocument", Read().Tables["KTDocumentTemplate"].Rows[0]["TemplateClassID"]);
			// A final "true" replaces the row in place: one row remains with the new class id, and
			// the unrelated Environment table survives.
			Run("KTDocumentTemplate", "KTG", "Other.Class", "bmp", "false", "KTG", "KTG files|*.KTG", "true");
			DataTable table = Read().Tables["KTDocumentTemplate"];
			Assert.Equal(1, table.Rows.Count);
			Assert.Equal("Other.Class", table.Rows[0]["TemplateClassID"]);
			Assert.Equal("KTG files|*.KTG", table.Rows[0]["FileFilter"]);
			Assert.NotNull(Read().Tables["Environment"]);
		}

		[Fact]
		public void PluginsAndCommsPluginsKeyedOnDeviceName()
		{
			WriteConfig();
			Run("Plugins", "/opt/a", "Example.AddIn", "Example", "false");
			// Both plugins share DeviceName "Example" but differ in Location, and only the first
			// is kept. The key is therefore DeviceName.
			Run("Plugins", "/opt/b", "Example.AddIn2", "Example", "false");
			Run("CommsPlugins", "Example.Comms", "ExampleComms", "false");
			Run("CommsPlugins", "Example.Comms2", "ExampleComms", "true");
			DataSet ds = Read();
			Assert.Equal(1, ds.Tables["Plugins"].Rows.Count);
			Assert.Equal("/opt/a", ds.Tables["Plugins"].Rows[0]["Location"]);
			Assert.Equal(1, ds.Tables["CommsPlugins"].Rows.Count);
			Assert.Equal("Example.Comms2", ds.Tables["CommsPlugins"].Rows[0]["DeviceClass"]);
		}

		[Fact]
		public void DeviceTableWrittenAndReplacedOnlyWithTrue()
		{
			WriteConfig();
			// A device table takes name/value pairs followed by the replace flag, here Port=1 and
			// Speed=9600.
			Run("ExampleDevice", "Port", "1", "Speed", "9600", "false");
			Run("ExampleDevice", "Port", "2", "false");
			Assert.Equal("9600", Read().Tables["ExampleDevice"].Rows[0]["Speed"]);
			Run("ExampleDevice", "Port", "3", "true");
			// Replacing rebuilds the row from the new pairs only, so the Speed column is gone.
			DataTable table = Read().Tables["ExampleDevice"];
			Assert.Equal("3", table.Rows[0]["Port"]);
			Assert.False(table.Columns.Contains("Speed"));
		}

		[Fact]
		public void OddDeviceArgumentCountIsRefused()
		{
			WriteConfig();
			Run("ExampleDevice", "Port", "1", "true");
			// Port, 2, Speed is three values before the flag, an odd count, so the tool refuses
			// and the Port 1 row stays.
			Assert.Contains("Expected an even amount", Run("ExampleDevice", "Port", "2", "Speed", "true"));
			Assert.Equal("1", Read().Tables["ExampleDevice"].Rows[0]["Port"]);
		}

		[Fact]
		public void LeadingMinusDeletesRowOrTable()
		{
			WriteConfig();
			Run("Plugins", "/opt/a", "Example.AddIn", "Example", "false");
			Run("Plugins", "/opt/a", "Other.AddIn", "Other", "false");
			Run("ExampleDevice", "Port", "1", "true");
			// A leading "-" deletes. For Plugins it removes only the row whose DeviceName matches,
			// so the "Other" row at the same location stays. For a device table it drops the whole
			// table.
			Run("-", "Plugins", "/opt/a", "Example.AddIn", "Example", "false");
			Run("-", "ExampleDevice", "Port", "1", "true");
			DataSet ds = Read();
			Assert.Equal(1, ds.Tables["Plugins"].Rows.Count);
			Assert.Equal("Other", ds.Tables["Plugins"].Rows[0]["DeviceName"]);
			Assert.Null(ds.Tables["ExampleDevice"]);
		}
	}
}

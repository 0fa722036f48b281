using System;
using System.IO;
using System.Windows.Forms;
using RenreVio;
using RenveNia;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The program's jobs, run through its main window as Main starts it, with the config.xml
	/// that ships beside the exe.
	/// </summary>
	public class RenveNiaTests : IDisposable
	{
		string m_Config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml");
		string m_SavedConfig;
		string m_Dir = Path.Combine(Path.GetTempPath(), "rn" + Guid.NewGuid().ToString("N"));

		public RenveNiaTests()
		{
			m_SavedConfig = File.ReadAllText(m_Config);
			Directory.CreateDirectory(m_Dir);
		}

		public void Dispose()
		{
			File.WriteAllText(m_Config, m_SavedConfig);
			Directory.Delete(m_Dir, true);
		}

		static MenuItem Menu(CKT_Application app, KT_AppMenuItem id)
		{
			MenuItem item;
			Assert.True(app.GetMenuItem(id, out item));
			return item;
		}

		[Fact]
		public void DocumentIsCreatedSavedReopenedAndRemembered()
		{
			string file = Path.Combine(m_Dir, "Rig.KTG");
			using (MessageBoxes boxes = new MessageBoxes())
			{
				CKT_Application app = new CKT_Application();
				app.Show();
				Assert.Contains("Loading Add Ins", boxes.Shown);

				Menu(app, KT_AppMenuItem.NewFile).MenuItems[0].PerformClick();
				Assert.IsType<CKT_KTGDocument>(app.ActiveDocument);
				Assert.True(Menu(app, KT_AppMenuItem.ID_FILE_SAVE).Enabled);
				app.ActiveDocument.DocumentName = file;
				Assert.True(app.ActiveDocument.SaveFile());
				Assert.Contains("<BradeTia>", File.ReadAllText(file));
				Assert.Equal(file, app.Text);
				Assert.True(app.ActiveDocument.SaveFile());
				Assert.True(File.Exists(Path.Combine("/tmp", "Rig.BAK")));

				Menu(app, KT_AppMenuItem.ID_FILE_CLOSE).PerformClick();
				Assert.Null(app.ActiveDocument);
				Assert.False(Menu(app, KT_AppMenuItem.ID_FILE_SAVE).Enabled);

				Assert.Equal(file, Menu(app, KT_AppMenuItem.FILE_RECENT).MenuItems[0].Text);
				Menu(app, KT_AppMenuItem.FILE_RECENT).MenuItems[0].PerformClick();
				Assert.Equal(file, app.ActiveDocument.DocumentName);
				Assert.False(app.ActiveDocument.IsDirty);
				app.Close();
				Assert.True(app.IsDisposed);
			}
			Assert.Contains(file, File.ReadAllText(m_Config));
		}
			static object Field(object owner, string name)
		{
			return owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
		}

		static void Click(Form form, string text)
		{
			foreach (Control control in form.Controls)
			{
				if (control is Button && control.Text.Replace("&", "") == text)
				{
					((Button)control).PerformClick();
				}
			}
		}

		[Fact]
		public void GeneralSettingsAreWrittenOnOkAndDroppedOnCancel()
		{
			using (new MessageBoxes())
			{
				CKT_Application app = new CKT_Application();
				CKT_SystemConfiguration config = (CKT_SystemConfiguration)app.SystemConfig;
				config.Show();
				TextBox filePath = (TextBox)Field(Field(config, "m_GeneralSettings"), "tbFilePath");
				filePath.Text = "/cancelled";
				Click(config, "Cancel");
				Assert.DoesNotContain("/cancelled", File.ReadAllText(m_Config));
				filePath.Text = m_Dir;
				Click(config, "OK");
				Assert.Equal(m_Dir, app.SystemConfig.FilePath);
				Assert.Contains("<FilePath>" + m_Dir + "</FilePath>", File.ReadAllText(m_Config));
				app.Close();
			}
		}
	}
}

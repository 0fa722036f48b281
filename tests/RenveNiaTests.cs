using System;
using System.IO;
using System.Windows.Forms;
using RenreVio;
using RenveNia;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A test of the program: it puts back the config.xml beside the exe that the program
	/// rewrites, and removes its temporary folder.
	/// </summary>
	public abstract class ProgramTest : IDisposable
	{
		protected string m_Config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml");
		protected string m_SavedConfig;
		protected string m_Dir = Path.Combine(Path.GetTempPath(), "rn" + Guid.NewGuid().ToString("N"));

		protected ProgramTest()
		{
			m_SavedConfig = File.ReadAllText(m_Config);
			Directory.CreateDirectory(m_Dir);
		}

		public void Dispose()
		{
			File.WriteAllText(m_Config, m_SavedConfig);
			Directory.Delete(m_Dir, true);
		}

		protected static MenuItem Menu(CKT_Application app, KT_AppMenuItem id)
		{
			MenuItem item;
			Assert.True(app.GetMenuItem(id, out item));
			return item;
		}

		protected static object Field(object owner, string name)
		{
			return owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
		}
	}

	/// <summary>
	/// The program's jobs, run through its main window as Main starts it, with the config.xml
	/// that ships beside the exe.
	/// </summary>
	public class RenveNiaTests : ProgramTest
	{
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

				CKT_Application restarted = new CKT_Application();
				Assert.Equal(file, Menu(restarted, KT_AppMenuItem.FILE_RECENT).MenuItems[0].Text);
				restarted.Close();
			}
		}
			[Fact]
		public void RecentFileListKeepsItsMaximumAndTheCountKeysStep()
		{
			File.WriteAllText(m_Config, m_SavedConfig.Replace("<MaxRecentFileList>5</MaxRecentFileList>", "<MaxRecentFileList>2</MaxRecentFileList>")
				.Replace("</Config>", "<RecentFileList><Location>/a.KTG</Location></RecentFileList><RecentFileList><Location>/b.KTG</Location></RecentFileList><RecentFileList><Location>/c.KTG</Location></RecentFileList></Config>"));
			using (new MessageBoxes())
			{
				CKT_Application app = new CKT_Application();
				app.UpdateRecentFileList("/new.KTG");
				System.Windows.Forms.Menu.MenuItemCollection recent = Menu(app, KT_AppMenuItem.FILE_RECENT).MenuItems;
				Assert.Equal(2, recent.Count);
				Assert.Equal("/new.KTG", recent[0].Text);
				Assert.Equal("/a.KTG", recent[1].Text);

				CKT_SystemConfiguration config = (CKT_SystemConfiguration)app.SystemConfig;
				config.Show();
				object page = Field(config, "m_GeneralSettings");
				DomainUpDown count = (DomainUpDown)Field(page, "domRecentFileList");
				System.Reflection.MethodInfo keyPress = page.GetType().GetMethod("domRecentFileList_KeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				keyPress.Invoke(page, new object[] { count, new KeyPressEventArgs('+') });
				Assert.Equal("3", count.SelectedItem);
				keyPress.Invoke(page, new object[] { count, new KeyPressEventArgs('-') });
				keyPress.Invoke(page, new object[] { count, new KeyPressEventArgs('-') });
				Assert.Equal("1", count.SelectedItem);
				app.Close();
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
				MessageBoxes.Click(config, "Cancel");
				Assert.DoesNotContain("/cancelled", File.ReadAllText(m_Config));
				filePath.Text = m_Dir;
				MessageBoxes.Click(config, "OK");
				Assert.Equal(m_Dir, app.SystemConfig.FilePath);
				Assert.Contains("<FilePath>" + m_Dir + "</FilePath>", File.ReadAllText(m_Config));
				app.Close();
			}
		}
	}
}

/*
 * Runs the whole program through its main window and checks documents, the recent file list, the
 * About box, the directory picker, template removal and the general settings. The program rewrites
 * the shared config.xml, so ProgramTest saves its text in the constructor and writes it back in
 * Dispose. Dispose also deletes the comms ports file and the per-test temporary folder. Each test
 * wraps its work in MessageBoxes, whose Answers map dialog class names to handlers that fill in
 * and click those dialogs as they appear. Private fields and handlers are reached through
 * reflection.
 */
using System;
using System.Collections;
using System.Linq;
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
		/// <summary>
		/// This is the config beside the running test assembly, which the program also uses. A test
		/// may edit it before creating the application, and Dispose puts the text back.
		/// </summary>
		protected string m_Config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml");
		protected string m_SavedConfig;
		protected string m_Dir = Path.Combine(Path.GetTempPath(), "rn" + Guid.NewGuid().ToString("N"));

		protected ProgramTest()
		{
			m_SavedConfig = File.ReadAllText(m_Config);
			Directory.CreateDirectory(m_Dir);
			// Mono's painting on the splash screen's thread now and then fails inside GDI+;
			// without a handler its exception dialog would wait for a user.
			Application.ThreadException += IgnorePaintFailure;
		}

		static void IgnorePaintFailure(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			// The exception is only written to the console, so the test goes on.
			Console.WriteLine(e.Exception);
		}

		public void Dispose()
		{
			// ThreadException is static, so each instance removes the handler it added; otherwise
			// handlers would pile up across tests.
			Application.ThreadException -= IgnorePaintFailure;
			File.WriteAllText(m_Config, m_SavedConfig);
			// The comms manager keeps its ports beside the program; a later run starts without them.
			File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ElgarComms.XML"));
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
			// Only non-public instance fields of the runtime type are searched. A private field
			// declared on a base class is not found, and GetField then returns null.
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
				// The template list answers with OK. In the file dialog, whose class is
				// DialogForm, the editable combo box takes the path and Save or Open is clicked.
				boxes.Answers["CKT_DocTemplateList"] = form => MessageBoxes.Click(form, "OK");
				boxes.Answers["DialogForm"] = form =>
				{
					MessageBoxes.Find<ComboBox>(form, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
					MessageBoxes.Find<Button>(form, b => b.Text == "Save" || b.Text == "Open").PerformClick();
				};
				CKT_Application app = new CKT_Application();
				app.Show();
				// The startup box titled "Loading Add Ins" is answered by the timer and recorded.
				Assert.Contains("Loading Add Ins", boxes.Shown);
				System.Windows.Forms.Menu.MenuItemCollection fileMenu = app.theMainMenu.MenuItems[0].MenuItems;

				// The first File menu entry creates a new document; the third entry, used below,
				// opens one.
				fileMenu[0].PerformClick();
				Assert.IsType<CKT_KTGDocument>(app.ActiveDocument);
				Assert.True(Menu(app, KT_AppMenuItem.ID_FILE_SAVE).Enabled);
				Menu(app, KT_AppMenuItem.ID_FILE_SAVEAS).PerformClick();
				// Save As goes through the file dialog. The file must hold a BradeTia element, and
				// the window title becomes the path.
				Assert.Contains("<BradeTia>", File.ReadAllText(file));
				Assert.Equal(file, app.Text);
				Menu(app, KT_AppMenuItem.ID_FILE_SAVE).PerformClick();
				// Saving again over the existing file must leave Rig.BAK in /tmp.
				Assert.True(File.Exists(Path.Combine("/tmp", "Rig.BAK")));

				Menu(app, KT_AppMenuItem.ID_FILE_CLOSE).PerformClick();
				Assert.Null(app.ActiveDocument);
				// With no document open, Save is disabled.
				Assert.False(Menu(app, KT_AppMenuItem.ID_FILE_SAVE).Enabled);

				fileMenu[2].PerformClick();
				// Reopening gives a document named by its full path that is not dirty.
				Assert.Equal(file, app.ActiveDocument.DocumentName);
				Assert.False(app.ActiveDocument.IsDirty);
				Menu(app, KT_AppMenuItem.ID_FILE_CLOSE).PerformClick();

				// The path now heads the recent list, and clicking that entry reopens the file.
				Assert.Equal(file, Menu(app, KT_AppMenuItem.FILE_RECENT).MenuItems[0].Text);
				Menu(app, KT_AppMenuItem.FILE_RECENT).MenuItems[0].PerformClick();
				Assert.Equal(file, app.ActiveDocument.DocumentName);
				app.Close();
				Assert.True(app.IsDisposed);

				CKT_Application restarted = new CKT_Application();
				// A new application reads the list back from config.xml, so the entry outlived the
				// close.
				Assert.Equal(file, Menu(restarted, KT_AppMenuItem.FILE_RECENT).MenuItems[0].Text);
				restarted.Close();
			}
		}

		[Fact]
		public void AboutListsTheVersionsOfTheProgramAndLibrary()
		{
			ArrayList shown = new ArrayList();
			using (MessageBoxes boxes = new MessageBoxes())
			{
				boxes.Answers["CKT_AboutBox"] = form =>
				{
					foreach (Label label in form.Controls.OfType<Label>())
					{
						shown.Add(label.Text);
					}
					MessageBoxes.Click(form, "OK");
				};
				CKT_Application app = new CKT_Application();
				System.Windows.Forms.Menu.MenuItemCollection main = app.theMainMenu.MenuItems;
				// The first entry of the last top-level menu opens the About box.
				main[main.Count - 1].MenuItems[0].PerformClick();
				app.Close();
			}
			// One label must start with the exe's file name and one with the library's, and each
			// must include "Version".
			Assert.Contains(shown.ToArray(), text => ((string)text).StartsWith("RenveNia.exe") && ((string)text).Contains("Version"));
			Assert.Contains(shown.ToArray(), text => ((string)text).StartsWith("RenreVio.dll") && ((string)text).Contains("Version"));
		}

		[Fact]
		public void RecentFileListKeepsItsMaximumAndTheCountKeysStep()
		{
			// The config is edited before the application is built: the maximum drops from 5 to 2,
			// and three entries, /a.KTG to /c.KTG, are added.
			File.WriteAllText(m_Config, m_SavedConfig.Replace("<MaxRecentFileList>5</MaxRecentFileList>", "<MaxRecentFileList>2</MaxRecentFileList>")
				.Replace("</Config>", "<RecentFileList><Location>/a.KTG</Location></RecentFileList><RecentFileList><Location>/b.KTG</Location></RecentFileList><RecentFileList><Location>/c.KTG</Location></RecentFileList></Config>"));
			using (new MessageBoxes())
			{
				CKT_Application app = new CKT_Application();
				// /new.KTG goes first, and the list is cut to the maximum of 2, so only /a.KTG
				// follows.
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
				// The key handler is called directly. '+' steps the count from 2 to 3, and two '-'
				// presses bring it to 1.
				keyPress.Invoke(page, new object[] { count, new KeyPressEventArgs('+') });
				Assert.Equal("3", count.SelectedItem);
				keyPress.Invoke(page, new object[] { count, new KeyPressEventArgs('-') });
				keyPress.Invoke(page, new object[] { count, new KeyPressEventArgs('-') });
				Assert.Equal("1", count.SelectedItem);
				config.Hide();
				app.Close();
			}
		}

		[Fact]
		public void DirectoryExplorerPicksTheFilePath()
		{
			// The explorer handler reads target, and the settings handler changes it between its
			// two clicks, so each click walks to a different path.
			string picked = null, drive = null, target = m_Dir;
			int icons = 0;
			using (MessageBoxes boxes = new MessageBoxes())
			{
				boxes.Answers["CKT_DirExplorer"] = form =>
				{
					TreeView tree = MessageBoxes.Find<TreeView>(form);
					icons = tree.ImageList.Images.Count;
					TreeNode node = tree.Nodes[0];
					// Splitting the absolute path yields an empty first part that matches no
					// child. The walk then descends one folder per part from the first root node.
					foreach (string folder in target.Split(Path.DirectorySeparatorChar))
					{
						foreach (TreeNode child in node.Nodes)
						{
							if (child.Text == folder)
							{
								tree.SelectedNode = child;
								node = child;
								break;
							}
						}
					}
					MessageBoxes.Click(form, "OK");
				};
				CKT_Application app = new CKT_Application();
				// The settings dialog is modal, so all work on it happens in this handler: it runs
				// the explorer twice, then cancels.
				boxes.Answers["CKT_SystemConfiguration"] = form =>
				{
					object page = Field(form, "m_GeneralSettings");
					((Button)Field(page, "btFilePath")).PerformClick();
					picked = ((TextBox)Field(page, "tbFilePath")).Text;
					// The drive node right under the root is the drive's root path.
					target = "/";
					((Button)Field(page, "btFilePath")).PerformClick();
					drive = ((TextBox)Field(page, "tbFilePath")).Text;
					MessageBoxes.Click(form, "Cancel");
				};
				((Form)app.SystemConfig).ShowDialog(app);
				app.Close();
			}
			Assert.Equal(m_Dir, picked);
			Assert.Equal("/", drive);
			Assert.Equal(4, icons);
		}

		[Fact]
		public void RemovedTemplateLeavesTheNewMenuTheListAndTheFileFilter()
		{
			using (new MessageBoxes())
			{
				CKT_Application app = new CKT_Application();
				CKT_DocTemplateList templates = (CKT_DocTemplateList)Field(app, "m_DocTemplateList");
				// The first template in the list comes from the shipped config. Removing it after
				// adding Rack must leave only Rack in the New menu, the list view and the file
				// filter.
				IKT_DocumentTemplate library = (IKT_DocumentTemplate)((ArrayList)Field(templates, "m_DocTemplateList"))[0];
				CKT_DocumentTemplate rack = new CKT_DocumentTemplate();
				rack.Initialise("Rack", "RenreVio.CKT_KTGDocument", null, true, ".RCK", "Rack (*.RCK)| *.RCK");
				app.AddDocumentTemplate(rack);
				app.RemoveDocumentTemplate(library);
				Assert.Equal(new string[] { "Rack" }, Menu(app, KT_AppMenuItem.NewFile).MenuItems.Cast<MenuItem>().Select(item => item.Text).ToArray());
				Assert.Single(((ListView)Field(templates, "lstDocTypes")).Items);
				// With Rack as the only entry, its extension gives index 1.
				Assert.Equal(1, templates.GetIndex(".RCK"));
				Assert.Equal("Rack (*.RCK)| *.RCK", templates.FileFilter);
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
				// Cancel must not write the typed path to config.xml. OK then writes the new
				// FilePath both to SystemConfig and to the file.
				MessageBoxes.Click(config, "Cancel");
				Assert.DoesNotContain("/cancelled", File.ReadAllText(m_Config));
				filePath.Text = m_Dir;
				MessageBoxes.Click(config, "OK");
				Assert.Equal(m_Dir, app.SystemConfig.FilePath);
				Assert.Contains("<FilePath>" + m_Dir + "</FilePath>", File.ReadAllText(m_Config));
				config.Hide();
				app.Close();
			}
		}
	}
}

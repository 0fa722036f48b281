/*
 * Exercises RenreVio's controls by calling their protected input handlers directly, through small
 * subclasses or reflection, instead of sending real input. Each test records the events a control
 * raises and compares their order and values with expected lists. Most tests put the control on a
 * shown Form first, so it has a handle and a size. KeyDown and Protected are helpers for the grid
 * test; Texts lists a menu's item captions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RenreVio;
using RenreVio.Controls.ContextMenus;
using RenreVio.Controls.DataGrids;
using RenreVio.Controls.ListBoxes;
using RenreVio.Controls.Passwords;
using RenreVio.Controls.Rotaries;
using RenreVio.Controls.Sliders;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The controls RenreVio offers to add-ins, driven by keys and mouse events.
	/// </summary>
	public class ControlsTests
	{
		/// <summary>A slider that can be sent keys and mouse events.</summary>
		class Slider : CKT_Slider
		{
			public void Key(Keys key) { OnKeyDown(new KeyEventArgs(key)); }
			/// <summary>
			/// With down true, this sends a press with the given button; otherwise it sends a move
			/// with no button. A drag is therefore one press followed by moves.
			/// </summary>
			public void Mouse(MouseButtons button, int x, int y, bool down)
			{
				MouseEventArgs e = new MouseEventArgs(button, 1, x, y, 0);
				if (down) OnMouseDown(e); else OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
			}
			/// <summary>
			/// Always releases the left button at (0, 0); the release position does not matter to
			/// the checks made after it.
			/// </summary>
			public void Release() { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)); }
		}

		/// <summary>A pot that can be sent keys and mouse events.</summary>
		class Pot : CKT_RotaryPot
		{
			public void Key(Keys key) { OnKeyDown(new KeyEventArgs(key)); }
			public void Mouse(int x, int y, bool down)
			{
				if (down) OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); else OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
			}
		}

		/// <summary>A list box that can be sent command keys.</summary>
		class ListBox : CKT_ColouredListbox
		{
			/// <summary>
			/// Sends the key through the command-key path with an empty message, as the control
			/// would see an arrow key.
			/// </summary>
			public void Key(Keys key) { Message m = new Message(); ProcessCmdKey(ref m, key); }
		}

		/// <summary>A checked list box that can be sent command keys.</summary>
		class CheckedListBox : CKT_ColouredCheckedListBox
		{
			public void Key(Keys key) { Message m = new Message(); ProcessCmdKey(ref m, key); }
		}

		[Fact]
		public void SliderMovesByKeysAndDragAndReportsItsChannel()
		{
			using (Form form = new Form())
			{
				Slider slider = new Slider();
				slider.MaxNumberofClicks = 11;
				slider.ChannelNumber = 3;
				form.Controls.Add(slider);
				form.Show();
				List<string> changes = new List<string>();
				slider.OnSliderValueChanged += value => changes.Add("value " + value);
				slider.OnChannelSliderValueChanged += (value, channel) => changes.Add("channel " + channel + " value " + value);
				// Each change raises the value event and then the channel event. So the first
				// Right, from 0 to 1, gives "value 1" followed by "channel 3 value 1" at index 1.
				// End and another Right then leave the value at its top of 10.
				slider.Key(Keys.Right);
				slider.Key(Keys.End);
				slider.Key(Keys.Right);
				Assert.Equal(10, slider.ClickValue);
				slider.Key(Keys.Down);
				Assert.Equal(5, slider.ClickValue);
				// Pressing at y 40 and moving to y 37 is a 3-pixel upward drag, which raises the
				// value from 5 to 8. Moving far below, to y 100, stops at 0.
				slider.Mouse(MouseButtons.Left, 10, 40, true);
				slider.Mouse(MouseButtons.None, 10, 37, false);
				Assert.Equal(8, slider.ClickValue);
				slider.Mouse(MouseButtons.None, 10, 100, false);
				Assert.Equal(0, slider.ClickValue);
				Assert.Equal("channel 3 value 1", changes[1]);
				// The last entry is the channel event for that same change, so the value event
				// sits one place before it.
				Assert.Equal("value 0", changes[changes.Count - 2]);
			}
		}

		[Fact]
		public void LeftRightSliderDragsAndPutsTheCursorOnItsThumb()
		{
			using (Form form = new Form())
			{
				Slider slider = new Slider();
				slider.SliderDirection = SLIDER_DIRECTION_ID.LEFTRIGHT;
				slider.Bounds = new Rectangle(10, 10, 200, 30);
				slider.Set_Images(new Bitmap(200, 30), new Bitmap(20, 30));
				slider.MaxNumberofClicks = 19;
				form.Controls.Add(slider);
				form.Show();
				// A 9-pixel drag to the right, from x 50 to x 59, gives click value 9 on the
				// 19-click slider.
				slider.Mouse(MouseButtons.Left, 50, 15, true);
				slider.Mouse(MouseButtons.None, 59, 15, false);
				Assert.Equal(9, slider.ClickValue);
				slider.Release();
				// After release, the screen cursor must sit on the thumb. The expected point is
				// given in slider coordinates and converted to screen coordinates.
				Point thumb = slider.PointToScreen(new Point(90 + 10, 15));
				Assert.Equal(thumb.X, Cursor.Position.X);
				Assert.Equal(thumb.Y, Cursor.Position.Y);
			}
		}

		[Fact]
		public void PotMovesByKeysAndDragAndReportsTheAmount()
		{
			using (Form form = new Form())
			{
				Pot pot = new Pot();
				pot.MaxNumberofClicks = 11;
				pot.RotationDirection = ROTARYPOT_ROTATION_ID.UPDOWN_;
				pot.PotIndex = 2;
				form.Controls.Add(pot);
				form.Show();
				List<string> changes = new List<string>();
				pot.OnIndexedPotValueChanged += (index, value) => changes.Add("pot " + index + " value " + value);
				pot.OnPotValueChangedAmount += clicks => changes.Add("amount " + clicks);
				pot.Key(Keys.Right);
				Assert.Equal(1, pot.ClickValue);
				// A 4-pixel upward drag, from y 30 to y 26, moves the up-down pot from 1 to 5. The
				// indexed event carries the new value, and the amount event carries the change of
				// 4.
				pot.Mouse(20, 30, true);
				pot.Mouse(20, 26, false);
				Assert.Equal(5, pot.ClickValue);
				Assert.Equal(new string[] { "pot 2 value 1", "amount 1", "pot 2 value 5", "amount 4" }, changes.ToArray());
				// The context menu's reset reports its amount signed as the keys' are.
				pot.ResetClickValue = 2;
				// The private menu handler is called with a null sender. Resetting from 5 to the
				// reset value of 2 reports -3.
				typeof(CKT_RotaryPot).GetMethod("ResetAll_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pot, new object[] { null, EventArgs.Empty });
				Assert.Equal("amount -3", changes[changes.Count - 1]);
			}
		}

		[Fact]
		public void ListBoxStepsAndReportsItsEnds()
		{
			using (Form form = new Form())
			{
				ListBox list = new ListBox();
				list.Items.AddRange(new object[] { "a", "b" });
				form.Controls.Add(list);
				form.Show();
				List<string> ends = new List<string>();
				list.OnColouredListBox_OffTopOfList += () => ends.Add("top");
				list.OnColouredListBox_OffBottomOfList += () => ends.Add("bottom");
				list.SelectedIndex = 0;
				// Up at index 0 raises the top event and leaves the selection in place; Down then
				// moves to 1. A second Down at the last item raises the bottom event.
				list.Key(Keys.Up);
				list.Key(Keys.Down);
				Assert.Equal(1, list.SelectedIndex);
				list.Key(Keys.Down);
				Assert.Equal(new string[] { "top", "bottom" }, ends.ToArray());

				CheckedListBox checkedList = new CheckedListBox();
				checkedList.Items.AddRange(new object[] { "a", "b" });
				form.Controls.Add(checkedList);
				checkedList.OnColouredListBox_OffTopOfList += () => ends.Add("checked top");
				checkedList.OnColouredListBox_OffBottomOfList += () => ends.Add("checked bottom");
				checkedList.SelectedIndex = 1;
				// On the checked list, Down at the last item raises its bottom event. The first Up
				// moves to 0, and the second Up raises its top event.
				checkedList.Key(Keys.Down);
				checkedList.Key(Keys.Up);
				checkedList.Key(Keys.Up);
				Assert.Equal(0, checkedList.SelectedIndex);
				Assert.Equal(new string[] { "top", "bottom", "checked bottom", "checked top" }, ends.ToArray());
			}
		}

		[Fact]
		public void ContextMenuShowsEachItemSetAndRaisesTheChosenItem()
		{
			CKT_CopyPasteContextMenu menu = new CKT_CopyPasteContextMenu();
			Assert.Equal(new string[] { "Copy", "Paste" }, Texts(menu));
			menu.MenuOptions = MENUOPTIONS.ALL;
			Assert.Equal(new string[] { "Cut", "Copy", "Paste", "Undo", "Redo" }, Texts(menu));
			menu.MenuOptions = MENUOPTIONS.UNDOREDOONLY;
			Assert.Equal(new string[] { "Undo", "Redo" }, Texts(menu));
			menu.MenuOptions = MENUOPTIONS.COPYPASTECUT;
			Assert.Equal(new string[] { "Cut", "Copy", "Paste" }, Texts(menu));
			string clicked = null;
			menu.OnCut_Clicked += () => clicked = "cut";
			// With the cut-copy-paste set, item 0 is Cut, so clicking it raises the cut event.
			menu.MenuItems[0].PerformClick();
			Assert.Equal("cut", clicked);

			// Items are measured in the menu's font, so a larger one makes them wider.
			using (Bitmap canvas = new Bitmap(10, 10))
			using (Graphics graphics = Graphics.FromImage(canvas))
			{
				// Calls MenuItem's protected measure handler on the first item, with a Graphics
				// drawn from a small bitmap, and returns the width the menu assigns.
				Func<int> width = () =>
				{
					MeasureItemEventArgs e = new MeasureItemEventArgs(graphics, 0);
					typeof(MenuItem).GetMethod("OnMeasureItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu.MenuItems[0], new object[] { e });
					return e.ItemWidth;
				};
				int normal = width();
				menu.Font = new Font(FontFamily.GenericSansSerif, 24);
				Assert.True(width() > normal);
			}
		}

		static string[] Texts(Menu menu)
		{
			List<string> texts = new List<string>();
			foreach (MenuItem item in menu.MenuItems)
			{
				texts.Add(item.Text);
			}
			return texts.ToArray();
		}

		[Fact]
		public void NavigationBarSelectsABandAndRunsAnIconsHandler()
		{
			using (Form form = new Form())
			{
				RenreVio.Controls.FastNavBar.CKT_FastNavPanel nav = new RenreVio.Controls.FastNavBar.CKT_FastNavPanel();
				form.Controls.Add(nav);
				nav.Initialize();
				RenreVio.Controls.FastNavBar.CKT_IconPanel first = new RenreVio.Controls.FastNavBar.CKT_IconPanel();
				RenreVio.Controls.FastNavBar.CKT_IconPanel second = new RenreVio.Controls.FastNavBar.CKT_IconPanel();
				nav.AddBand("First", first, Color.Gray, Color.Black);
				nav.AddBand("Second", second, Color.Gray, Color.Black);
				// The selected first band makes room for the second one's button.
				Assert.Equal(nav.Controls[0].Bottom, nav.Controls[1].Top);
				string clicked = null;
				second.AddIcon("Mixer", new Bitmap(32, 32), delegate { clicked = "Mixer"; });
				form.Show();
				List<int> selected = new List<int>();
				nav.OnBandPanelClick += index => selected.Add(index);
				// Clicks the band's button by its text. The selected band changes to 1, and the
				// click event is raised once with that index.
				MessageBoxes.Click(nav, "Second");
				Assert.Equal(1, nav.SelectedBand);
				Assert.Equal(new int[] { 1 }, selected.ToArray());
				Control icon = MessageBoxes.Find<PictureBox>(second);
				// Raises the icon's protected OnClick directly, which must run the handler passed
				// to AddIcon.
				typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(icon, new object[] { EventArgs.Empty });
				Assert.Equal("Mixer", clicked);
			}
		}

		[Fact]
		public void ExampleDeviceGridReportsItsKeysKeepsItsCellsAndPaintsEachRowsPicture()
		{
			using (ExampleAddIn.CKT_ExampleDevice device = new ExampleAddIn.CKT_ExampleDevice())
			{
				device.Show();
				CKT_DataGridEx grid = MessageBoxes.Find<CKT_DataGridEx>(device);
				DataTable channels = (DataTable)grid.DataSource;
				Func<string> status = () => MessageBoxes.Find<Label>(device, label => label.Text.StartsWith("Grid")).Text;
				// Each of these keys, handed to the grid as a key-down, writes "Grid key" and the
				// key's name to the status label.
				foreach (Keys key in new Keys[] { Keys.Space, Keys.Up, Keys.Down, Keys.Tab, Keys.Enter })
				{
					KeyDown(grid, key);
					Assert.Equal("Grid key " + key, status());
				}
				// Left is not reported, so the label still shows the last key reported, Enter.
				KeyDown(grid, Keys.Left);
				Assert.Equal("Grid key Enter", status());
				// Shift+Tab goes through the command-key path and gets a status line of its own.
				Protected(grid, "ProcessCmdKey").Invoke(grid, new object[] { new Message(), Keys.Tab | Keys.Shift });
				Assert.Equal("Grid: Reverse tab", status());

				// Click the name cell, put text into its column's edit box as typing would, and move on.
				Rectangle name = grid.GetCellBounds(0, 0);
				MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, name.X + name.Width / 2, name.Y + name.Height / 2, 0);
				Protected(grid, "OnMouseDown").Invoke(grid, new object[] { click });
				Protected(grid, "OnMouseUp").Invoke(grid, new object[] { click });
				((DataGridTextBoxColumn)grid.TableStyles[0].GridColumnStyles["Name"]).TextBox.Text = "typed";
				grid.CurrentCell = new DataGridCell(1, 0);
				// Text put into the edit box without key presses does not reach the row, so moving
				// to the next cell leaves the name at "Input 1".
				Assert.Equal("Input 1", channels.Rows[0]["Name"]);

				using (Bitmap painted = new Bitmap(grid.Width, grid.Height))
				{
					grid.DrawToBitmap(painted, new Rectangle(Point.Empty, grid.Size));
					// Samples the centre pixel of column 2 in each row of the painted grid. Row 1,
					// which is muted, must differ from row 0, while rows 0 and 2 must match.
					Func<int, Color> picture = row =>
					{
						Rectangle cell = grid.GetCellBounds(row, 2);
						return painted.GetPixel(cell.X + cell.Width / 2, cell.Y + cell.Height / 2);
					};
					Assert.True((bool)channels.Rows[1]["Mute"]);
					Assert.NotEqual(picture(0), picture(1));
					Assert.Equal(picture(0), picture(2));
				}
			}
		}

		/// <summary>A key pressed while the control has the focus, as the message loop hands it on.</summary>
		static void KeyDown(Control control, Keys key)
		{
			// 0x100 is WM_KEYDOWN. Reading Handle creates the window if it does not exist yet.
			// PreProcessMessage then passes the key on as the message loop would.
			Message down = Message.Create(control.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
			control.PreProcessMessage(ref down);
		}

		static MethodInfo Protected(Control control, string name)
		{
			// Looks the method up on the control's runtime type, so it finds protected members
			// that the type or its bases declare.
			return control.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
		}

		[Fact]
		public void PasswordDialogAcceptsOnlyTwoEqualEntries()
		{
			List<DialogResult> results = new List<DialogResult>();
			using (MessageBoxes boxes = new MessageBoxes())
			using (CKT_ChangePassWord dialog = new CKT_ChangePassWord())
			{
				// Uses the first two text boxes in the dialog's control order. Each pair is
				// entered and OK is clicked, and the dialog's result is recorded after each click.
				boxes.Answers["CKT_ChangePassWord"] = form =>
				{
					List<TextBox> entries = new List<TextBox>();
					foreach (Control control in form.Controls)
					{
						if (control is TextBox) entries.Add((TextBox)control);
					}
					foreach (string[] pair in new string[][] { new string[] { "one", "two" }, new string[] { "", "" }, new string[] { "same", "same" } })
					{
						entries[0].Text = pair[0];
						entries[1].Text = pair[1];
						MessageBoxes.Click(form, "OK");
						results.Add(form.DialogResult);
					}
				};
				// A mismatched pair leaves the result at None and shows the mismatch box. An empty
				// pair also leaves it at None. Only the equal pair closes the dialog with OK.
				Assert.Equal(DialogResult.OK, dialog.ShowDialog());
				Assert.Equal("same", dialog.NewPassword);
				Assert.Contains("Password Mismatch", boxes.Shown);
			}
			Assert.Equal(new DialogResult[] { DialogResult.None, DialogResult.None, DialogResult.OK }, results.ToArray());
		}

		[Fact]
		public void MessageBoxSizesToItsText()
		{
			using (CKT_ZMessageBox small = new CKT_ZMessageBox(KT_ErrorSeverity.ID_INFORMATION, "One line", "Title"))
			using (CKT_ZMessageBox large = new CKT_ZMessageBox(KT_ErrorSeverity.ID_INFORMATION, "One line\na second line that is a good deal longer than the first\nthird", "Title"))
			{
				// Three lines, one of them long, make the box both taller and wider than a single
				// short line.
				Assert.True(large.Height > small.Height);
				Assert.True(large.Width > small.Width);
				Assert.Equal("Title", large.Text);
			}
		}

		[Fact]
		public void MonitorRaisesLevelAndClipChanges()
		{
			CKT_Monitor monitor = new CKT_Monitor();
			List<string> changes = new List<string>();
			monitor.OnLevelChanged += level => changes.Add("level " + level);
			monitor.OnClipChanged += clip => changes.Add("clip " + clip);
			// Setting 5 twice raises one event, and setting 0 twice raises two. Setting Clip to
			// true twice raises one event.
			monitor.Level = 5;
			monitor.Level = 5;
			monitor.Level = 0;
			monitor.Level = 0;
			monitor.Clip = true;
			monitor.Clip = true;
			Assert.Equal(new string[] { "level 5", "level 0", "level 0", "clip True" }, changes.ToArray());
		}

		[Fact]
		public void FrequencyConvertsBothWaysAndRangesClamp()
		{
			// The scale runs from 20 Hz at value 0 to 20000 Hz at value 210. A frequency above the
			// top, such as 25000, maps to 210.
			Assert.Equal(20.0f, CKT_Frequency.ConvertValueToFrequency(0));
			Assert.Equal(20000.0f, CKT_Frequency.ConvertValueToFrequency(210));
			Assert.Equal(210, CKT_Frequency.ConvertFrequencyToValue(25000.0f));
			int value = CKT_Frequency.ConvertFrequencyToValue(10000.0f);
			Assert.Equal(10000.0f, CKT_Frequency.ConvertValueToFrequency(value));
			// 10000 Hz maps to a value that converts back exactly, and 9999 Hz falls one value
			// below it.
			Assert.Equal(value - 1, CKT_Frequency.ConvertFrequencyToValue(9999.0f));

			short level = 12;
			// InRange returns false for a value outside the bounds and moves it, through ref, to
			// the nearer bound: 12 becomes 10 and -1.5 becomes 0.
			Assert.False(CKT_Ranges.InRange(ref level, (short)0, (short)10));
			Assert.Equal(10, level);
			int inside = 5;
			Assert.True(CKT_Ranges.InRange(ref inside, 0, 10));
			float below = -1.5f;
			Assert.False(CKT_Ranges.InRange(ref below, 0.0f, 1.0f));
			Assert.Equal(0.0f, below);
		}
	}
}

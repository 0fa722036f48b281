/*
 * Builds the example device window, with a level spinner and a demonstration of the library
 * controls, each wired to a shared status label. The device accepts only the example serial comms
 * type. Dirty checking compares the spinner with m_SavedLevel, and ReadXML and WriteXML both reset
 * that baseline, so a device that was just loaded or saved reads clean. WriteXML puts the device
 * type element before the ExampleDevice element. ReadXML expects to be called with the reader
 * already past that type and sitting on ExampleDevice.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using RenreVio;
using RenreVio.Controls.ContextMenus;
using RenreVio.Controls.DataGrids;
using RenreVio.Controls.FastNavBar;
using RenreVio.Controls.ListBoxes;
using RenreVio.Controls.Passwords;
using RenreVio.Controls.Rotaries;
using RenreVio.Controls.Sliders;

namespace ExampleAddIn
{
	/// <summary>
	/// The example device: a window holding one level, saved with the document together with
	/// the port the unit is assigned to and the window's place.
	/// </summary>
	public class CKT_ExampleDevice : CKT_SceneManagerBase
	{
		public const string DEVICE_TYPE_NAME = "Example Device";
		public const int MAX_INSTANCES = 4;
		private NumericUpDown m_nudLevel = new NumericUpDown();
		/// <summary>
		/// Holds the level last read or written, which is the baseline CheckIfDirty compares
		/// against.
		/// </summary>
		private decimal m_SavedLevel = 0;
		/// <summary>
		/// Keeps the window's placement, saved and read inside the ExampleDevice element.
		/// </summary>
		private CKT_FormState m_FormState;

		public CKT_ExampleDevice()
		{
			// Uses the same values as the type the add-in registers, but is a separate instance.
			DeviceType = new CKT_DeviceType(DEVICE_TYPE_NAME, "ExampleAddIn.CKT_ExampleDevice", true, MAX_INSTANCES);
			UnitName = "Unit";
			DevicePortConfiguration.DeviceType = DEVICE_TYPE_NAME;
			DevicePortConfiguration.UnitName = UnitName;
			// The only name listed matches CKT_ExampleSerialType.TYPE_NAME, the type the comms
			// add-in registers. The list holds names, not type objects.
			DevicePortConfiguration.CommsDeviceTypes = new ArrayList(new string[] { CKT_ExampleSerialType.TYPE_NAME });
			Text = DEVICE_TYPE_NAME;
			Label lblLevel = new Label();
			lblLevel.Text = "Level";
			lblLevel.Location = new Point(8, 12);
			lblLevel.Size = new Size(60, 20);
			m_nudLevel.Location = new Point(72, 10);
			Controls.Add(lblLevel);
			Controls.Add(m_nudLevel);
			m_FormState = new CKT_FormState(this);
			AddLibraryControls();
			UpdateMenuItems();
		}

		/// <summary>
		/// The library's controls, each wired to show its last event in the window's status line.
		/// </summary>
		private void AddLibraryControls()
		{
			// The window is enlarged to fit the demo controls. The grid reaches x 630 (380 + 250)
			// and the status label sits at y 300, both inside 640 x 330.
			ClientSize = new Size(640, 330);
			Label status = new Label();
			status.Location = new Point(8, 300);
			status.Size = new Size(460, 20);
			CKT_Monitor monitor = new CKT_Monitor();
			// Every handler below writes to this one label, so it shows only the most recent
			// event.
			monitor.OnLevelChanged += delegate(int level) { status.Text = "Monitor level " + level; };
			monitor.OnClipChanged += delegate(bool clip) { status.Text = "Monitor clip " + clip; };

			CKT_Slider slider = new CKT_Slider();
			slider.Bounds = new Rectangle(8, 40, 40, 200);
			slider.Set_Images(Filled(40, 200, Color.Silver), Filled(40, 20, Color.DimGray));
			slider.MaxNumberofClicks = 211;
			slider.OnSliderValueChanged += delegate(int value) { status.Text = "Slider " + value + ": " + CKT_Frequency.ConvertValueToFrequency(value) + " Hz"; };

			CKT_RotaryPot pot = new CKT_RotaryPot();
			pot.Location = new Point(60, 40);
			pot.Background = Filled(52, 53, Color.Silver);
			pot.MaxNumberofClicks = 101;
			pot.RotationDirection = ROTARYPOT_ROTATION_ID.UPDOWN_;
			// The pot drives the monitor. A value of 91 sets Clip true, while 90 leaves it false.
			pot.OnPotValueChanged += delegate(int value) { monitor.Level = value; monitor.Clip = 90 < value; };

			CKT_ColouredListbox list = new CKT_ColouredListbox();
			list.Bounds = new Rectangle(130, 40, 100, 80);
			list.Items.AddRange(new object[] { "Scene 1", "Scene 2", "Scene 3" });
			list.OnColouredListBox_OffTopOfList += delegate { status.Text = "List: off the top"; };
			list.OnColouredListBox_OffBottomOfList += delegate { status.Text = "List: off the bottom"; };

			CKT_ColouredCheckedListBox checkedList = new CKT_ColouredCheckedListBox();
			checkedList.Bounds = new Rectangle(130, 130, 100, 80);
			checkedList.Items.AddRange(new object[] { "Mute 1", "Mute 2" });
			checkedList.OnColouredListBox_OffTopOfList += delegate { status.Text = "Checked list: off the top"; };
			checkedList.OnColouredListBox_OffBottomOfList += delegate { status.Text = "Checked list: off the bottom"; };

			TextBox notes = new TextBox();
			notes.Bounds = new Rectangle(130, 220, 100, 20);
			CKT_CopyPasteContextMenu menu = new CKT_CopyPasteContextMenu();
			menu.MenuOptions = MENUOPTIONS.ALL;
			menu.OnCopy_Clicked += delegate { notes.Copy(); status.Text = "Copied"; };
			menu.OnPaste_Clicked += delegate { notes.Paste(); status.Text = "Pasted"; };
			menu.OnCut_Clicked += delegate { notes.Cut(); status.Text = "Cut"; };
			menu.OnUndo_Clicked += delegate { notes.Undo(); status.Text = "Undone"; };
			menu.OnRedo_Clicked += delegate { status.Text = "Redo"; };
			notes.ContextMenu = menu;

			Panel navHost = new Panel();
			navHost.Bounds = new Rectangle(250, 40, 120, 200);
			CKT_FastNavPanel nav = new CKT_FastNavPanel();
			// The nav panel sits in its own 120 x 200 host, so filling the dock sizes it to that
			// host rather than the whole window.
			navHost.Controls.Add(nav);
			nav.Dock = DockStyle.Fill;
			nav.Initialize();
			CKT_IconPanel icons = new CKT_IconPanel();
			nav.AddBand("Tools", icons, Color.LightGray, Color.Black);
			nav.OnBandPanelClick += delegate(int band) { status.Text = "Band " + band; };
			icons.AddIcon("Password", new Bitmap(32, 32), delegate
			{
				using (CKT_ChangePassWord password = new CKT_ChangePassWord())
				{
					// Only an OK result counts as a change; any other way of closing reports the
					// password unchanged.
					status.Text = (DialogResult.OK == password.ShowDialog(this)) ? "Password changed" : "Password unchanged";
				}
			});
			icons.AddIcon("Firmware", new Bitmap(32, 32), delegate
			{
				using (RenreVio.FirmwareUpgrade.CKT_FirmwareUpgrade firmware = new RenreVio.FirmwareUpgrade.CKT_FirmwareUpgrade(theApplication))
				{
					firmware.ShowDialog(this);
				}
			});
			icons.AddIcon("Message", new Bitmap(32, 32), delegate
			{
				// The lambda captures pot and slider, so the message shows their values at the
				// time of the click, not when the icon was added.
				using (CKT_ZMessageBox box = new CKT_ZMessageBox(KT_ErrorSeverity.ID_INFORMATION, "Level " + pot.ClickValue + "\nSlider " + slider.ClickValue, DEVICE_TYPE_NAME))
				{
					box.ShowDialog(this);
				}
			});

			DataTable channels = new DataTable("Channels");
			channels.Columns.Add("Name", typeof(string));
			channels.Columns.Add("Mute", typeof(bool));
			// The picture column needs a mapping of its own; it shows the mute flag.
			channels.Columns.Add("State", typeof(bool), "Mute");
			// Rows supply only Name and Mute. State is computed from Mute by the column
			// expression, so "Input 2" shows State true.
			channels.Rows.Add("Input 1", false);
			channels.Rows.Add("Input 2", true);
			channels.Rows.Add("Output", false);
			ImageList muteImages = new ImageList();
			muteImages.Images.Add(Filled(16, 16, Color.LimeGreen));
			muteImages.Images.Add(Filled(16, 16, Color.Red));
			DataGridTableStyle channelStyle = new DataGridTableStyle();
			// The style's MappingName must equal the table name "Channels" for the grid to apply
			// it to that table.
			channelStyle.MappingName = channels.TableName;
			CKT_DataGridColumn_NoEditTextBox nameColumn = new CKT_DataGridColumn_NoEditTextBox();
			nameColumn.MappingName = "Name";
			nameColumn.HeaderText = "Channel";
			CKT_DataGridNoEditBoolColumn muteColumn = new CKT_DataGridNoEditBoolColumn();
			muteColumn.MappingName = "Mute";
			muteColumn.HeaderText = "Mute";
			// Picks an image index per row from the DataView, so it follows the grid's current
			// view. Mute true gives index 1 (red) and false gives 0 (green), matching the order of
			// the images added above.
			CKT_DataGridImageColumn pictureColumn = new CKT_DataGridImageColumn(muteImages, delegate(int row) { return (bool)channels.DefaultView[row]["Mute"] ? 1 : 0; });
			pictureColumn.MappingName = "State";
			pictureColumn.HeaderText = "State";
			pictureColumn.Width = 40;
			channelStyle.GridColumnStyles.AddRange(new DataGridColumnStyle[] { nameColumn, muteColumn, pictureColumn });
			CKT_DataGridEx grid = new CKT_DataGridEx();
			grid.Bounds = new Rectangle(380, 40, 250, 120);
			grid.TableStyles.Add(channelStyle);
			grid.DataSource = channels;
			grid.OnInterestingKeysPressed += delegate(Keys key) { status.Text = "Grid key " + key; };
			grid.OnReverseTab += delegate { status.Text = "Grid: Reverse tab"; };

			Controls.AddRange(new Control[] { status, slider, pot, list, checkedList, notes, navHost, grid });
		}

		/// <summary>
		/// A plain bitmap of one colour, standing in for the controls' artwork.
		/// </summary>
		private static Bitmap Filled(int Width, int Height, Color Colour)
		{
			// The caller owns the returned bitmap; only the Graphics used to fill it is disposed
			// here.
			Bitmap image = new Bitmap(Width, Height);
			using (Graphics g = Graphics.FromImage(image))
			{
				g.Clear(Colour);
			}
			return image;
		}

		/// <summary>
		/// The device's state.
		/// </summary>
		public decimal Level
		{
			// Setting a value outside the spinner's Minimum and Maximum throws, as NumericUpDown
			// does.
			get { return m_nudLevel.Value; }
			set { m_nudLevel.Value = value; }
		}

		protected override bool CheckIfDirty()
		{
			// The device is dirty if the base reports it so, or if the spinner has moved since the
			// last read or write.
			return base.CheckIfDirty() || m_SavedLevel != m_nudLevel.Value;
		}

		/// <summary>
		/// Reads the ExampleDevice element that follows the device type and the window state in
		/// it, leaving the reader on its end tag.
		/// </summary>
		public override bool ReadXML(XmlReader xmlFileReader)
		{
			if (!xmlFileReader.IsStartElement("ExampleDevice"))
			{
				// The reader is left where it is, and the caller sees false.
				return false;
			}
			// Parsing uses the current culture, as WriteXML's ToString does. A missing Level
			// attribute makes Parse throw.
			m_SavedLevel = decimal.Parse(xmlFileReader.GetAttribute("Level"));
			m_nudLevel.Value = m_SavedLevel;
			DevicePortConfiguration.AssignedPort = xmlFileReader.GetAttribute("Port");
			// Moves from the start tag to the first content, which WriteXML writes as the form
			// state.
			xmlFileReader.Read();
			return m_FormState.ReadXML(xmlFileReader);
		}

		/// <summary>
		/// Writes the device type, then the level, the assigned port and the window state.
		/// </summary>
		public override bool WriteXML(XmlWriter xmlFileWriter)
		{
			((IKT_XMLPersist)DeviceType).WriteXML(xmlFileWriter);
			xmlFileWriter.WriteStartElement("ExampleDevice");
			xmlFileWriter.WriteAttributeString("Level", m_nudLevel.Value.ToString());
			xmlFileWriter.WriteAttributeString("Port", DevicePortConfiguration.AssignedPort);
			m_FormState.WriteXML(xmlFileWriter);
			// A full end tag is always written, so the element never collapses to an empty one and
			// ReadXML's Read lands inside it.
			xmlFileWriter.WriteFullEndElement();
			// Resets the baseline only after everything is written, so the device reads clean
			// again.
			m_SavedLevel = m_nudLevel.Value;
			IsDirty = false;
			return true;
		}
	}
}

/*
 * Exercises library classes directly, without the host program. Most serialisation checks follow
 * the same path: build an object, write it with Write into an XML string, then feed that string
 * through Reader into a fresh object. Calls that can show a message box run inside MessageBoxes,
 * whose timer answers the box and records its title instead of blocking. The discovery test pairs
 * the enumerator with a socket on a background thread that answers one query.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using RenreVio;
using RenreVio.Comms;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The library's jobs that need no host application.
	/// </summary>
	public class RenreVioTests
	{
		/// <summary>A business object that saves its bytes into the stream it is given.</summary>
		class PersistedObject : IPersistStream
		{
			public byte[] Data = new byte[0];
			public void GetClassID(out Guid pClassID) { pClassID = Guid.Empty; }
			public int IsDirty() { return 0; }
			public void Load(UCOMIStream pStm)
			{
				// Load reads up to 64 bytes and drops every zero byte. Test data must therefore
				// contain no zeros and fit in 64 bytes to compare equal after a round trip; { 1,
				// 2, 3, 250 } does.
				byte[] buffer = new byte[64];
				pStm.Read(buffer, buffer.Length, IntPtr.Zero);
				Data = Array.FindAll(buffer, b => b != 0);
			}
			/// <summary>
			/// Save writes exactly Data.Length bytes, and GetSizeMax reports the same count.
			/// </summary>
			public void Save(UCOMIStream pStm, int fClearDirty) { pStm.Write(Data, Data.Length, IntPtr.Zero); }
			public void GetSizeMax(out long pcbSize) { pcbSize = Data.Length; }
		}

		static string Write(IKT_XMLPersist item)
		{
			StringWriter text = new StringWriter();
			XmlTextWriter writer = new XmlTextWriter(text);
			Assert.True(item.WriteXML(writer));
			// Flush pushes the writer's buffered output into the StringWriter before its text is
			// taken.
			writer.Flush();
			return text.ToString();
		}

		static XmlReader Reader(string xml)
		{
			XmlTextReader reader = new XmlTextReader(new StringReader(xml));
			// Read moves onto the first node. Write emits no XML declaration, so that node is the
			// item's own element, where ReadXML expects to start.
			reader.Read();
			return reader;
		}

		[Fact]
		public void UnitNumbersAreHandedOutReturnedAndSwapped()
		{
			CKT_UnitNumberGenerator numbers = new CKT_UnitNumberGenerator();
			// Numbers are handed out from 1 upward, and 32 is reported as the last free one.
			Assert.Equal(1, numbers.GetNextFreeUnitNumber());
			Assert.Equal(2, numbers.GetNextFreeUnitNumber());
			Assert.Equal(32, numbers.GetLastFreeUnitNumber());
			// A returned number is kept in UnusedUnitNumbers as a string, and the slot after it
			// stays null.
			numbers.ReturnUnitNumber = 1;
			Assert.Equal("1", numbers.UnusedUnitNumbers[0]);
			Assert.Null(numbers.UnusedUnitNumbers[1]);
			// 2 cannot be swapped to 32 but can be swapped to 5. The following lookups then count
			// from a given start value: 6 after 5, and 5 before 6.
			Assert.False(numbers.SwapUnitNumber(2, 32));
			Assert.True(numbers.SwapUnitNumber(2, 5));
			Assert.Equal(6, numbers.GetNextFreeUnitNumber(5));
			Assert.Equal(5, numbers.GetPreviousFreeUnitNumber(6));
			// Thirty more requests use up the numbers, after which a request returns -1.
			for (int i = 0; i < 30; i++)
			{
				numbers.GetNextFreeUnitNumber();
			}
			Assert.Equal(-1, numbers.GetNextFreeUnitNumber());
		}

		[Fact]
		public void ErrorsAreLoggedUpToTheLoggingLevel()
		{
			string dir = Path.Combine(Path.GetTempPath(), "ktlog" + Guid.NewGuid().ToString("N"));
			// With MONO_EVENTLOG_TYPE set to "local:" plus a folder, mono's EventLog writes
			// entries as files under that folder, which the test reads back.
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + dir);
			// At the success-audit level, a success audit is written but a failure audit is not.
			// Setting Logging to 0 then stops all writing.
			CKT_ErrorObject.Logging = (int)KT_ErrorSeverity.ID_SUCCESSAUDIT;
			CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_SUCCESSAUDIT, "logged audit", "Test");
			CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_FAILUREAUDIT, "dropped audit", "Test");
			CKT_ErrorObject.Logging = 0;
			CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_SUCCESSAUDIT, "logging off", "Test");
			StringBuilder logged = new StringBuilder();
			foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
			{
				logged.Append(File.ReadAllText(file));
			}
			Assert.Contains("logged audit", logged.ToString());
			Assert.DoesNotContain("dropped audit", logged.ToString());
			Assert.DoesNotContain("logging off", logged.ToString());
			Assert.Equal(KT_ErrorSeverity.ID_ERROR, KT_ErrorSeverity.ID_ERROR);
		}

		[Fact]
		public void BusinessObjectRoundTripsWithItsChecksum()
		{
			PersistedObject saved = new PersistedObject();
			saved.Data = new byte[] { 1, 2, 3, 250 };
			string xml = Write(new CKT_PersistCOMObject(saved));
			Assert.Contains("BusinessLayer", xml);

			PersistedObject loaded = new PersistedObject();
			Assert.True(new CKT_PersistCOMObject(loaded).ReadXML(Reader(xml)));
			Assert.Equal(saved.Data, loaded.Data);

			using (MessageBoxes boxes = new MessageBoxes())
			{
				// The Base64 text of the four saved bytes is swapped for four other bytes. The XML
				// stays well formed but no longer matches its checksum, so ReadXML fails and shows
				// a box titled "Read File".
				string corrupted = xml.Replace(Convert.ToBase64String(saved.Data), Convert.ToBase64String(new byte[] { 9, 9, 9, 9 }));
				Assert.False(new CKT_PersistCOMObject(new PersistedObject()).ReadXML(Reader(corrupted)));
				Assert.Contains("Read File", boxes.Shown);
			}

			// A second COMData holds only its own bytes, and a COM client gets the counts and the
			// position it asks for.
			CKT_UCOMISTREAMImpl stream = new CKT_UCOMISTREAMImpl();
			// A second assignment must replace the bytes rather than append to them, leaving only
			// { 4 }.
			stream.COMData = new byte[] { 1, 2, 3 };
			stream.COMData = new byte[] { 4 };
			Assert.Equal(new byte[] { 4 }, stream.COMData);
			IntPtr count = Marshal.AllocHGlobal(8);
			try
			{
				// Each result slot is primed with -1, so a count the stream never wrote would show
				// up.
				Marshal.WriteInt64(count, -1);
				// Origin 2 is seek-from-end in the IStream convention, so the new position
				// reported is 1, the stream's length.
				stream.Seek(0, 2, count);
				Assert.Equal(1L, Marshal.ReadInt64(count));
				Marshal.WriteInt64(count, -1);
				// Writing two bytes at position 1 reports 2 written and leaves { 4, 5, 6 }.
				stream.Write(new byte[] { 5, 6 }, 2, count);
				Assert.Equal(2, Marshal.ReadInt32(count));
				stream.Seek(0, 0, IntPtr.Zero);
				Marshal.WriteInt64(count, -1);
				// After seeking to the start with origin 0, a request for 8 bytes reports only the
				// 3 available.
				stream.Read(new byte[8], 8, count);
				Assert.Equal(3, Marshal.ReadInt32(count));
			}
			finally
			{
				Marshal.FreeHGlobal(count);
			}
		}

		[Fact]
		public void FormStateFollowsTheFormAndIsRestored()
		{
			using (Form form = new Form())
			{
				form.StartPosition = FormStartPosition.Manual;
				form.Bounds = new Rectangle(10, 20, 300, 200);
				CKT_FormState state = new CKT_FormState(form);
				form.Show();
				// The state is attached before Show, but the bounds written are the ones set
				// afterwards, so it follows the form up to the moment of writing.
				form.Bounds = new Rectangle(40, 50, 320, 240);
				string xml = Write(state);
				// Setting no parent lets the form go.
				state.Parent = null;

				using (Form other = new Form())
				{
					other.StartPosition = FormStartPosition.Manual;
					CKT_FormState otherState = new CKT_FormState(other);
					// Manual start position keeps the other form where its bounds put it. The read
					// bounds reach the form only after UpdateParent.
					Assert.True(otherState.ReadXML(Reader(xml)));
					otherState.UpdateParent();
					Assert.Equal(new Rectangle(40, 50, 320, 240), other.Bounds);
				}
			}
		}

		/// <summary>A configuration dialog with two pages, one under a parent node.</summary>
		class ConfigDialog : CKT_ConfigBase
		{
			public CKT_ConfigPageBase First = new CKT_ConfigPageBase();
			public CKT_ConfigPageBase Second = new CKT_ConfigPageBase();
			public TreeNode Parent = new TreeNode("Parent");
			public TreeNode Other = new TreeNode("Other");

			/// <summary>
			/// First hangs under a child of Parent, and Second under a top-level node. The dialog
			/// must therefore find a page both on a node's own Tag and below a node without one.
			/// </summary>
			public ConfigDialog()
			{
				TreeNode child = new TreeNode("Child");
				child.Tag = First;
				Parent.Nodes.Add(child);
				Other.Tag = Second;
				m_treeConfig.Nodes.Add(Parent);
				m_treeConfig.Nodes.Add(Other);
			}

			public void Select(TreeNode node)
			{
				m_treeConfig.SelectedNode = node;
			}
		}

		[Fact]
		public void ConfigDialogShowsThePageOfTheSelectedNode()
		{
			using (ConfigDialog dialog = new ConfigDialog())
			{
				dialog.Show();
				dialog.Select(dialog.Other);
				// Selecting a node puts its page on the dialog and shows it. Selecting Parent,
				// which has no Tag, still places First, its child's page.
				Assert.Same(dialog, dialog.Second.Parent);
				Assert.True(dialog.Second.Visible);
				dialog.Select(dialog.Parent);
				Assert.Same(dialog, dialog.First.Parent);
			}
		}

		[Fact]
		public void PortConfigurationsKeepTheirTypesWhenSetAgain()
		{
			CKT_DevicePortConfiguration config = new CKT_DevicePortConfiguration();
			config.CommsDeviceTypes.Add("Example Serial");
			// Assigning the list to itself must keep its single entry rather than clearing it
			// before copying.
			config.CommsDeviceTypes = config.CommsDeviceTypes;
			Assert.Equal(new object[] { "Example Serial" }, config.CommsDeviceTypes.ToArray());

			CKT_DevicePortConfiguration2 managed = new CKT_DevicePortConfiguration2();
			// After null, setting the same list twice must leave one entry, not a duplicate.
			managed.CommsDeviceTypes = null;
			managed.CommsDeviceTypes = config.CommsDeviceTypes;
			managed.CommsDeviceTypes = config.CommsDeviceTypes;
			Assert.Single(managed.CommsDeviceTypes);
		}

		[Fact]
		public void CharacterTestsNeedEveryCharacterToMatch()
		{
			// IsNumeric also takes a non-string value, here an int. A string fails if any
			// character does not match.
			Assert.True(RenreVio.UtilityClasses.CKT_Character.IsNumeric(42));
			Assert.False(RenreVio.UtilityClasses.CKT_Character.IsNumeric("a1"));
			Assert.True(RenreVio.UtilityClasses.CKT_Character.IsAlpha("Rack"));
			Assert.False(RenreVio.UtilityClasses.CKT_Character.IsAlpha("1a"));
		}

		[Fact]
		public void ComPortsAreTheSerialDevicesOfThisMachine()
		{
			ArrayList ports = new ArrayList();
			new CKT_COMPortEnumerator(null).ListofAvailableComPorts(ports);
			ArrayList expected = new ArrayList();
			// ttyS0 maps to "COM 1" and ttyS31 to "COM 32", in ascending order, so the enumerator
			// must list only existing devices, in that order.
			for (int n = 1; n <= 32; n++)
			{
				if (File.Exists("/dev/ttyS" + (n - 1)))
				{
					expected.Add("COM " + n);
				}
			}
			Assert.Equal(expected, ports);
		}

		[Fact]
		public void EthernetDiscoveryFindsAUnitOnLoopback()
		{
			using (UdpClient unit = new UdpClient(new IPEndPoint(IPAddress.Any, 30718)))
			{
				Thread responder = new Thread(() =>
				{
					try
					{
						IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
						byte[] query = unit.Receive(ref from);
						// Only a four-byte query whose last byte is 0xF8 gets the four-byte reply
						// ending in 0xF9.
						if (query.Length == 4 && query[3] == 0xF8)
						{
							unit.Send(new byte[] { 0, 0, 0, 0xF9 }, 4, from);
						}
					}
					catch (SocketException)
					{
					}
				});
				responder.Start();
				// Discovery must happen in the constructor, because the socket closes before
				// GetPortList is called. Closing it also ends a Receive that got nothing; the
				// SocketException is swallowed, so Join cannot hang.
				CKT_EthernetPortEnumerator enumerator = new CKT_EthernetPortEnumerator(null);
				unit.Close();
				responder.Join();
				Assert.Contains((object)"127.0.0.1", enumerator.GetPortList(false).ToArray());
			}
		}
	}
}

using System;
using System.Windows.Forms;
using System.Xml;

namespace RenreVio
{
	///<summary>
	/// Class to manage the state of system Form classes
	///</summary>
	///<remarks>
	/// Monitors events for the Form class. 
	/// Maintains internal state of the Form and reads/writes it as XML.
	/// </remarks>
	[Serializable]
	public class CKT_FormState  : IKT_XMLPersist
	{
		/// <summary>
		/// Version history! DON'T alter without checking documentation
		///		6th May 2004 Version 1 Created
		/// </summary>
		private const int m_ClassVersion = 1;

		//! Monitored form
		private Form	m_Parent;

		///Internal state which should monitor:
		///Maximized, Minimized, normalboundary
		/// normalBoundary left, normalBoundary bottom
		private int m_normalLeft;
		/// <summary>
		/// Hold the last Normal-state bounds, so a maximised or minimised form still saves its
		/// restore size.
		/// </summary>
		private int m_normalTop;
		private int m_normalWidth;
		private int m_normalHeight;
		private FormWindowState m_windowState;
		private bool m_Visible;

		/// <summary>
		/// Deserializing flag stops events messing up stored data when deserializing
		/// </summary>
		private bool m_bDeserializing;

		///<summary>
		///	Standard ctor. can deserialise
		///</summary>
		public CKT_FormState()
		{
			m_Parent = null;
			m_bDeserializing = false;
		}
		///<summary>
		///	Create with attached system form class.
		///</summary>
		///<param name="Parent">System form</param>
		///<seealso cref="Form"/>
		public CKT_FormState(Form Parent)
		{
			m_Parent = Parent;

			// Taken at attach time, even if the form is not in the Normal state.
			m_normalWidth = m_Parent.Width;
			m_normalHeight = m_Parent.Height;
			m_windowState = m_Parent.WindowState;
			m_normalLeft = m_Parent.Left;
			m_normalTop = m_Parent.Top;
			m_Visible = m_Parent.Visible;

			// Not undone here; the Parent setter or OnClosing must unsubscribe.
			SubscribeFormEvents();
			m_bDeserializing = false;
		}
		///<summary>
		///	User is responsible for unsubscribing from previous form classes
		///</summary>
		private void SubscribeFormEvents()
		{
			// VisibleChanged is tracked too, so the saved state follows Show and Hide.
			m_Parent.Closing +=new System.ComponentModel.CancelEventHandler(this.OnClosing);
			m_Parent.Resize += new System.EventHandler(this.OnResize);
			m_Parent.Move += new System.EventHandler(this.OnMove);
			m_Parent.VisibleChanged+=new EventHandler(this.onVisibleChanged);
		}	
		///<summary>
		///	Handles unsubscribing the monitored form events from internal event handlers
		///</summary>
		///<remarks>Alwasys unsubscribe</remarks>
		private void UnSubscribeFormEvents()
		{
			// Removing a fresh delegate works because delegate equality compares the target and
			// method.
			m_Parent.Closing -=new System.ComponentModel.CancelEventHandler(this.OnClosing);
			m_Parent.Resize -= new System.EventHandler(this.OnResize);
			m_Parent.Move -= new System.EventHandler(this.OnMove);
			m_Parent.VisibleChanged-=new EventHandler(this.onVisibleChanged);
		}
		///<summary>
		///	 Set the State to monitor
		///</summary>
		///<remarks>Handles releasing Monitored component so that pointers can truly go null</remarks>
		public Form Parent
		{
			set
			{
				if( null != m_Parent)
				{
					// Stops the old form's events from changing this state after the switch.
					UnSubscribeFormEvents();
					m_Parent = null;
				}
				
				// A null value only releases the old form.
				m_Parent = value;
				if (null == m_Parent)
				{
					return;
				}

				m_normalWidth = m_Parent.Width;
				m_normalHeight = m_Parent.Height;
				m_windowState = m_Parent.WindowState;
				m_normalLeft = m_Parent.Left;
				m_normalTop = m_Parent.Top;
				m_Visible = m_Parent.Visible;

				SubscribeFormEvents();
			}
		}
		///<summary>
		///	OnResize Handler stores normalBoundary size information
		///</summary>
		///<param name="e">Standard System Event</param>
		///<param name="sender">Source of the event</param>
		/// <seealso cref="FormWindowState"/>
		///<remarks>Records Window size information for use with adjustments when adding Window to a SDI / MDI system</remarks>
		private void OnResize( object sender, System.EventArgs e)
		{	
			// We don't need to store sizing info unless window is at Normal size
			if((m_Parent.WindowState == FormWindowState.Normal)&&(false==m_bDeserializing))
			{
				m_normalWidth = m_Parent.Width;
				m_normalHeight = m_Parent.Height; 
			}
		}
		///<summary>
		///	OnMove Handler stores Window position ; normalBoundary store
		///</summary>
		///<param name="e">Standard System Event</param>
		///<param name="sender">Source of the event</param>
		///<seealso cref="FormWindowState"/>
		///<remarks>Records Window position information on if window is moving</remarks>
		private void OnMove(System.Object sender,System.EventArgs e)
		{
			// We don't need to store sizing info unless window is at Normal size
			if((m_Parent.WindowState == FormWindowState.Normal)&&(false==m_bDeserializing))
			{
				m_normalLeft = m_Parent.Left;
				m_normalTop = m_Parent.Top; 
			}
		}
		///<summary>
		///	OnClosing Handler clears synchronous link and prepares the object for destruction.
		///</summary>
		///<param name="e">Standard System Event</param>
		///<param name="sender">Source of the event</param>
		///<remarks>If the user forgets to Unsubscribe before form destruction!</remarks>
		private void OnClosing(System.Object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A close that another handler cancelled leaves the form open, so it is still followed.
			// After closing, m_Parent is null and handlers are gone, but the stored values are
			// kept for WriteXML.
			if (e.Cancel)
			{
				return;
			}
			UnSubscribeFormEvents();
			m_Parent = null;
		}
		///<summary>
		/// Handler for events affecting the visible state of the form
		///</summary>
		private void onVisibleChanged( System.Object sender, System.EventArgs e )
		{
			// Throws if the event fires after OnClosing cleared m_Parent.
			m_Visible = m_Parent.Visible;
		}

		#region IKT_XMLPersist implementation
		///<summary>
		/// Read from XML file provided
		///</summary>
		///<param name="xmlFileReader">XmlReader object to use in method</param>
		///<seealso cref="XmlReader"/> 
		///<returns>OK/Failure</returns>
		public bool ReadXML(XmlReader xmlFileReader)
		{
			bool retVal = false;
			try
			{
				// XML file should have correctly read in the _env_ 
				if((xmlFileReader.LocalName == "FormState")&&
					(xmlFileReader.HasAttributes))
				{
					// Attributes are read by position in WriteXML's order: Ver, Top, Left, Width,
					// Height, WinState, Visible.
					xmlFileReader.MoveToNextAttribute();
					int classVersion = int.Parse( xmlFileReader.Value );
					// Older or equal versions are read; a newer file is refused with a message and
					// returns false.
					if( classVersion > m_ClassVersion )
					{
						CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, "Invalid Class Version. Download a more recent version of software please.", "Read File");
					}
					else
					{
						xmlFileReader.MoveToNextAttribute();
						m_normalTop = int.Parse( xmlFileReader.Value );
						xmlFileReader.MoveToNextAttribute();
						m_normalLeft = int.Parse( xmlFileReader.Value );
						xmlFileReader.MoveToNextAttribute();
						m_normalWidth = int.Parse( xmlFileReader.Value );
						xmlFileReader.MoveToNextAttribute();
						m_normalHeight = int.Parse( xmlFileReader.Value );
						xmlFileReader.MoveToNextAttribute();
						// The integer is cast with no range check, so an unknown number becomes an
						// undefined window state.
						m_windowState = (FormWindowState) int.Parse( xmlFileReader.Value );
						xmlFileReader.MoveToNextAttribute();
						m_Visible = bool.Parse( xmlFileReader.Value );

						retVal = true;

						// With no form attached the values are only stored; setting Parent later
						// takes the form's own bounds and overwrites them.
						if((true == retVal)&&(null != m_Parent))
						{
							UpdateParent();
						}
					}
					// Now step out from analog level
					xmlFileReader.Read();
				}
			}
			catch(System.FormatException e)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, e.Message, 
					"Read File", "FormState.ReadXML", "RenreVio");
			}
			catch(System.Xml.XmlException e)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, e.Message, 
					"Read File","FormState.ReadXML", "RenreVio");
			}
			catch(Exception e)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, e.Message, 
					"Read File", "FormState.ReadXML", "RenreVio");
			}
			return retVal;
		}

		///<summary>
		/// Write to the XML file
		///</summary>
		///<param name="xmlFileWriter">XmlWriter object to use</param>
		///<seealso cref="XmlWriter"/>
		///<returns>OK/Failure</returns>
		public bool WriteXML(XmlWriter xmlFileWriter)
		{
			bool retVal = false;
			try
			{
				// Create a new FormState element
				xmlFileWriter.WriteStartElement("FormState");
				// Only the Normal-state bounds are saved, so a maximised form restores to its
				// previous normal size.
				xmlFileWriter.WriteAttributeString("Ver", m_ClassVersion.ToString());
				xmlFileWriter.WriteAttributeString("Top", m_normalTop.ToString());
				xmlFileWriter.WriteAttributeString("Left", m_normalLeft.ToString());
				xmlFileWriter.WriteAttributeString("Width",m_normalWidth.ToString());
				xmlFileWriter.WriteAttributeString("Height", m_normalHeight.ToString());
				xmlFileWriter.WriteAttributeString("WinState", ((int) m_windowState).ToString());
				xmlFileWriter.WriteAttributeString("Visible", m_Visible.ToString());
				// end-FormState tag
				xmlFileWriter.WriteEndElement();

				retVal = true;
			}
			catch(System.FormatException e)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, e.Message, 
					"Write File", "FormState.WriteXML", "RenreVio");
			}
			catch(System.Xml.XmlException e)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, e.Message, 
					"Write File", "FormState.WriteXML", "RenreVio");
			}
			return retVal;
		}
		#endregion
		///<summary>
		/// Update the parent form after deserialising from a XML file
		///</summary>
		public void UpdateParent()
		{
			m_bDeserializing = true;
			// Manual start position stops Windows from placing the form and overriding Left and
			// Top.
			m_Parent.StartPosition = FormStartPosition.Manual;
			// Size is set before WindowState so the normal bounds are in place before the form is
			// maximised or minimised.
			m_Parent.Width = m_normalWidth;
			m_Parent.Height = m_normalHeight;
			m_Parent.WindowState = m_windowState;
			m_Parent.Left = m_normalLeft;
			m_Parent.Top = m_normalTop;
			m_Parent.Visible = m_Visible;
			
			// An exception above leaves the flag set, which stops Resize and Move recording until
			// the next call.
			m_bDeserializing = false;
		}
	}
}

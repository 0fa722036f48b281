/*
 * A menu item that adds one or more devices of the type named by its text to the active document.
 * A click asks through a dialog how many to add. The choice is limited by the room left among 32
 * devices and by this type's instance cap. The base click is then raised once per device, so the
 * handler set through ClickEventHandler does each add. CheckStatus then disables the item once the
 * cap is reached.
 */
using System;
using System.Windows.Forms;
namespace RenreVio.DeviceMenuItem
{
	public class CKT_AddDeviceMenuItem : MenuItem
	{
		/// <summary>
		/// Cap on instances of this device type; it is 32 unless MaxInstances changes it.
		/// </summary>
		int				m_MaxInstance		= 32;
		EventHandler	m_ClickEventHandler = null;
		IKT_Application m_appTheApp			= null;

		public CKT_AddDeviceMenuItem(String DeviceTypeName,IKT_Application Application) 
		{
			Text			= DeviceTypeName;
			m_appTheApp		= Application;
		}
		
		protected override void Dispose( bool disposing )
		{
			if( m_ClickEventHandler!=null)
			{
				Click   -= m_ClickEventHandler;
				m_ClickEventHandler = null;
			}

			if( m_appTheApp!=null)
			{
				m_appTheApp=null;
			}

			base.Dispose( disposing );
			GC.SuppressFinalize(this);
		}

		public int MaxInstances
		{
			set
			{
				m_MaxInstance = value;
			}
			get
			{
				return m_MaxInstance;
			}
		}

		public EventHandler ClickEventHandler
		{
			// Unhooks the previous handler first so that at most one handler set here is attached;
			// setting null just detaches it.
			set
			{
				if( m_ClickEventHandler!=null)
				{
					Click   -= m_ClickEventHandler;
					m_ClickEventHandler = null;
				}

				m_ClickEventHandler = value;

				if( m_ClickEventHandler!=null)
				{
					Click  += m_ClickEventHandler;
				}
			}
		}


		protected override void OnClick(EventArgs e)
		{
			CKT_AddMultipleDevices MultipleNumber = new CKT_AddMultipleDevices();
			try
			{
				// Both headroom values can be zero or negative; then no dialog is shown and nothing
				// is added.
				short NoOfDevicesLeft	=(short)(32-((IKT_Document3)m_appTheApp.ActiveDocument).DeviceCount);
				short NoOfInstancesLeft =(short)((short)m_MaxInstance-((IKT_Document3)m_appTheApp.ActiveDocument).DeviceTypeInstanceCount(Text));
				if(0 >= NoOfDevicesLeft || 0 >= NoOfInstancesLeft)
				{
					return;
				}

				// The dialog offers the smaller of the two limits, e.g. 10 devices left and 4
				// instances left gives 4.
				if(NoOfInstancesLeft>=NoOfDevicesLeft)
				{
					MultipleNumber.MaxInstanceCount = NoOfDevicesLeft;
				}
				else
				{
					MultipleNumber.MaxInstanceCount = NoOfInstancesLeft;
				}

				MultipleNumber.DeviceTypeName = Text;
				MultipleNumber.ShowDialog();
				((Form)m_appTheApp).Enabled = false;
				// NumberOfInstances stays 0 if the dialog was closed without OK, and the loop then
				// adds nothing.
				for(int i=0;i<MultipleNumber.NumberOfInstances;i++)
				{		
					Cursor.Current = Cursors.WaitCursor;
					Cursor.Show();
					base.OnClick (e);
					Cursor.Current = Cursors.WaitCursor;
					Cursor.Show();
				}
				CheckStatus();
			}
			catch(Exception Ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION,Ex.Message,
					"Adding new Device to the Document","OnAddDeviceToDocument",
					"Elgar");
			}
			finally
			{
				((Form)m_appTheApp).Enabled = true;
				MultipleNumber.Dispose();
				MultipleNumber = null;
				Cursor.Current = Cursors.Default;
				Cursor.Show();
			}
		}

		public void CheckStatus()
		{
			if((IKT_Document3)m_appTheApp.ActiveDocument!=null)
			{
				if((short)m_MaxInstance<=((IKT_Document3)m_appTheApp.ActiveDocument).DeviceTypeInstanceCount(Text))
				{
					Enabled = false;
				}
				else
				{
					Enabled = true;
				}
			}
		}

	}
}

/*
 * A small modal dialog that lets the user pick how many devices to add from a drop-down running
 * from 1 up to a maximum. The caller sets MaxInstanceCount and DeviceTypeName before showing it,
 * then reads NumberOfInstances after it closes. The count is stored only when OK is pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RenreVio.DeviceMenuItem
{
	/// <summary>
	/// Summary description for CKT_AddMultipleDevices.
	/// </summary>
	public class CKT_AddMultipleDevices : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label m_lblNumDevices;
		private System.Windows.Forms.Button m_btOK;
		private System.Windows.Forms.ComboBox m_cbNoInstances;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Stays 0 unless OK is pressed, and callers read 0 as nothing to add.
		/// </summary>
		private short m_NoInstances = 0;
		private string m_DeviceName = "";

		public CKT_AddMultipleDevices()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
			GC.SuppressFinalize(this);
		}

		public short NumberOfInstances
		{
			get
			{
				return m_NoInstances;
			}
		}

		public short MaxInstanceCount
		{
			set
			{
				// Replaces the designer's 1 to 5 entries. The value must be at least 1 so that
				// index 0 exists for the selection below.
				m_cbNoInstances.Items.Clear();
				for(int i=1;i<=value;i++)
				{
					m_cbNoInstances.Items.Add(i.ToString());
				}
				m_cbNoInstances.SelectedIndex = 0;
			}
		}

		public string DeviceTypeName
		{
			set
			{
				m_DeviceName = value;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_lblNumDevices = new System.Windows.Forms.Label();
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_cbNoInstances = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// m_lblNumDevices
			// 
			this.m_lblNumDevices.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_lblNumDevices.Location = new System.Drawing.Point(8, 10);
			this.m_lblNumDevices.Name = "m_lblNumDevices";
			this.m_lblNumDevices.Size = new System.Drawing.Size(216, 23);
			this.m_lblNumDevices.TabIndex = 0;
			this.m_lblNumDevices.Text = "Number of Devices to Add";
			this.m_lblNumDevices.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_btOK
			// 
			this.m_btOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_btOK.Location = new System.Drawing.Point(136, 48);
			this.m_btOK.Name = "m_btOK";
			this.m_btOK.TabIndex = 1;
			this.m_btOK.Text = "OK";
			this.m_btOK.Click += new System.EventHandler(this.m_btOK_Click);
			// 
			// m_cbNoInstances
			// 
			this.m_cbNoInstances.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cbNoInstances.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_cbNoInstances.Items.AddRange(new object[] {
																 "1",
																 "2",
																 "3",
																 "4",
																 "5"});
			this.m_cbNoInstances.Location = new System.Drawing.Point(224, 8);
			this.m_cbNoInstances.Name = "m_cbNoInstances";
			this.m_cbNoInstances.Size = new System.Drawing.Size(121, 28);
			this.m_cbNoInstances.TabIndex = 2;
			this.m_cbNoInstances.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_cbNoInstances_KeyDown);
			// 
			// CKT_AddMultipleDevices
			// 
			this.AcceptButton = this.m_btOK;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
			this.ClientSize = new System.Drawing.Size(346, 79);
			this.Controls.Add(this.m_cbNoInstances);
			this.Controls.Add(this.m_btOK);
			this.Controls.Add(this.m_lblNumDevices);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CKT_AddMultipleDevices";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Multiple Devices";
			this.Load += new System.EventHandler(this.CKT_AddMultipleDevices_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void m_btOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// A parse failure keeps the previous count, and the dialog still closes.
				m_NoInstances =short.Parse(m_cbNoInstances.SelectedItem.ToString());
			}
			catch(Exception)
			{
			}
			Close();
		
		}

		private void m_cbNoInstances_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			e.Handled = true;
		}

		private void CKT_AddMultipleDevices_Load(object sender, System.EventArgs e)
		{
			// Puts the device type name into the title when one was set.
			if(m_DeviceName.Length!=0)
			{
				this.Text = "Add Multiple " + m_DeviceName + " Devices";
			}
			else
			{
				this.Text ="Add Multiple Devices";
			}
		}
	}
}

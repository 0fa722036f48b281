using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;

namespace RenreVio
{
	/// <summary>
	/// Summary description for CKT_ConfigPageBase.
	/// </summary>
	[Designer (typeof(CKT_SysConfigPageDesigner))]
	public class CKT_ConfigPageBase : System.Windows.Forms.UserControl
	{
		//Message Tip
		protected System.Windows.Forms.ToolTip					m_ToolTips;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Base for every page shown in the configuration dialog's pane; sets up the shared tooltip
		/// and double-buffered painting.
		/// </summary>
		public CKT_ConfigPageBase()
		{
			InitializeComponent();

			//Ensure flicker-free painting of control
			this.SetStyle (ControlStyles.DoubleBuffer | 
						   ControlStyles.UserPaint | 
						   ControlStyles.AllPaintingInWmPaint,
						   true);

		}

		//PROPERTIES
		protected System.Windows.Forms.ToolTip ToolTips
		{
				set {m_ToolTips = value;}
				get {return m_ToolTips;}
		}

		protected override void Dispose( bool disposing )
		{
			// Clean up any resources being used.
			if( disposing )
			{
				//Added to prevent virtual memory growth (Memory leak)
				if (m_ToolTips != null)
				{
					// Tooltip associations are cleared before disposal so the tooltip holds no
					// references to controls after this page is gone.
					m_ToolTips.RemoveAll ();
					m_ToolTips.Dispose ();
					m_ToolTips = null;
				}

				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );

			// Called after the base dispose so no finalizer runs for this page once it has been
			// disposed.
			GC.SuppressFinalize(this);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_ToolTips = new System.Windows.Forms.ToolTip(this.components);
			// 
			// ToolTips
			// 
			this.m_ToolTips.AutoPopDelay = 5000;
			this.m_ToolTips.InitialDelay = 1000;
			this.m_ToolTips.ReshowDelay = 100;
			// 
			// CKT_ConfigPageBase
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Name = "CKT_ConfigPageBase";
			this.Size = new System.Drawing.Size(576, 536);

		}
		#endregion
	}
}

using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RenreVio
{
	/// <summary>
	/// Document form with no controls of its own.
	/// </summary>
	public class CKT_KTGDocument : CKT_Document
	{
		/// <summary>
		/// Stays null; Dispose checks for that.
		/// </summary>
		private  System.ComponentModel.Container components = null;

		public CKT_KTGDocument()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
			// Called on every Dispose path, including finaliser calls with disposing false.
			GC.SuppressFinalize( this );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// CKT_KTGDocument
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(864, 616);
			this.MaximizeBox = true;
			this.MinimizeBox = true;
			this.Name = "CKT_KTGDocument";
			this.Text = "CKT_KTGDocument";
			this.Load += new System.EventHandler(this.CKT_KTGDocument_Load);
		}
		#endregion

		private  void CKT_KTGDocument_Load(object sender, EventArgs e)
		{
		
		}

		/// <summary>
		/// Only forwards to the base, kept as a place for document setup after creation.
		/// </summary>
		public override void OnPostCreation()
		{
			
			base.OnPostCreation();
			
		}


	}
}

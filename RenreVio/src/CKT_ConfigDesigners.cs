using System.Windows.Forms.Design;

namespace RenreVio
{
	/// <summary>
	/// Summary description for CKT_SysConfigPageDesigner.
	/// </summary>
	public class CKT_SysConfigPageDesigner : ControlDesigner
	{
		/// <summary>
		/// Designer attached to CKT_ConfigPageBase through its Designer attribute.
		/// </summary>
		public CKT_SysConfigPageDesigner ()
		{
		}
	}

	/// <summary>
	/// Summary description for CKT_ConfigBaseDesigner.
	/// </summary>
	public class CKT_ConfigBaseDesigner : ControlDesigner
	{
		/// <summary>
		/// Designer attached to CKT_ConfigBase through its Designer attribute.
		/// </summary>
		public CKT_ConfigBaseDesigner ()
		{
		}
	}
}

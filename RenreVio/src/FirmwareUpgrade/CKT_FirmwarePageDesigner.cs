using System.Windows.Forms.Design;

namespace RenreVio.FirmwareUpgrade
{
	/// <summary>
	/// Designer for the firmware upgrade pages.
	/// </summary>
	public class CKT_FirmwarePageDesigner:ControlDesigner
	{
		/// <summary>
		/// Designer support only; it adds no behaviour of its own.
		/// </summary>
		public CKT_FirmwarePageDesigner()
		{
		}
	}
}

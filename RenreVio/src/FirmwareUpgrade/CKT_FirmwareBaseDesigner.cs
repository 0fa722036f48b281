using System.Windows.Forms.Design;
using RenreVio.FirmwareUpgrade;

namespace RenreVio.FirmwareUpgrade
{
	/// <summary>
	/// Designer for the firmware upgrade base page.
	/// </summary>
	public class CKT_FirmwareBaseDesigner: ControlDesigner
	{
		/// <summary>
		/// Designer support only; it adds no behaviour of its own.
		/// </summary>
		public CKT_FirmwareBaseDesigner()
		{
		}
	}
}

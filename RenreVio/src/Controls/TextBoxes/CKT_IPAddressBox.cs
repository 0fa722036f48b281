using System.Windows.Forms;

namespace RenreVio.Controls.TextBoxes
{
	/// <summary>
	/// The text box in which the user types a unit's IP address.
	/// </summary>
	public class CKT_IPAddressBox : TextBox
	{
	}
}

using System;

namespace RenreVio.Controls.ContextMenus
{
	/// <summary>
	/// The sets of items the copy and paste context menu shows.
	/// </summary>
	public enum MENUOPTIONS
	{
		ALL,
		COPYPASTEONLY,
		COPYPASTECUT,
		COPYPASTEUNDOREDO,
		UNDOREDOONLY
	}
}

namespace RenreVio.Controls.DataGrids
{
	/// <summary>
	/// The image list index of the icon shown in a row.
	/// </summary>
	public delegate int DelegateGetImageIndexForRow(int rowNum);
}

namespace RenreVio.Controls.ListBoxes
{
	public delegate void ColouredListBox_OffTopOfList();
	public delegate void ColouredListBox_OffBottomOfList();
}

namespace RenreVio.Controls.Rotaries
{
	/// <summary>
	/// How mouse movement turns the pot: not at all, up and down, left and right, or round.
	/// </summary>
	public enum ROTARYPOT_ROTATION_ID
	{
		NONE,
		UPDOWN_,
		LEFTRIGHT,
		ROTATE
	}

	public delegate void PotValueChanged(int ClickValue);
	public delegate void IndexedPotValueChanged(int PotIndex, int ClickValue);
	public delegate void PotValueChangedAmount(int Clicks);
	public delegate void IndexedPotValueChangedAmount(int PotIndex, int Clicks);
	public delegate void GotPotFocus(int PotIndex);
}

namespace RenreVio.Controls.Sliders
{
	/// <summary>
	/// The direction in which the slider's thumb travels.
	/// </summary>
	public enum SLIDER_DIRECTION_ID
	{
		UPDOWN,
		LEFTRIGHT
	}
}

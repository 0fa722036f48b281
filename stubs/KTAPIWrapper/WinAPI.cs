// Stand-in for the Win32 wrapper KTAPIWrapper, which cannot be had on this machine. GetWindowRect
// answers from the control's own screen rectangle instead of calling user32.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace KTAPIWrapper
{
	/// <summary>
	/// A window rectangle in screen coordinates, laid out as the Win32 RECT.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	/// <summary>
	/// The Win32 calls the controls use.
	/// </summary>
	public class WinAPI
	{
		/// <summary>
		/// The screen rectangle of the window whose handle is hWnd.
		/// </summary>
		public static bool GetWindowRect(IntPtr hWnd, ref RECT lpRect)
		{
			Control control = Control.FromHandle(hWnd);
			if (null == control)
			{
				return false;
			}
			Rectangle bounds = (null == control.Parent) ? control.Bounds : control.Parent.RectangleToScreen(control.Bounds);
			lpRect.left = bounds.Left;
			lpRect.top = bounds.Top;
			lpRect.right = bounds.Right;
			lpRect.bottom = bounds.Bottom;
			return true;
		}
	}
}

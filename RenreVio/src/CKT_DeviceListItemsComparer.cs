/*
 * Sorts items by their position in the device list through IComparer. If either object lacks that
 * interface, the pair compares as equal and the sort decides their order.
 */
using System.Windows.Forms;
using System.Collections;

namespace RenreVio
{
	internal class CKT_DeviceListItemsComparer : IComparer
	{
		public CKT_DeviceListItemsComparer()
		{
		}

		public int Compare(object x, object y)
		{
			int iResult = 0;
			if((x is IKT_DocumentUnitPortConfiguration)&&(y is IKT_DocumentUnitPortConfiguration))
			{
				iResult = ActualCompare(((IKT_DocumentUnitPortConfiguration)x).UnitPositionInDeviceList,
										((IKT_DocumentUnitPortConfiguration)y).UnitPositionInDeviceList);
			}
			return iResult;
		}

		private int ActualCompare(int x, int y)
		{
			int iResult = 0;

			// -1 becomes 50000 so items without a position sort last, e.g. (-1, 3) gives 1.
			if(x == -1)
			{
				x = 50000;
			}
			if(y == -1)
			{
				y = 50000;
			}

			if(x != y)
			{
				if(x > y)
				{
					iResult = 1;
				}
				else
				{
					iResult = -1;
				}
			}

			return iResult;
		}
	}
}

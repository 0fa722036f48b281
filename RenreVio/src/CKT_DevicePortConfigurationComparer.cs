/*
 * Orders port configurations by unit address, then by position in the device list when the
 * addresses tie, for use with a non-generic sort. Each side may be either of the two
 * port-configuration interfaces, so four branches read UnitAddress through the matching casts.
 */
using System.Windows.Forms;
using System.Collections;

namespace RenreVio
{
	internal class CKT_DevicePortConfigurationComparer : IComparer
	{
		public CKT_DevicePortConfigurationComparer()
		{
		}

		public int Compare(object x, object y)
		{
			int iResult = 0;
			if((x is IKT_DevicePortConfiguration)&&(y is IKT_DevicePortConfiguration))
			{
				iResult = ActualCompare(((IKT_DevicePortConfiguration)x).UnitAddress,
										((IKT_DevicePortConfiguration)y).UnitAddress);
			}
			else if((x is IKT_DevicePortConfiguration)&&(y is IKT_DevicePortConfiguration2))
			{
				iResult = ActualCompare(((IKT_DevicePortConfiguration)x).UnitAddress,
										((IKT_DevicePortConfiguration2)y).UnitAddress);
			}
			else if((x is IKT_DevicePortConfiguration2)&&(y is IKT_DevicePortConfiguration))
			{
				iResult = ActualCompare(((IKT_DevicePortConfiguration2)x).UnitAddress,
										((IKT_DevicePortConfiguration)y).UnitAddress);
			}
			else 
			{
				// Reached when x is not the first interface; both sides are then read as the
				// second.
				iResult = ActualCompare(((IKT_DevicePortConfiguration2)x).UnitAddress,
										((IKT_DevicePortConfiguration2)y).UnitAddress);
			}

			// Equal addresses fall back to list position, and this cast needs both objects to
			// implement the document unit interface.
			if(iResult == 0)
			{
				iResult = ActualCompare(((IKT_DocumentUnitPortConfiguration)x).UnitPositionInDeviceList,
										((IKT_DocumentUnitPortConfiguration)y).UnitPositionInDeviceList);
			}
					
			return iResult;
		}

		private int ActualCompare(int x, int y)
		{
			int iResult = 0;

			// -1 maps to 50000, which places unset values after all others.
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

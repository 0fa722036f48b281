/*
 * Hands out unit numbers 1 to 32 by marking slot number-1 of a 32-entry array as taken, where a
 * null slot means free. Numbers become free again through ReturnUnitNumber, SwapUnitNumber or the
 * step methods, which free Current.
 */
using System.Windows.Forms;

namespace RenreVio
{
	/// <summary>
	/// Summary description for CKT_UnitNumberGenerator.
	/// </summary>
	public class CKT_UnitNumberGenerator
	{
		/// <summary>
		/// Slot i holds "*" while number i+1 is taken and null while it is free.
		/// </summary>
		private string[] m_arrUnitNumbers = new string[32];

		public CKT_UnitNumberGenerator()
		{		
		}

		public string[] UnusedUnitNumbers
		{
			get
			{
				// Free numbers sit at their own index and taken ones leave null gaps.
				string[] sUnused = new string[32];
				for(short i=0; i<32; i++)
				{
					if(m_arrUnitNumbers[i] == null)
					{
						sUnused[i] = ((short)(i+1)).ToString();
					}
				}
				return sUnused;
			}


		}

		public short GetNextFreeUnitNumber()
		{
			// Stays -1 when all 32 numbers are taken.
			short iUnitNumber = -1;
			for(short i=0; i<32; i++)
			{
				if(m_arrUnitNumbers[i] == null)
				{
					iUnitNumber = ((short)(i+1));
					m_arrUnitNumbers[i] = "*";
					break;
				}
			}

			return iUnitNumber;
		}

		public short GetLastFreeUnitNumber()
		{
			short iUnitNumber = -1;
			for(short i=31; i>=0; i--)
			{
				if(m_arrUnitNumbers[i] == null)
				{
					iUnitNumber = ((short)(i+1));
					m_arrUnitNumbers[i] = "*";
					break;
				}
			}

			return iUnitNumber;
		}

		/// <summary>
		/// Moves Current to the next free number at or above it, and wraps to the lowest free
		/// number if none is found. Current must be 1 to 32 and is freed either way. E.g. with 3
		/// and 4 taken, Current 3 gives 5.
		/// </summary>
		public short GetNextFreeUnitNumber(short Current)
		{
			bool found = false;
			short iUnitNumber = -1;

			for(short i=((short)(Current-1)); i<32; i++)
			{
				if(m_arrUnitNumbers[i] == null)
				{
					iUnitNumber = ((short)(i+1));
					m_arrUnitNumbers[i] = "*";
					found = true;
					m_arrUnitNumbers[Current-1] = null;
					break;
				}
			}

			if(!found)
			{
				m_arrUnitNumbers[Current-1] = null;
				iUnitNumber  = GetNextFreeUnitNumber();
			}

			return iUnitNumber;
		}

		/// <summary>
		/// Steps downward like the method above and wraps to the highest free number.
		/// </summary>
		public short GetPreviousFreeUnitNumber(short Current)
		{
			bool found = false;
			short iUnitNumber = -1;

			for(short i=((short)(Current-1)); i>=0; i--)
			{
				if(m_arrUnitNumbers[i] == null)
				{
					iUnitNumber = ((short)(i+1));
					m_arrUnitNumbers[i] = "*";
					found = true;
					m_arrUnitNumbers[Current-1] = null;
					break;
				}
			}

			if(!found)
			{
				m_arrUnitNumbers[Current-1] = null;
				iUnitNumber  = GetLastFreeUnitNumber();
			}
			return iUnitNumber;
		}

		public short ReturnUnitNumber
		{
			set
			{
				if((value > 0) && (value <= m_arrUnitNumbers.Length))
				{
					m_arrUnitNumbers[value-1] = null;
				}
			}
		}

		/// <summary>
		/// Fails without change if newUnitNumber is taken; otherwise it frees the old number and
		/// takes the new one.
		/// </summary>
		public bool SwapUnitNumber(short oldUnitNumber, short newUnitNumber)
		{
			bool DoTheSwap = true;

			if(m_arrUnitNumbers[newUnitNumber-1] != null)
			{
				DoTheSwap = false;
			}
			else
			{
				m_arrUnitNumbers[oldUnitNumber-1] = null;
				m_arrUnitNumbers[newUnitNumber-1] = "*";
			}

			return DoTheSwap;

		}
	}
}

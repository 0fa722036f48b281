using System;

namespace RenreVio.UtilityClasses
{
	/// <summary>
	/// Utility class for manipulating bytes
	/// </summary>
	public abstract class CKT_Byte
	{

		/// <summary>
		/// Ahh so that's what LOBYTE does! Extract the LO portion of the Int16!!
		/// </summary>
		/// <param name="w"></param>
		/// <returns></returns> 
		public static Byte LOBYTE(Int16 w)
		{
			// Keeps the low 8 bits. Example: LOBYTE(0x1234) is 0x34.
			return((Byte)(w & 0xFF));
		}

        /// <summary>
        /// Ahh so that's what LOBYTE does! Extract the LO portion of the UInt!!
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns> 
        public static Byte LOBYTE(UInt16 w)
        {
            return ((Byte)(w & 0xFF));
        }

        /// <summary>
		/// Ahh so that's what HIBYTE does! Extract the HI portion of the Int16!!
		/// </summary>
		/// <param name="w"></param>
		/// <returns></returns> 
		public static Byte HIBYTE(Int16 w)
		{	//This will hsift 8 bits down!
			// The mask drops the sign bits from the arithmetic shift. Example: HIBYTE(0x1234) is
			// 0x12, and HIBYTE(-2) is 0xFF.
			return((Byte)(( w >> 8) & 0xFF));
		}

        /// <summary>
		/// Ahh so that's what HIBYTE does! Extract the HI portion of the Int16!!
		/// </summary>
		/// <param name="w"></param>
		/// <returns></returns> 
		public static Byte HIBYTE(UInt16 w)
        {	//This will hsift 8 bits down!
            return ((Byte)((w >> 8) & 0xFF));
        }
        /// <summary>
        ///  all in a day's work for a true programmer
        /// </summary>
        /// <param name="Source"></param>
        /// <param name="Index"></param>
        /// <returns></returns>
        public static Boolean IsBitSet(Byte Source, Int32 Index)
		{
			// Bits 0-7 are meaningful, and indexes 8-31 always give false. The shift count uses
			// only the low 5 bits, so index 32 tests bit 0. Example: IsBitSet(0x05, 2) is true.
			return( ( Source & (1 << Index) ) == 0 ? false : true );
		}
	}
}

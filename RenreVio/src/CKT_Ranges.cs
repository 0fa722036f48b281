using System;

namespace RenreVio
{
	/// <summary>
	/// This file contains useful static functions that are useful 
	/// for checking integral values are within valid ranges
	/// </summary>
	public abstract class CKT_Ranges
	{
        /// <summary>
        /// Default private constructor for CKT_Ranges type
        /// </summary>
        private CKT_Ranges()
		{
		}


		/// <summary>
		/// Check if a Short [Vaue] falls within a range [ Min..Max ] [inclusive]
		/// If the value does not fall within a range, it is set to the nearess range limit value
		/// 
		/// </summary>
		/// <param name="Val">Value that should be checed for range, and if necessary set to limits</param>
		/// <param name="Min">Minimum allowable value</param>
		/// <param name="Max">Maximum allowbale value</param> 
		/// <returns></returns>
		public static Boolean InRange(ref short Val, Int16 Min, Int16 Max )
		{
			// Clamps Val into [Min..Max] and returns false only when it was changed. Example: Val
			// 12 with limits 0..10 becomes 10 and returns false. Min is tested first, so if Min >
			// Max, a value below Min ends at Min.
			Boolean bResult = true;

			if (Val < Min)
			{
				Val = Min;
				bResult = false;
			} 
			else
				if (Val > Max)
					{
						Val = Max;
						bResult = false;
					}

			return bResult;
		}

        /// <summary>
        /// Check if a Int64 [Val] falls within a range [Min..Max] [inclusive]
        /// If the value does not fall within a range, it is set to the 
        /// nearest range limit value
        /// </summary>
        /// <param name="Val">Value that should be checed for range, and if 
        /// necessary set to limits</param>
        /// <param name="Min">Minimum allowable value</param>
        /// <param name="Max">Maximum allowbale value</param> 
        /// <returns></returns>
        public static Boolean InRange( ref long Val, Int64 Min, Int64 Max )
		{
			Boolean bResult = true;

			// Same rule as the Int16 version. Example: Val -5 with limits 0..100 becomes 0 and
			// returns false.
			if (Val < Min)
			{
				Val = Min;
				bResult = false;
			} 
			else
				if (Val > Max)
				{
					Val = Max;
					bResult = false;
				}

			return bResult;
		}


        /// <summary>
        /// Check if a single precision [ Float ] [Val] falls within a 
        /// range [ Min..Max ] [inclusive]. If the value does not fall within
        /// a range, it is set to the nearess range limit value
        /// </summary>
        /// <param name="Val">Value that should be checed for range, and
        /// if necessary set to limits</param>
        /// <param name="Min">Minimum allowable value</param>
        /// <param name="Max">Maximum allowbale value</param> 
        /// <returns>true or false depending on if within the range or not</returns>
        public static Boolean InRange(ref float Val, Int16 Min, Int16 Max )
		{
			Boolean bResult = true;

			// The Int16 limits are converted to float before comparing. A NaN fails both
			// comparisons, so it is left unchanged and returns true.
			if (Val < Min)
			{
				Val = Min;
				bResult = false;
			} 
			else
				if (Val > Max)
					{
						Val = Max;
						bResult = false;
					}

			return bResult;
		}


        /// <summary>
        ///  Check if a single precision [ Float ] falls within a 
        ///  range [ Min..Max ] [inclusive]. If the value does not fall within
        ///  a range, it is set to the nearess range limit value
        /// </summary>
        /// <param name="Val">Value that should be checed for range, and 
        /// if necessary set to limits</param>
        /// <param name="Min">Minimum allowable value</param>
        /// <param name="Max">Maximum allowbale value</param> 
        /// <returns></returns>
        public static Boolean InRange(ref float Val, Single Min, Single Max)
        {
            Boolean bResult = true;

            // A NaN fails both comparisons, so it passes through unchanged and reports true.
            if (Val < Min)
            {
                Val = Min;
                bResult = false;
            }
            else
                if (Val > Max)
                {
                    Val = Max;
                    bResult = false;
                }

            return bResult;
        }


        /// <summary>
        ///  Check if a byte falls within a 
        ///  range [ Min..Max ] [inclusive]. If the value does not fall within
        ///  a range, it is set to the nearess range limit value
        /// </summary>
        /// <param name="Val">Value that should be checed for range, and 
        /// if necessary set to limits</param>
        /// <param name="Min">Minimum allowable value</param>
        /// <param name="Max">Maximum allowbale value</param> 
        /// <returns></returns>
        public static Boolean InRange(ref Byte Val, Byte Min, Byte Max)
		{
			Boolean bResult = true;

			// A value equal to either limit is in range. Example: Val 255 with limits 0..255
			// returns true.
			if (Val < Min)
			{
				Val = Min;
				bResult = false;
			} 
			else
				if (Val > Max)
				{
					Val = Max;
					bResult = false;
				}

			return bResult;
		}


        /// <summary>
        ///  Check if a singed 32 bit int falls within a 
        ///  range [ Min..Max ] [inclusive]. If the value does not fall within
        ///  a range, it is set to the nearess range limit value
        /// </summary>
        /// <param name="Val">Value that should be checed for range, and 
        /// if necessary set to limits</param>
        /// <param name="Min">Minimum allowable value</param>
        /// <param name="Max">Maximum allowbale value</param> 
        /// <returns></returns>
        public static Boolean InRange(ref Int32 Val, Int32 Min, Int32 Max)
		{
			Boolean bResult = true;

			// Same clamp for Int32. Example: Val 40 with limits 1..32 becomes 32 and returns
			// false.
			if (Val < Min)
			{
				Val = Min;
				bResult = false;
			} 
			else
				if (Val > Max)
				{
					Val = Max;
					bResult = false;
				}

			return bResult;
		}
	}
}

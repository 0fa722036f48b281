using System;


namespace RenreVio
{
	/// <summary>
	/// This file contains #defines, constant variables and enumerations !!!
	/// </summary>
    public abstract class ELGARCONSTANTS
	{
        /// <summary>
        /// A const is copied into every caller at build time, so callers must be rebuilt after this
        /// value changes.
        /// </summary>
        public const Int32 MAX_NUMBER_OF_DEVICES = 32;
	}
}

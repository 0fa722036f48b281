using System;

namespace  RenreVio
{
	// Class to perform the frequency vlaue to frequency and visa versa 
	//using the same algorithm as the instrument
	public abstract class CKT_Frequency
	{
		/// <summary>
		/// Must equal the table length; 211 entries span index 0 (20 Hz) to 210 (20000 Hz).
		/// </summary>
		private const int	FreqArrayMax = 211; /// <summary> Constant for table max - for performance reason </summary>
		/// <summary>
		/// Index into this table is the device encoding; entries must stay in ascending order for
		/// the search below.
		/// </summary>
		private static float[]	m_FrequencyTable; /// <summary> Frequency table </summary>

		/// <summary> Default ctor</summary>
		public CKT_Frequency()
		{
		}

		/// <summary> Static ctor to initialised data </summary>
		static CKT_Frequency()
		{
			// Initialisation of table as a static table
			m_FrequencyTable = new float[]{   
									20.0f,	20.6f,  21.3f,	22.0f,	22.7f,	23.4f,
									24.2f,	25.0f,	25.4f,	26.7f,	27.6f,	28.5f,	
									29.5f,	30.5f,	31.5f,	32.6f,	33.7f,	34.9f,
									36.1f,	37.4f,	38.7f,	40.0f,	41.3f,	42.6f,
									44.0f,	45.4f,	46.9f,	48.8f,	50.0f,	51.7f,
									53.5f,	55.3f,	57.2f,	59.1f,	61.0f,	63.0f,
									65.0f,	67.2f,	69.4f,	71.7f,	75.0f,	77.4f,
									80.0f,	82.6f,	85.2f,	87.9f,	90.9f,	93.6f,
									96.7f,	100.0f,	103.0f,	106.0f,	109.0f,	113.0f,	
									117.0f,	121.0f,	125.0f,	130.0f,	135.0f,	140.0f,
									145.0f,	150.0f,	155.0f,	160.0f,	165.0f,	170.0f,
									176.0f,	182.0f,	188.0f,	194.0f,	200.0f,	206.0f,
									213.0f,	220.0f,	227.0f,	234.0f,	242.0f,	250.0f,
									254.0f,	267.0f,	276.0f,	285.0f,	295.0f,	305.0f,	
									315.0f,	326.0f,	337.0f,	349.0f,	361.0f,	374.0f,
									387.0f,	400.0f,	413.0f,	426.0f,	440.0f,	454.0f,
									469.0f,	484.0f,	500.0f,	517.0f,	535.0f,	553.0f,	
									572.0f,	591.0f,	610.0f,	630.0f,	650.0f,	672.0f,
									694.0f,	717.0f,	750.0f,	774.0f,	800.0f,	826.0f,
									852.0f,	879.0f,	909.0f,	936.0f,	967.0f,	1000.0f,
									1030.0f,1060.0f,1090.0f,1130.0f,1170.0f,1210.0f,	
									1250.0f,1280.0f,1350.0f,1400.0f,1450.0f,1500.0f,
									1550.0f,1600.0f,1650.0f,1700.0f,1760.0f,1820.0f,
									1880.0f,1940.0f,2000.0f,2060.0f,2130.0f,2200.0f,	
									2270.0f,2340.0f,2420.0f,2500.0f,2540.0f,2670.0f,
									2760.0f,2850.0f,2950.0f,3050.0f,3150.0f,3260.0f,
									3370.0f,3490.0f,3610.0f,3740.0f,3870.0f,4000.0f,	
									4130.0f,4260.0f,4400.0f,4540.0f,4690.0f,4840.0f,
									5000.0f,5170.0f,5350.0f,5530.0f,5720.0f,5910.0f,
									6100.0f,6300.0f,6500.0f,6720.0f,6940.0f,7170.0f,	
									7500.0f,7740.0f,8000.0f,8260.0f,8520.0f,8790.0f,
									9090.0f,9360.0f,9670.0f,10000.0f,10300.0f,10600.0f,
									10900.0f,11300.0f,11700.0f,12100.0f,12500.0f,12800.0f,	
									13500.0f,14000.0f,14500.0f,15000.0f,15500.0f,16000.0f,
									16500.0f,17000.0f,17600.0f,18200.0f,18800.0f,19400.0f,
									20000.0f};		
		}

		///<summary>
		/// Provide an index value for the encoded frequency provided
		///</summary>
		///<param name="fValue">Float value to lookup in Hz</param>
		///<returns>Encoded equivalent to the frequency value</returns>
		public static int ConvertFrequencyToValue(float fValue)
		{
			// Inputs in range are rounded down to the nearest entry not above them, not to the
			// closest.
			int returnValue = 0;

			// make sure the value is within the limits
			if(fValue < m_FrequencyTable[0])
			{
				fValue = m_FrequencyTable[0];
				returnValue = 0;
			}
			// check if the value isn't too high
			else if(fValue > m_FrequencyTable[FreqArrayMax-1])
			{
				fValue = m_FrequencyTable[FreqArrayMax-1];
				returnValue = FreqArrayMax-1;
			}
    
			// now search the table to see what the 
			// encoded value would be
			for(int index = 0; index < FreqArrayMax; index++) 
			{
				// Index 0 is skipped so index-1 is always valid; a value equal to 20 Hz then
				// returns 0 from the default.
				if(index!=0&&m_FrequencyTable[index]>=fValue) 
				{
					// assume that all values > set value are wrong 
					if(m_FrequencyTable[index]>fValue)
					{
						fValue = m_FrequencyTable[index-1];
						returnValue = index-1;
						break; 
					}
					// assume that the value is set to our value
					else
					{
						fValue = m_FrequencyTable[index];
						returnValue = index;
						break; 
					}
				}
			}   
			return returnValue;
		}

		///<summary>
		/// Return the frequency associated with an index value
		///</summary>
		///<param name="Value">Index value</param>
		///<returns>float containing the frequency in Hz</returns>
		///<remarks>No error checking at the moment</remarks>
		///<seealso cref="ConvertFrequencyToValue"/>
		public static float ConvertValueToFrequency(int Value)
		{
			// Value must be 0 to 210 or this throws IndexOutOfRangeException.
			return m_FrequencyTable[Value];
		}
	}
}

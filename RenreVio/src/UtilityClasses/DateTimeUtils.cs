namespace RenreVio.UtilityClasses
{
	/// <summary>
	/// Summary description for DateTimeUtils.
	/// </summary>
    public abstract class DateTimeUtils
    {
        /// <summary>
        /// this function will check is a string is a valid date, or converattable to a DateTime string
        /// </summary>
        /// <param name="strDate">Date as a string</param>
        /// <returns>true if previous criteria is met,false otherwise</returns>
        public static bool IsDate(string strDate)
        {
            bool blnResult   = true;

            try 
            {
                // Parse follows the current culture, so the same string can pass on one machine
                // and fail on another. Null gives false.
                System.DateTime.Parse(strDate);
            } 
            catch 
            {
                blnResult = false;
            }
            return blnResult;
        }
    }
}

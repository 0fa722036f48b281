using System;
using System.Text.RegularExpressions;


namespace RenreVio.UtilityClasses
{
    /// <summary>
    /// generic character/regex utilitity class functions
    /// </summary>
	public abstract class CKT_Character
	{
        /// <summary>
        /// The patterns are anchored, so every character must match. Example: "a1" passes
        /// neither IsNumeric nor IsAlpha.
        /// </summary>
        private static Regex NumericPattern = new Regex("^[0-9]+$");
        private static Regex AlphabeticPattern = new Regex("^[a-zA-Z]+$");

		public static bool IsNumeric(System.Object value){
          try{
            // A null value throws on ToString and gives false.
            if (NumericPattern.IsMatch(value.ToString()))  {
              return true;
            }else{
              return false;
            }
          } catch {
            return false;
          }
        }
		
        public static bool IsAlpha(System.Object value){
          try{
            if (AlphabeticPattern.IsMatch(value.ToString())) {
              return true;
            }else{
              return false;
            }
          }catch{
            return false;
          }
        }

	}
}

/*
 * Holds industry letter codes, language and country codes, industry display names, single-letter
 * case variants of some codes, and industry bit values. The derived static fields are computed
 * once, when the type is initialized, by ToUpperLetter, ToLowerLetter and BitValue.
 */
using System;

namespace SoltaRia
{
    public static class IndustryCodes
    {
        public const string IndustryCodeA = "A";
        public const string IndustryCodeB = "B";
        public const string FoodserviceCode = "K";
        public const string HealthcareCode = "H";
        public const string PlumbingCode = "F";
        public const string MedicalCode = "M";
        public const string IndustryCodeP = "P";
        public const string IndustryCodeU = "U";

        public const string FrenchCode = "FR";
        public const string EnglishCode = "EN";
        public const string EmptyCode = "";
        public const string UnitedStatesCode = "US";
        public const string CanadaCode = "CA";
        public const string EoCode = "EO";
        public const string UnitedKingdomCode = "UK";

        /// <summary>
        /// Unless a letter is given, the first character of the lower-cased code is used and 32 is
        /// subtracted from its character code. An empty code throws.
        /// </summary>
        public static string ToUpperLetter(string code, char letter = ' ')
        {
            // A space means no letter was given, so a space can't be converted. An explicit letter
            // must already be lower case: an upper-case 'A' (65) would become '!' (33).
            if (letter == ' ')
                letter = code.ToLower()[0];

            return ((char)(letter - 32)).ToString();
        }
        /// <summary>
        /// Mirror of ToUpperLetter: it takes the first character of the upper-cased code and adds
        /// 32, so an explicit letter must be upper case.
        /// </summary>
        public static string ToLowerLetter(string code, char letter = ' ')
        {
            if (letter == ' ')
                letter = code.ToUpper()[0];
            return ((char)(letter + 32)).ToString();
        }

        /// <summary>
        /// Bit numbers are one-based: bit n yields 2 to the power n-1, and 0 and 1 both yield 1.
        /// </summary>
        private static int BitValue(int bitNumber)
        {
            if (bitNumber > 30)
                throw new Exception("Invalid bitnumber for industry: " + bitNumber);
            if (bitNumber == 0)
                return 1;

            // Example: BitValue(20) is 2^19 = 524288. BitValue(30) is 2^29 = 536870912, the
            // largest allowed. Negative numbers round to 0.
            return Convert.ToInt32(Math.Pow(2, bitNumber - 1));
        }

        public static string FoodserviceName = "Foodservice";
        public static string HealthcareName = "Healthcare";
        public static string MedicalName = "Medical";
        public static string PlumbingName = "Plumbing";


        /// <summary>
        /// Example: "FR" lower-cases to "fr", and 'f' (102) minus 32 is 'F' (70), giving "F".
        /// </summary>
        public static string FrenchCodeUpper = ToUpperLetter(IndustryCodes.FrenchCode);
        public static string EnglishCodeUpper = ToUpperLetter(IndustryCodes.EnglishCode);
        public static string UnitedStatesCodeLower = ToLowerLetter(IndustryCodes.UnitedStatesCode);
        public static string CanadaCodeLower = ToLowerLetter(IndustryCodes.CanadaCode);
        public static string EoCodeLower = ToLowerLetter(IndustryCodes.EoCode);
        /// <summary>
        /// The explicit 'K' (75) plus 32 gives "k". Without it, the first letter of "UK" would give
        /// "u".
        /// </summary>
        public static string UnitedKingdomCodeLower = ToLowerLetter(IndustryCodes.UnitedKingdomCode, 'K');

        //Public fields
        public static int IndustryBit30 = BitValue(30);
        public static int IndustryBit29 = BitValue(29);
        public static int IndustryBit23 = BitValue(23);
        public static int IndustryBit22 = BitValue(22);
        public static int IndustryBit21 = BitValue(21);
        public static int IndustryBit20 = BitValue(20);
    }
}

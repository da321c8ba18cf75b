using System.Globalization;

namespace SoltaRia
{
    /// <summary>
    /// A size typed as a fraction, e.g. "3/4", "3\4" or with a whole part "1 1/2" / "1-1/2".
    /// </summary>
    public struct Fraction
    {
        public decimal Whole;
        public decimal Numerator;
        public decimal Denominator;

        public decimal DecimalValue
        {
            get { return Whole + Numerator / Denominator; }
        }

        /// <summary>
        /// False for text that is not [whole ]numerator/denominator or that has a zero
        /// denominator.
        /// </summary>
        public static bool TryParse(string text, out Fraction fraction)
        {
            fraction = new Fraction();
            if (text == null)
                return false;
            string[] parts = text.Trim().Replace('\\', '/').Split('/');
            if (parts.Length != 2)
                return false;
            string top = parts[0].Trim();
            int gap = top.LastIndexOfAny(new[] { ' ', '-' });
            if (gap > 0)
            {
                if (!decimal.TryParse(top.Substring(0, gap), NumberStyles.Number, CultureInfo.CurrentCulture, out fraction.Whole))
                    return false;
                top = top.Substring(gap + 1);
            }
            if (!decimal.TryParse(top, NumberStyles.Number, CultureInfo.CurrentCulture, out fraction.Numerator)
                || !decimal.TryParse(parts[1].Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out fraction.Denominator)
                || fraction.Denominator == 0)
                return false;
            return true;
        }
    }
}

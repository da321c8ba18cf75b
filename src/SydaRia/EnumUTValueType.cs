namespace SydaRia
{
    using System;

    /// <summary>
    /// All is 0, so an unset value reads as All rather than Text; the concrete kinds run from Text
    /// (1) to NumericText (7).
    /// </summary>
    public enum EnumUTValueType: byte
    {
        /// <summary>
        /// All
        /// </summary>
        All,

        /// <summary>
        /// Text:
        /// </summary>
        Text,
        
        /// <summary>
        /// Boolean
        /// </summary>
        Check,
        
        /// <summary>
        /// Int32
        /// </summary>
        Integer,

        /// <summary>
        /// Double
        /// </summary>
        Numeric,
        
        /// <summary>
        /// Numeric Inches (Extents only add 2nd field)
        /// </summary>
        NumericInches,
        
        /// <summary>
        /// Numeric Feet (Extents only add 2nd field)
        /// </summary>
        NumericFeet,
        
        /// <summary>
        /// Text formula with numeric conditions
        /// </summary>
        NumericText,
    }
}

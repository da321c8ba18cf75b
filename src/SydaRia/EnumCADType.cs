namespace SydaRia
{
    using System;

    /// <summary>
    /// Int-backed, unlike the byte-backed UT enums; None is 0, so an unset field reads as None.
    /// </summary>
    public enum EnumCADType
    {
        /// <summary>
        /// None User defined type currently being worked on (No data/Not saved)
        /// </summary>
        None,

        /// <summary>
        /// User defined type currently being worked on (No data/Not saved)
        /// </summary>
        CAD,
        
        /// <summary>
        /// Smart view containing REVIT symbol this User Defined Type refers to.
        /// </summary>
        REVIT,
    }
}

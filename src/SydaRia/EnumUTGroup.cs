namespace SydaRia
{
    using System;

    /// <summary>
    /// Coarser grouping of EnumUTType, values 0 to 9: one group covers several types, e.g.
    /// PlumbingWater (6) holds PlumbingWaterHot (9) and PlumbingWaterCold (10), so the numbers
    /// never match by cast.
    /// </summary>
    public enum EnumUTGroup : Byte 
    {
        /// <summary>
        /// None User defined type currently being worked on (No data/Not saved)
        /// </summary>
        None,

        /// <summary>
        /// Electrical:
        /// </summary>
        Electrical,

        /// <summary>
        /// HVAC:
        /// </summary>
        HVAC,
        
        /// <summary>
        /// Plumbing: Drain
        /// </summary>
        PlumbingDrain,
        
        /// <summary>
        /// Plumbing: Gas
        /// </summary>
        PlumbingGas,
        
        /// <summary>
        /// Plumbing: Steam
        /// </summary>
        PlumbingSteam,
        
        /// <summary>
        /// Plumbing: Water
        /// </summary>
        PlumbingWater,
        
        /// <summary>
        /// Dimensions: 
        /// </summary>
        Dimensions,
        
        /// <summary>
        /// Remarks:
        /// </summary>
        Remarks,
        
        /// <summary>
        /// User:
        /// </summary>
        User,
    }
}

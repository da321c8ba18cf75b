namespace SydaRia
{
    using System;

    /// <summary>
    /// Same order as EnumUTType's Remarks entries, but a cast does not line up: Electrical is 1
    /// here, RemarksElectrical is 12 there.
    /// </summary>
    public enum EnumUTCADRemarkType : Byte 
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
        /// Plumbing: 
        /// </summary>
        Plumbing,
        
        /// <summary>
        /// HVAC: 
        /// </summary>
        HVAC,
        
        /// <summary>
        /// Refrigeration: 
        /// </summary>
        Refrigeration,
        
        /// <summary>
        /// Equipment:
        /// </summary>
        Equipment,
    }
}

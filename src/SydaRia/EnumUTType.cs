namespace SydaRia
{
    using System;

    /// <summary>
    /// Values run 0 to 17. Paired kinds split one EnumUTGroup entry: HVACMakeUp and HVACExhaust (2,
    /// 3), drain Direct and Indirect (4, 5), steam Inlet and Return (7, 8), water Hot and Cold (9,
    /// 10). RemarksElectrical to RemarksEquipment (12 to 16) follow EnumUTCADRemarkType's order
    /// offset by 11. Only appending keeps stored values stable.
    /// </summary>
    public enum EnumUTType : Byte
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
        HVACMakeUp,
        
        /// <summary>
        /// HVAC: 
        /// </summary>
        HVACExhaust,
        
        /// <summary>
        /// Plumbing: Drain, Direct Connection
        /// </summary>
        PlumbingDrainDirect,
        
        /// <summary>
        /// Plumbing: Drain, Indirect Connection
        /// </summary>
        PlumbingDrainIndirect,
        
        /// <summary>
        /// Plumbing: Gas
        /// </summary>
        PlumbingGas,
        
        /// <summary>
        /// Plumbing: Steam
        /// </summary>
        PlumbingSteamInlet,
        
        /// <summary>
        /// Plumbing: Steam
        /// </summary>
        PlumbingSteamReturn,
        
        /// <summary>
        /// Plumbing: Water
        /// </summary>
        PlumbingWaterHot,
        
        /// <summary>
        /// Plumbing: Water
        /// </summary>
        PlumbingWaterCold,
        
        /// <summary>
        /// Dimensions: 
        /// </summary>
        Dimensions,
        
        /// <summary>
        /// Remarks: Type = Electrical:
        /// </summary>
        RemarksElectrical,
        
        /// <summary>
        /// Remarks: Type = Plumbing:
        /// </summary>
        RemarksPlumbing,
        
        /// <summary>
        /// Remarks: Type = HVAC:
        /// </summary>
        RemarksHVAC,
        
        /// <summary>
        /// Remarks: Type = Refrigeration
        /// </summary>
        RemarksRefrigeration,
        
        /// <summary>
        /// Remarks: Type = Equipment:
        /// </summary>
        RemarksEquipment,

        /// <summary>
        /// User:
        /// </summary>
        User,
    }
}

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>Which link service access points of a CP <see cref="AttributeUtilities.GetLsapsReserved"/> gives.</summary>
    public enum AttributeUtilitiesReservedLsapType
    {
        /// <summary>The points the user reserved (the CP's attribute "PcLsapsReserved").</summary>
        ReservedLsaps,

        /// <summary>The points the connections of the CP use (their attribute "ConnLocalLsap").</summary>
        UsedLsaps
    }
}

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    using System;

    /// <summary>What a run of the sync domain's Cytato and SLC sequence updates afterwards; all of them together are 31, the sequence's default.</summary>
    [Flags]
    internal enum SlcUpdateMode : byte
    {
        ClearSlcErrors = 1,
        UpdateRadioButtons = 2,
        UpdateErrorsWithReassignments = 4,
        UpdateWarnings = 8,
        UpdateState = 16
    }
}

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>
    /// The function slot information of the PLC languages (implemented or extended by FCBlockMemoryLayout, ISlotUsage, SlotUsageData):
    /// the slot counts and local stack sizes its implementers hold and its readers (fingerprints, add info) take.
    /// </summary>
    public interface IFunctionSlotInformation : ISlotUsageInformation, ILocalStackSizes
    {
    }
}

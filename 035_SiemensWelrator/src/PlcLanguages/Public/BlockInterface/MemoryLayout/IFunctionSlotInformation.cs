namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>
    /// The function slot information of the PLC languages (implemented or extended by FCBlockMemoryLayout, ISlotUsage, SlotUsageData).
    /// </summary>
    public interface IFunctionSlotInformation
    {
        int SlotPointerCount { get; }
    }
}

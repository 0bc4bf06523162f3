namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// The keyed addressed data format content of the PLC languages (named by IOpcUaCheckDataBlockDataProvider).
    /// </summary>
    public class KeyedAddressedDataFormatContent
    {
    }
}

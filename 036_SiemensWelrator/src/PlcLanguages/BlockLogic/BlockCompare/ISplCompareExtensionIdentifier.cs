namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// The spl compare extension identifier of the PLC languages (named by ISplCompareExtension).
    /// </summary>
    public interface ISplCompareExtensionIdentifier
    {
    }
}

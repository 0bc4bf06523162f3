namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// Gives the data block (or PLC data type) an address accesses, where its operand is a global
    /// access into one; null otherwise.
    /// </summary>
    internal interface IVarAddressDataBlockOrUdtProvider
    {
        ICoreObject GetDataBlockOrUdtCoreObject();
    }
}

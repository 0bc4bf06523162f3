namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.Xml
{
    /// <summary>
    /// The var line storage changed of the PLC languages (named by VarLineStorage).
    /// </summary>
    public class VarLineStorageChanged
    {
    }
}

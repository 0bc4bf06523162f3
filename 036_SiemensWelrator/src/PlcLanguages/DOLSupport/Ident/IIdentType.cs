namespace Siemens.Welrator.PlcLanguages.DOLSupport.Ident
{
    /// <summary>
    /// The ident type of the PLC languages (named by PlusExpand.15).
    /// </summary>
    public interface IIdentType
    {
    }
}

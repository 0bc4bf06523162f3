namespace Siemens.Welrator.PlcLanguages.PLCheck
{
    /// <summary>
    /// The print supporter structured of the PLC languages (named by XRefAssignmentControl).
    /// </summary>
    public interface IPrintSupporterStructured
    {
    }
}

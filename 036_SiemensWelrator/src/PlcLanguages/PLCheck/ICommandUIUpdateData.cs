namespace Siemens.Welrator.PlcLanguages.PLCheck
{
    /// <summary>
    /// The command uiupdate data of the PLC languages (named by XRefAssignmentControl).
    /// </summary>
    public interface ICommandUIUpdateData
    {
    }
}

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// The writeable log of the PLC languages (named by ILogLink).
    /// </summary>
    public interface IWriteableLog
    {
    }
}

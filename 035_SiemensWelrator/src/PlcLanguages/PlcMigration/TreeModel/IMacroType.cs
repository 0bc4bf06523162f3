namespace Siemens.Welrator.PlcLanguages.PlcMigration.TreeModel
{
    /// <summary>
    /// The macro type of the PLC languages (named by IMigrationTemplate).
    /// </summary>
    public interface IMacroType
    {
    }
}

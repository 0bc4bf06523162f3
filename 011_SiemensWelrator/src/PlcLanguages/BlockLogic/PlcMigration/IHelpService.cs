namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlcMigration
{
    /// <summary>
    /// The help service of the PLC languages.
    /// </summary>
    public interface IHelpService
    {
    }
}

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface
{
    /// <summary>
    /// The side of a statement-list statement that the PLC migration reads (implemented by AwlStatement).
    /// </summary>
    public interface VelvoTroMigrationStlStatement
    {
        bool UpdateXRefLocations();
    }
}

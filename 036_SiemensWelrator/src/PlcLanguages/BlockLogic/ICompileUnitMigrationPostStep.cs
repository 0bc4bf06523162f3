/*
 * Declares one hook that receives a compile unit to process and returns nothing.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface ICompileUnitMigrationPostStep
    {
        void Process(ICompileUnit unit);
    }
}

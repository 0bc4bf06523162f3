/*
 * Declares one hook that receives a block to process and returns nothing.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IBlockMigrationPostStep
    {
        void Process(IBlock bock);
    }
}

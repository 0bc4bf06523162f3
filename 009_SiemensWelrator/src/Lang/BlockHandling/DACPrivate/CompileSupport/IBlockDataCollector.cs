/*
 * Declares a collector that builds a block data provider from one block object.
 */
namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    public interface IBlockDataCollector
    {
        IBlockDataProvider Collect(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject block);
    }
}

/*
 * Declares a collector that builds a data block data provider from one block object.
 */
namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    public interface IDataBlockDataCollector
    {
        IDataBlockDataProvider Collect(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject block);
    }
}

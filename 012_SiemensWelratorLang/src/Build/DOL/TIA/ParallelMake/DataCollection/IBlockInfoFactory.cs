/*
 * Creates the IBlockInfo wrapper for one IIECPLObject.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection
{
    internal interface IBlockInfoFactory
    {
        IBlockInfo CreateBlockInfo(IIECPLObject iecplObject);
    }
}

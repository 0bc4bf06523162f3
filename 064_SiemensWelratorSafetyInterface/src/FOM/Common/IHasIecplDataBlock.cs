/*
 * Exposes an IDataBlock from the block-logic library, visible only inside this assembly.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Interface.FOM.Common
{
    internal interface IHasIecplDataBlock
    {
        IDataBlock DataBlock { get; }
    }
}

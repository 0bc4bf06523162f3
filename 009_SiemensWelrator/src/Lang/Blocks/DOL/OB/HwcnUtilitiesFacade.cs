using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOL.OB
{
    /// <summary>
    /// Hands the hardware configuration look-ups of a synchronous cycle OB on to <see cref="HwcnUtilities"/>.
    /// </summary>
    internal sealed class HwcnUtilitiesFacade : IHwcnUtilitiesFacade
    {
        public bool GetIoSystemCarrierData(IBlock block, out string name, out uint number, out uint ioSystemNumber, List<uint> pipList)
        {
            return HwcnUtilities.GetIoSystemCarrierData(block, out name, out number, out ioSystemNumber, pipList);
        }
    }
}

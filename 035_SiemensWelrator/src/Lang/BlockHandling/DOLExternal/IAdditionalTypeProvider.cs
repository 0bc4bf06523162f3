/*
 * Declares one method that takes a VELVOTROInfo and returns a sequence of strings naming
 * additional library types.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockHandling.DOLExternal
{
    [PublicUse]
    public interface IAdditionalTypeProvider
    {
        IEnumerable<string> GetAdditionalLibraryTypes(VELVOTROInfo plc);
    }
}

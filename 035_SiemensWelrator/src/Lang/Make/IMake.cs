using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Make
{
    /// <summary>
    /// Defines the basic interface for the make service.
    /// </summary>
    [PublicUse]
    public interface IMake
    {
        /// <summary>
        /// To access the data from the current blocks context during the compilation.
        /// </summary>
        IMakeContext CurrentContext { get; }

        /// <summary>
        /// Get the complete set of S7plc blocks in an optimal download order .
        /// </summary>
        ICollection<ICoreObject> GetAllBlocksInOptimalExportOrder(
            PlcLanguages.BlockLogic.VELVOTROInfo plc);

    }
}

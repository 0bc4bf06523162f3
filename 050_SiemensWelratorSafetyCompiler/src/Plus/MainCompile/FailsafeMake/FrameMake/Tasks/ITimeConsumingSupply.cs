using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    /// <summary>
    /// Provides functionality for creating call instructions and calling time consuming blocking safety slices (constructs).
    /// </summary>
    internal interface ITimeConsumingSupply
    {
        /// <summary>
        /// Gets the time consuming calls.
        /// </summary>
        IEnumerable<WiringStateElementContainer> TimeConsumingCalls { get; }

        /// <summary>
        /// Creates the call element.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns></returns>
        WiringStateElementContainer CreateCallElement(IHasInstance instance);
    }
}

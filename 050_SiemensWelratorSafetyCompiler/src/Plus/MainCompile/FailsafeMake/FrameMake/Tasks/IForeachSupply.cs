/*
 * Supplies what foreach-style frame DSL steps iterate over: wiring-state containers for a block,
 * and the ack-op elements.
 */
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.DataTaF;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal interface IForeachSupply
    {
        IEnumerable<WiringStateElementContainer> Enumerate(Block block);

        /// <summary>
        /// Takes no block, unlike Enumerate, so the result does not depend on a DSL element.
        /// </summary>
        IEnumerable<IBlockEvtalinble> GetAckOps();
    }
}

/*
 * Chooses which IWiringAlgorithm method handles a wire by testing its blocks, parameter name, rio
 * constraint and coded flag in a fixed priority order. The first matching test decides, and
 * anything unmatched gets DefaultWiring. The checks on the out block and the in block come first.
 * Channel-driver in blocks are split further by the DATA_BYTE_V or DATA_BYTE_Q parameter names.
 * Coded wires leaving a time-consuming block come last before the default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.Model.Runtime;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Flx.Compiler.Model;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.ProgramStructure.BlockCreation.Tasks.ApplicationBlock;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.Varbox;
using Siemens.Welrator.Safety.Model.Runtime;
using Block = Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block;
using DataBlock = Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.DataBlock;
using Siemens.Welrator.Safety.Core.Helper;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal static class WiringAlgorithmFactory
    {
        /// <summary>
        /// The channel-driver in blocks whose data-byte parameters need dedicated value or
        /// qualifier wiring.
        /// </summary>
        private static readonly HashSet<Block> s_ChannelDriverBlocks = new HashSet<Block>
        {
            Block.FTpcDrvIn,
            Block.FTpcDrvOut,
            Block.FTpcDrvLss,
            Block.FTpcDrvNet,
            Block.FTpcDrvInOv,
            Block.FTpcDrvLssF,
            Block.FTpcDrvNetF,
            Block.FTpcDrvIn8,
            Block.FTpcDrvInOv8
        };

        /// <summary>
        /// The order decides the result when several rules match. For example, a wire from
        /// FormulaCoded into FobGroup gets FormulaWiring, because the out-block test runs first.
        /// </summary>
        internal static Action<Wire> CreateFunc(IWiringAlgorithm algorithm, Wire wire)
        {
            if (wire.OutBlock == Block.FormulaCoded)
            {
                return algorithm.FormulaWiring;
            }
            else if (wire.InBlock == Block.FobGroup)
            {
                return algorithm.FobWiring;
            }
            else if (wire.InBlock == Block.FAckopDfBoolInputs)
            {
                return algorithm.AckOpWiring;
            }
            else if (wire.InBlock == Block.FAckop)
            {
                return algorithm.SystemAckOpCodedWiring;
            }
            else if (wire.InBlock == Block.FForcing)
            {
                return algorithm.QAnalogWiring;
            }
            else if (s_ChannelDriverBlocks.Contains(wire.InBlock))
            {
                // The V test precedes the Q test. String.Contains is an ordinal, case-sensitive
                // substring match.
                if (wire.InParameter.Contains(@"DATA_BYTE_V"))
                {
                    return algorithm.DataByteValueWiring;
                }
                // The parse result is ignored, so a missing or unparsable constraint leaves
                // rioConstraint at default(RioConstraint). A DATA_BYTE_Q wire whose constraint is
                // AlwaysOne gets no qualifier wiring and falls through to the checks below.
                Enum.TryParse(wire.RioConstraint, false, out RioConstraint rioConstraint);
                if (wire.InParameter.Contains(@"DATA_BYTE_Q") && rioConstraint != RioConstraint.AlwaysOne)
                {
                    return algorithm.DataByteQualifierWiring;
                }
            }

            // Only coded wires from a time-consuming block take diff-coded wiring; uncoded wires
            // from the same blocks get DefaultWiring.
            if (TimeConsuming.Blocks.Contains(wire.OutBlock) && wire.IsCoded)
            {
                return algorithm.DiffCodedWiring;
            }

            return algorithm.DefaultWiring;
        }
    }
}

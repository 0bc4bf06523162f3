/*
 * Names the blocks counted as module drivers, as one shared set of Block values.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Attributes;
using Block = Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block;

namespace Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    [CrcCheck(0x9CA22B5D)]
    public class ModuleDriver
    {
        /// <summary>
        /// Sixteen members, the "_NC" variants among them. Contains checks run in constant time.
        /// The set is one shared mutable instance, so a change made through it is seen by every
        /// reader, including the static TimeConsuming set beside it.
        /// </summary>
        public static readonly HashSet<Block> Blocks =
            new HashSet<Block>
            {
                Block.F_8BOOL_INPUT,
                Block.F_8BOOL_INPUT_NC,
                Block.F_8BOOL_OUTPUT,
                Block.F_8BOOL_OUTPUT_NC,
                Block.F_DINT_INPUT,
                Block.F_DINT_OUTPUT,
                Block.F_INT_INPUT,
                Block.F_INT_INPUT_NC,
                Block.F_INT_OUTPUT,
                Block.F_PSV2_13_RCV,
                Block.F_PSV2_13_SEND,
                Block.F_PS_SEEDPASS_RCV,
                Block.F_PS_SEEDPASS_SEND,
                Block.F_PS_XP_RCV,
                Block.F_PS_XP_SEND,
                Block.F_Q_ANALOG
            };
    }
}

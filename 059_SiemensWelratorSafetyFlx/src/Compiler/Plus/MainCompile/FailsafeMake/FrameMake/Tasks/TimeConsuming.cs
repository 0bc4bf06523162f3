/*
 * Names, as one shared set, the Block members counted as time-consuming.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Attributes;

namespace Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    [CrcCheck(0x34F5E92D)]
    public class TimeConsuming
    {
        /// <summary>
        /// Nine members, none of them also in ModuleDriver.Blocks. Contains is a constant-time hash
        /// lookup.
        /// </summary>
        public static readonly HashSet<Block> Blocks =
            new HashSet<Block>
            {
                Block.F_1oo2DI,
                Block.F_2H_EN,
                Block.F_ACK_OP,
                Block.F_ESTOP1,
                Block.F_FDBACK,
                Block.F_MUT_P,
                Block.F_TOF,
                Block.F_TON,
                Block.F_TP
            };
    }
}

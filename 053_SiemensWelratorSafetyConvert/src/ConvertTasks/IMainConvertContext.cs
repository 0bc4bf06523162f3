/*
 * Adds to the convert context the CPU being converted, all its blocks and failsafe blocks, and
 * whether it is a failsafe CPU.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks
{
    internal interface IMainConvertContext : IConvertContext
    {
        IEnumerable<IFBlock> AllFBlocks { get; }
        IEnumerable<IOfflineBlockBase> AllBlocks { get; }

        IUnspecificCpu Cpu { get; }

        bool IsFCpu { get; }
        IFCpu FCpu { get; }
    }
}

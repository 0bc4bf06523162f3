/*
 * Holds what the main convert tasks share: the CPU being converted and the log they write to. Two
 * constructors wrap an upgrade log or a convert info in a log adapter and chain to the third,
 * which is the only one that checks for null. The block lists are fetched from the CPU's snapshot
 * interface on every access. FCpu is meant to be read only after IsFCpu returns true.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Lang.Upgrade.DOL;
using Siemens.Welrator.Safety.Convert.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks
{
    internal class MainConvertContext : IMainConvertContext
    {
        public MainConvertContext(IUnspecificCpu cpu, IUpgradeLog upgradeLog) : this(cpu, new ConvertLogFromUpgradeLog(upgradeLog))
        {
        }

        public MainConvertContext(IUnspecificCpu cpu, IConvertInfo convertInfo) : this(cpu, new ConvertLogFromIConvertInfo(convertInfo))
        {
        }

        public MainConvertContext(IUnspecificCpu cpu, IConvertLog convertLog)
        {
            if (convertLog == null)
            {
                throw new ArgumentNullException(nameof(convertLog));
            }
            // The CPU is not checked. With a null CPU, IsFCpu is false and both block lists throw
            // InvalidOperationException.
            Cpu = cpu;
            Log = convertLog;
        }

        public IEnumerable<IFBlock> AllFBlocks => FBlocksSnapshotProvider.AllFBlocksSnapshot;

        public IEnumerable<IOfflineBlockBase> AllBlocks => FBlocksSnapshotProvider.AllBlocksSnapshot;
        public IUnspecificCpu Cpu { get; }
        public bool IsFCpu => Cpu is IFCpu;

        public IFCpu FCpu
        {
            get
            {
                var fCpu = Cpu as IFCpu;
                if (fCpu == null)
                {
                    throw new InvalidOperationException("Call " + nameof(IsFCpu) + " before accessing it.");
                }
                return fCpu;
            }
        }

        /// <summary>
        /// Both block lists depend on this cast, so a CPU without the snapshot interface makes them
        /// throw.
        /// </summary>
        private IProvideFBlocksSnapshot FBlocksSnapshotProvider
        {
            get
            {
                if (Cpu is IProvideFBlocksSnapshot provider)
                {
                    return provider;
                }
                throw new InvalidOperationException("It is expected that the Cpu implements IProvideFBlocksSnapshot");
            }
        }

        public IConvertLog Log { get; }
    }
}

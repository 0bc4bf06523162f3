using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    /// <summary>
    /// Block number ranges of the F-program. The ranges of the F-system blocks and of the main
    /// safety blocks are the From/To attributes of the program settings; the ranges left to the
    /// user are the CPU's ranges without the F-system ranges, and the F-OB ranges are the OB numbers
    /// of each event class that the CPU offers.
    /// </summary>
    internal class FProgramBlockRanges : FailsafeObjectBase, IFProgramBlockRanges
    {
        /// <summary>
        /// OB numbers of the event classes an F-OB can belong to; 123 and up are free for every class.
        /// </summary>
        private const string ProgramCycleObNumbers = "1;123-32767";
        private const string CyclicInterruptObNumbers = "30-38;123-32767";
        private const string SynchronousCycleObNumbers = "61-64;123-32767";

        private readonly IFCpu m_Cpu;
        private readonly IBlockRangesMerger m_BlockRangesMerger;
        private readonly IBlockRangeExtractor m_BlockRangeExtractor;

        public FProgramBlockRanges(ICoreObject coreObject, IFCpu cpu, IBlockRangesMerger blockRangesMerger,
            IBlockRangeExtractor blockRangeExtractor, IFailsafeObjectFactory failsafeObjectFactory)
            : base(coreObject, failsafeObjectFactory)
        {
            m_Cpu = cpu;
            m_BlockRangesMerger = blockRangesMerger;
            m_BlockRangeExtractor = blockRangeExtractor;
        }

        private IFailsafeProgramSettings Settings => CoreObject.GetAttributeSet<IFailsafeProgramSettings>();

        public BlockRange FunctionBlocks
        {
            get => new BlockRange(Settings.FunctionblockFrom, Settings.FunctionblockTo);
            set
            {
                Settings.FunctionblockFrom = value.LowerBound;
                Settings.FunctionblockTo = value.UpperBound;
                OnNotifyPropertyChanged(nameof(FunctionBlocks));
            }
        }

        public BlockRange Functions
        {
            get => new BlockRange(Settings.FunctionsFrom, Settings.FunctionsTo);
            set
            {
                Settings.FunctionsFrom = value.LowerBound;
                Settings.FunctionsTo = value.UpperBound;
                OnNotifyPropertyChanged(nameof(Functions));
            }
        }

        public BlockRange DataBlocks
        {
            get => new BlockRange(Settings.DatablockFrom, Settings.DatablockTo);
            set
            {
                Settings.DatablockFrom = value.LowerBound;
                Settings.DatablockTo = value.UpperBound;
                OnNotifyPropertyChanged(nameof(DataBlocks));
            }
        }

        public IEnumerable<BlockRange> UserFunctionBlocks => UserRanges(FunctionBlocks, m_Cpu.CpuInformation.FunctionBlockRange);

        public IEnumerable<BlockRange> UserFunctions => UserRanges(Functions, m_Cpu.CpuInformation.FunctionsRange);

        public IEnumerable<BlockRange> UserDataBlocks => UserRanges(DataBlocks, m_Cpu.CpuInformation.DataBlockRange);

        public BlockRange MainSafetyFB
        {
            get => new BlockRange(Settings.MainSafetyFbFrom, Settings.MainSafetyFbTo);
            set
            {
                Settings.MainSafetyFbFrom = value.LowerBound;
                Settings.MainSafetyFbTo = value.UpperBound;
                OnNotifyPropertyChanged(nameof(MainSafetyFB));
            }
        }

        public BlockRange MainSafetyFC
        {
            get => new BlockRange(Settings.MainSafetyFcFrom, Settings.MainSafetyFcTo);
            set
            {
                Settings.MainSafetyFcFrom = value.LowerBound;
                Settings.MainSafetyFcTo = value.UpperBound;
                OnNotifyPropertyChanged(nameof(MainSafetyFC));
            }
        }

        public BlockRange MainSafetyIdb
        {
            get => new BlockRange(Settings.MainSafetyIdbFrom, Settings.MainSafetyIdbTo);
            set
            {
                Settings.MainSafetyIdbFrom = value.LowerBound;
                Settings.MainSafetyIdbTo = value.UpperBound;
                OnNotifyPropertyChanged(nameof(MainSafetyIdb));
            }
        }

        public IEnumerable<BlockRange> FobCyclicInterrupt => FobRanges(CyclicInterruptObNumbers);

        public IEnumerable<BlockRange> FobSynchronousCycle => FobRanges(SynchronousCycleObNumbers);

        /// <summary>
        /// The first OB number free for every event class (the default number of a new F-OB).
        /// </summary>
        public int FobNumberStartValue => 123;

        public IEnumerable<BlockRange> FobProgramCycle => FobRanges(ProgramCycleObNumbers);

        private IEnumerable<BlockRange> UserRanges(BlockRange fSystemRange, BlockRange cpuRange)
        {
            return m_BlockRangesMerger.Exclude(new[] { fSystemRange }, new[] { cpuRange });
        }

        /// <summary>
        /// A CPU that lists no OB numbers restricts none.
        /// </summary>
        private IEnumerable<BlockRange> FobRanges(string eventClassObNumbers)
        {
            var eventClassRanges = m_BlockRangeExtractor.Extract(eventClassObNumbers).ToList();
            var cpuRanges = m_Cpu.CpuInformation.OrganisationBlockRanges.ToList();
            return cpuRanges.Count == 0 ? eventClassRanges : m_BlockRangesMerger.Intersect(eventClassRanges, cpuRanges);
        }
    }
}

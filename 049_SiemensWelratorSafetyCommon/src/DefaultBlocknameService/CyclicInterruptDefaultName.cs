/*
 * Produces a default name for one numbered cyclic-interrupt block. It uses its own resource
 * pattern and a runtime-group number taken from the CPU's failsafe program. Only numbers 30 to 38
 * get a name: the last digit is used as the index and checked once for uniqueness. Any other
 * number returns an empty string.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Linq;

namespace Siemens.Welrator.Safety.Common.DefaultBlocknameService
{
    internal class CyclicInterruptDefaultName : BlockDefaultName
    {
        private readonly int m_Number;

        public CyclicInterruptDefaultName(IBlockService blockService, IFCpu fcpu, int number, BlockClass blockType)
            : base(blockService, fcpu, blockType)
        {
            m_Number = number;
        }

        protected override string ResourceId => "MsgDefaultCyclicInterruptBlocknameWithAppendix";

        /// <summary>
        /// The last decimal digit. For the accepted numbers 30 to 38 this gives 0 to 8, for example
        /// 34 gives 4.
        /// </summary>
        private int Digit => m_Number % 10;

        protected override int GetRtgNumber()
        {
            int rtg = 1;
            if (m_FCpu.FailsafeProgram != null && m_FCpu.FailsafeProgram.Runtimegroups != null)
            {
                foreach (var rtgGroup in m_FCpu.FailsafeProgram.Runtimegroups)
                {
                    // For each runtime group, picks the smaller ID in {1, 2} that differs from
                    // that group's ID. At least one always remains, so First does not throw. The
                    // value kept after the loop comes from the last group enumerated. ID 1 gives
                    // 2, and ID 2 or any other ID gives 1. Without groups it stays 1.
                    rtg = RtgRange.Except(new[] { rtgGroup.RuntimegroupID }).OrderBy(x => x).First();
                }
            }

            return rtg;
        }

        public override MultiLanguageString GetDefaultname()
        {
            DetermineDefaultName();

            // Only one index is tried here, with no loop. If that single name is taken, the result
            // is an empty string.
            if (m_Number >= 30 && m_Number <= 38)
            {
                DetermineDefaultName(Digit);
                return GetUniqueNameSingle();
            }

            return new MultiLanguageString(string.Empty);
        }
    }
}

/*
 * Builds default names for runtime-group data blocks, flagged by HasValidMainSafetyIdb. It reports
 * the converted block type as DB and numbers names from RtgRange. GetDefaultname prefers the
 * unique single name and uses the base default when that is empty.
 */
namespace Siemens.Welrator.Safety.Common.DefaultBlocknameService
{
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Safety.Interface.FOM;

    internal class MainSafetyIdbDefaultName : BlockDefaultName
    {
        public MainSafetyIdbDefaultName(IBlockService blockService, IFCpu fcpu) : base(blockService, fcpu)
        {
        }

        protected override string ResourceId => "MsgDefaultMainIDBBlocknameWithAppendix";
        /// <summary>
        /// Makes the base class treat these names as data-block names, as the constructor passes no
        /// block class.
        /// </summary>
        protected override ExtendedBlockType ConvertedBlockType => ExtendedBlockType.DB;

        /// <summary>
        /// A determined name "Main" becomes "Main_{0}", leaving {0} for a later format step.
        /// </summary>
        protected override string DefaultNameString => string.Format("{0}_{1}", DetermineDefaultName(), "{0}");

        protected override int GetRtgNumber()
        {
            var rtgmax = 1;
            if ((m_FCpu.FailsafeProgram != null) && (m_FCpu.FailsafeProgram.Runtimegroups != null))
            {
                // Each group with a valid main safety IDB sets rtgmax to the lowest RtgRange value
                // other than its own ID. For example, IDs 1 and 2 in range 1, 2, 3 give 2 and then
                // 1. The result is 1 when nothing matches.
                foreach (var rtg in m_FCpu.FailsafeProgram.Runtimegroups.Where(rtg => rtg.HasValidMainSafetyIdb))
                {
                    rtgmax = RtgRange.Except(new[] { rtg.RuntimegroupID }).OrderBy(x => x).First();

                }
            }

            return rtgmax;
        }



        public override MultiLanguageString GetDefaultname()
        {
            DetermineDefaultName();
            var result = GetUniqueNameSingle();
            // Only a unique name with text is returned here.
            if (!string.IsNullOrEmpty(result.ToString()))
            {
                return result;
            }
            
            return base.GetDefaultname();
        }
    }
}

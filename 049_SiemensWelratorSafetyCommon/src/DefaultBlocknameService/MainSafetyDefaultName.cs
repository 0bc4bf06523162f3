/*
 * Builds default block names for blocks tied to the failsafe program's runtime groups, using this
 * class's resource key, a name pattern with a placeholder and a runtime-group number.
 * GetDefaultname returns the unique single name when it has text and otherwise falls back to the
 * base class.
 */
namespace Siemens.Welrator.Safety.Common.DefaultBlocknameService
{
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Safety.Interface.FOM;
    using Siemens.Welrator.Lang.Model;

    internal class MainSafetyDefaultName : BlockDefaultName
    {
        public MainSafetyDefaultName(IBlockService blockService, IFCpu fcpu, BlockClass blockType) : base(blockService, fcpu, blockType)
        {
        }

        protected override string ResourceId => "MsgDefaultMainBlocknameWithAppendix";

        /// <summary>
        /// Keeps a literal {0} after the underscore for a later format step, so a determined name
        /// "Main" gives "Main_{0}".
        /// </summary>
        protected override string DefaultNameString => string.Format("{0}_{1}", DetermineDefaultName(), "{0}");

        protected override int GetRtgNumber()
        {
            var rtgmax = 1;
            if ((m_FCpu.FailsafeProgram != null) && (m_FCpu.FailsafeProgram.Runtimegroups != null))
            {
                // Each group flagged HasValidMainSafety sets rtgmax to the lowest RtgRange value
                // other than that group's ID. For example, RtgRange 1, 2, 3 and a flagged group 1
                // give 2. Without a program, groups or a flagged group, the result stays 1.
                foreach (var rtg in m_FCpu.FailsafeProgram.Runtimegroups.Where(rtg => rtg.HasValidMainSafety))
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
            // An empty unique name falls through to the base default.
            if (!string.IsNullOrEmpty(result.ToString()))
            {
                return result;
            }
            
            return base.GetDefaultname();
        }
    }
}

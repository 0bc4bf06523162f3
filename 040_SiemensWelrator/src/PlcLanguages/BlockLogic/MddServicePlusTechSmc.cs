/*
 * Stores two SMC weight limits for non-classic controllers. Both are refreshed from MDD keys when
 * ReadProperties runs, with 0 as the fallback.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MddServicePlusTechSmc :
        MddServiceTechSmc,
        IMDDPlusServiceTechSMC
    {
        #region Properties

        public int TfpSMCMaxWeight { get; protected set; }

		public int TfpSMCMaxExtWeight { get; protected set; }

        #endregion

        internal MddServicePlusTechSmc(IMddProperties mddProperties)
            : base(mddProperties)
        {
        }

        public override void ReadProperties()
        {
            base.ReadProperties();

            TfpSMCMaxWeight = GetMddPropertyOrDefault("TfpSMCMaxWeight", 0);
            // The extended weight comes from TfpSMCMaxWeightToCamToKin, not from a key named after
            // the member.
            TfpSMCMaxExtWeight = GetMddPropertyOrDefault("TfpSMCMaxWeightToCamToKin", 0);
        }
    }
}

/*
 * Adds three motion-control flags for non-classic controllers. They are stored in properties and
 * refreshed from their MDD keys, each with false as the fallback, whenever ReadProperties runs.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MddServicePlusTechBmc :
        MddServiceTechBmc,
        IMDDPlusServiceTechBMC
    {
        #region Properties

        public bool TO_Axis_PTO_V1 { get; protected set; }

        public bool TO_Axis_PTO_V2 { get; protected set; }

        public bool TO_CommandTable_PTO_V2 { get; protected set; }

        #endregion

        internal MddServicePlusTechBmc(IMddProperties mddProperties)
            : base(mddProperties)
        {
        }

        public override void ReadProperties()
        {
            // The base read runs first, and then the three flags are overwritten, so a flag whose
            // key is missing goes back to false.
            base.ReadProperties();

            TO_Axis_PTO_V1 = GetMddPropertyOrDefault("TfpMotionControlToAxisPtoV1", false);
            TO_Axis_PTO_V2 = GetMddPropertyOrDefault("TfpMotionControlToAxisPtoV2", false);
            TO_CommandTable_PTO_V2 = GetMddPropertyOrDefault("TfpMotionControlToCommandTablePtoV2", false);
        }
    }
}

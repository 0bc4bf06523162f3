using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// OMS access legitimation for each level.
    /// </summary>
    internal interface IOmsLegitimationService
    {
        /// <summary>
        /// Checks legitimation for the required level.
        /// </summary>
        void LegitimateForSpecificLevel(IOMSConnection connection, ServiceLegitimationLevel requiredLegitimation);

        /// <summary>
        /// Forces a recheck of legitimation for the required level.
        /// </summary>
        bool ForceCheckLegitimationForSpecificLevel(IOMSConnection connection, ServiceLegitimationLevel requiredLegitimation);

        /// <summary>
        /// Clears the levels that are remembered, so that the next check asks again.
        /// </summary>
        void ResetLegitimationLevels();

        /// <summary>
        /// Releases extra resources held for legitimation.
        /// </summary>
        void FreeAdditionalRessources();
    }
}

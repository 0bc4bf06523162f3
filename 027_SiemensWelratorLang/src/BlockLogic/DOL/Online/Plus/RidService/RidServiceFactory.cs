using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService
{
    /// <summary>
    /// Creates the rid services of the OMS+ online side: one for a controller's feature set, or
    /// the global one that needs no controller.
    /// </summary>
    public class RidServiceFactory : IRidServiceFactory
    {
        public IRidService GetRidService(IFeatureSetProvider featureSetProvider)
        {
            return new RidService(featureSetProvider);
        }

        /// <summary>
        /// Gets the rid service for the feature set of the controller of the given block or target.
        /// </summary>
        public IRidService GetRidService(ICoreObject blockOrTarget)
        {
#pragma warning disable 618
            return GetRidService(IecplUtilities.GetPlcFeatureSetProvider(blockOrTarget));
#pragma warning restore 618
        }

        public IGlobalRidService GetGlobalRidService()
        {
            return new RidService(null);
        }
    }
}

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService
{
    /// <summary>
    /// The rid service factory as a DLC (SPL.Online.RidServiceFactory), for those that load it by its id (the safety
    /// program's online service): the rid services of <see cref="RidServiceFactory"/>.
    /// </summary>
    internal sealed class RidServiceFactoryDlc : DlcBase, IRidServiceFactory
    {
        private readonly RidServiceFactory m_Factory = new RidServiceFactory();

        public IRidService GetRidService(IFeatureSetProvider featureSetProvider)
        {
            return m_Factory.GetRidService(featureSetProvider);
        }

        public IGlobalRidService GetGlobalRidService()
        {
            return m_Factory.GetGlobalRidService();
        }
    }
}

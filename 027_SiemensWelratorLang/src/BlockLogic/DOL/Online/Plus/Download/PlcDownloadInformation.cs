/*
 * Answers questions about the download target from the load context: whether it is a simulator, an
 * advanced simulator or a virtual PLC, and whether IsKhpDownloadAllowed holds. The simulator
 * checks search the connected server's SystemVersionString. IsAdvancedSimulationDownload also
 * accepts a selection made in the load message service.
 */
using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class PlcDownloadInformation : VelvoTroDownloadInformation
    {
        private readonly IPlusLoadContext m_Context;

        public PlcDownloadInformation(IPlusLoadContext context)
        {
            m_Context = context ?? throw new ArgumentNullException("context");
        }

        public bool IsAdvancedSimulationDownload
        {
            get { return m_Context.LoadMessageService.IsPlcSimulationAdvancedDownloadSelected() || IsPlcSimAdvancedConnection; }
        }

        public bool IsPlcSimConnection
        {

            // Any version string containing SIM counts, and that includes both advanced
            // identifiers checked below.
            get { return m_Context.LoadConnection.ClientSession.ServerVersion.SystemVersionString.Contains("SIM"); }
        }

        public bool IsPlcSimAdvancedConnection
        {

            get
            {
                var isAdvancedPlcSim1500 = m_Context.LoadConnection.ClientSession.ServerVersion.SystemVersionString.Contains("6ES7 SIM-01500-APLC");
                var isAdvancedPlcSim1200 = m_Context.LoadConnection.ClientSession.ServerVersion.SystemVersionString.Contains("6ES7 SIM-01200-APLC");

                return isAdvancedPlcSim1500 || isAdvancedPlcSim1200;
            }
        }

        public bool IsKhpDownloadAllowed
        {
            // False only for a simulator that is not an advanced one. A version string with SIM
            // but with neither advanced identifier, for example, gives false.
            get { return (!IsPlcSimConnection || IsPlcSimAdvancedConnection); }
        }

        public bool IsVirtualPlcDownload
        {
            get
            {
                var targetIODeviceItf = m_Context.LoadConnection.OnlineTarget;
                // Without an online target the answer is false; otherwise the target's feature set
                // decides.
                if (null != targetIODeviceItf)
                {
                    var featureSetProvider = IecplUtilitiesFacade.Instance.GetPlcFeatureSetProvider(targetIODeviceItf);
                    var featureSet = featureSetProvider.GetFeatureSet<IInternalFeatureSet>();
                    return featureSet.IsMarsPlc();
                }
                return false;
            }
        }
    }
}

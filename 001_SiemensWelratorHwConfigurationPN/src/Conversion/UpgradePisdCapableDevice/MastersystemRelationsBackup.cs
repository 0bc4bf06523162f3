using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.UpgradePisdCapableDevice
{
    /// <summary>
    /// The head modules of the master system (IO system) of an IO device connector, kept before the connector is
    /// replaced: the head modules the master system loses when the connector is deleted are linked to it again.
    /// </summary>
    internal sealed class MastersystemRelationsBackup
    {
        private readonly ICoreObject m_Mastersystem;
        private readonly List<ICoreObject> m_HeadModules;

        private MastersystemRelationsBackup(ICoreObject mastersystem, List<ICoreObject> headModules)
        {
            m_Mastersystem = mastersystem;
            m_HeadModules = headModules;
        }

        /// <summary>The head modules of the connector's master system now; none when it has no master system.</summary>
        public static MastersystemRelationsBackup FromIoDevice(ICoreObject ioDeviceConnector)
        {
            ICoreObject mastersystem = ioDeviceConnector?.GetMastersystemFromIODevice();
            List<ICoreObject> headModules = new List<ICoreObject>();
            if (mastersystem != null)
            {
                using (ICoreObjectCollection linked = mastersystem.GetLinkedObjects(MastersystemData.HeadModules))
                {
                    headModules.AddRange(linked.Where(headModule => headModule != null));
                }
            }
            return new MastersystemRelationsBackup(mastersystem, headModules);
        }

        /// <summary>Links the head modules kept (those not deleted) that the master system no longer has to it again.</summary>
        public void Restore()
        {
            if (m_Mastersystem == null || m_Mastersystem.IsDeleted)
            {
                return;
            }
            List<ICoreObject> current;
            using (ICoreObjectCollection linked = m_Mastersystem.GetLinkedObjects(MastersystemData.HeadModules))
            {
                current = linked.ToList();
            }
            foreach (ICoreObject headModule in m_HeadModules.Where(headModule => !headModule.IsDeleted && !current.Contains(headModule)))
            {
                m_Mastersystem.AddLink(MastersystemData.HeadModules, headModule);
            }
        }
    }
}

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Commands;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Browsables
{
    /// <summary>
    /// The root the communication-certificate picker lists: its children are the device's own certificates that
    /// the certificate commands of the CPU common module list.
    /// </summary>
    internal class OmsCommunicationBrowsable : IBrowsable
    {
        private readonly ICoreObject m_CpuCommonModule;

        internal OmsCommunicationBrowsable(ICoreObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        public bool IsDeleted => false;

        public bool IsLink => false;

        public bool SupportsMultiRelationQuery => false;

        public IBrowsableTypeInfo GetBrowsableType()
        {
            return null;
        }

        /// <summary>The certificates, for every relation asked.</summary>
        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            IOmsCertificatesCommandHandler commandHandler = new OmsCertificatesCommandHandler(m_CpuCommonModule);
            return commandHandler.CallGetOmsCertificatesCommand();
        }
    }
}

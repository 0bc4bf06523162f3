/*
 * Reads two attributes on demand. PnioRedConfigSupported comes from the central interface, cast to
 * SupportedRedundancy with 0 as fallback. PnIoPrmBeginPrmEndSequenceSupported comes from the
 * decentral interface, with false as fallback. Each value is read on first access and cached, so
 * the same instance does not see later attribute changes.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Repository
{
    public class CheckSupportedConformitiyRepository : ICheckSupportedConformityRepository
    {
        private Lazy<SupportedRedundancy> m_SupportedConfigs;
        private Lazy<bool> m_NormConform;

        public SupportedRedundancy SupportedConfigs => m_SupportedConfigs.Value;

        public bool NormConform => m_NormConform.Value;

        public CheckSupportedConformitiyRepository(IConfigObject centralInterface, IConfigObject decentralInterface)
        {
            // Null interfaces throw here, at construction, rather than later inside the lazy
            // readers.
            if (centralInterface == null)
            {
                throw new ArgumentNullException(nameof(centralInterface));
            }

            if (decentralInterface == null)
            {
                throw new ArgumentNullException(nameof(decentralInterface));
            }

            m_SupportedConfigs = new Lazy<SupportedRedundancy>(() => (SupportedRedundancy)centralInterface.AttributeAccess.GetAnyAttribute<int>("PnioRedConfigSupported", new AttributeAccessCode(), 0));
            m_NormConform = new Lazy<bool>(() => decentralInterface.AttributeAccess.GetAnyAttribute<bool>("PnIoPrmBeginPrmEndSequenceSupported", new AttributeAccessCode(), false));
        }
    }
}

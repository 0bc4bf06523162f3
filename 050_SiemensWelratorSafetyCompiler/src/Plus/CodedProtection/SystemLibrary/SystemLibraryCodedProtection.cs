/*
 * Hooks coded protection for system library blocks into the attach cycle of AbstractDlc and
 * forwards both XML conversions to SystemLibraryCodedProtectionImplementation.
 */
using System.Xml.Linq;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.SystemLibrary
{
    class SystemLibraryCodedProtection : AbstractDlc, ISystemLibraryCodedProtection
    {
        private ISystemLibraryCodedProtection m_SystemLibraryCodedProtection;

        private SystemLibraryCodedProtection()
        {
            // private ctor
        }

        public XDocument ConvertPersistenceToXml(IOfflineBlockBase block)
        {
            return m_SystemLibraryCodedProtection.ConvertPersistenceToXml(block);
        }

        public void ConvertXmlToPersistence(IOfflineBlockBase block, XDocument libFile)
        {
            m_SystemLibraryCodedProtection.ConvertXmlToPersistence(block, libFile);
        }

        /// <summary>
        /// The Resolve calls rely on the two registrations made just before them, and the FOM
        /// package added here is the one the coded protection service creates.
        /// m_SystemLibraryCodedProtection is assigned only in this method, so both conversion
        /// methods require OnPostAttach to have run first.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<IFailsafeCodedProtection>(Dlcs.CodedProtection);
            Register<ISupplementCachingFailsafeObjectFactory, SupplementCachingFailsafeObjectFactory>();

            RegisterFomPackage(Resolve<IFailsafeCodedProtection>().CreateCodedProtectionFomPackage());

            m_SystemLibraryCodedProtection = new SystemLibraryCodedProtectionImplementation(Resolve<ISupplementCachingFailsafeObjectFactory>());
        }
    }
}

/*
 * Supplies master copy initializer data for failsafe objects by handing each request to a
 * MasterCopyInitSupporterProvider. That provider is built from the icon service, the failsafe
 * classifier and the failsafe object factory.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.Common;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.Library.MasterCopy
{
    internal class FailsafeMasterCopyInitSupporter : AbstractDlc, IMasterCopyInitSupport
    {
        private MasterCopyInitSupporterProvider m_Provider;

        private IIconService IconService => Resolve<IIconService>();

        private IClassifier Classifier => Resolve<IClassifier>();

        private FailsafeMasterCopyInitSupporter()
        {
        }

        public bool ProvideInitializerData(IMasterCopyInitializer initializer, ICollection<object> objects, ICollection<string> objectTypes)
        {
            // The provider is created lazily on first use, so these services are resolved only
            // after OnPostAttach has registered them.
            if (m_Provider == null)
            {
                m_Provider = new MasterCopyInitSupporterProvider(
                    IconService,
                    Classifier,
                    Resolve<IFailsafeObjectFactory>());
            }

            return m_Provider.ProvideInitializerData(
                initializer,
                objects,
                objectTypes);
        }

        protected override void OnPostAttach()
        {
            // Dropping the cached provider on each attach makes the next call rebuild it with the
            // services registered below.
            m_Provider = null;

            Register<IIconService>(Dlcs.IconService);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
        }
    }
}

/*
 * Fingerprint provider DLC that registers a factory type when attached and, on each request, hands
 * the connection to a new business-logic object built by that factory. OnPostAttach must run
 * before GetFingerprintData, because the latter resolves the factory interface registered there.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainServices.Online.FingerprintData;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.QuickCompareFingerprintDataProvider
{
    internal class SafetyQuickCompareFingerprintDataProvider : AbstractDlc, IFingerprintDataProvider
    {
        private SafetyQuickCompareFingerprintDataProvider() { }

        public IList<IFingerprintDataItem> GetFingerprintData(IConnection connection)
        {
            // Resolved on every call, so each request works with newly resolved services rather
            // than cached ones.
            var safetyQuickCompareFingerprintDataProviderFactory =
                Resolve<ISafetyQuickCompareFingerprintDataProviderFactory>();
            var quickCompareBl = safetyQuickCompareFingerprintDataProviderFactory.CreateQuickCompareBL();
            return quickCompareBl.GetFingerprintData(connection);
        }

        protected override void OnPostAttach()
        {
            Register<ISafetyQuickCompareFingerprintDataProviderFactory, SafetyQuickCompareFingerprintDataProviderFactory
            >();
        }
    }
}

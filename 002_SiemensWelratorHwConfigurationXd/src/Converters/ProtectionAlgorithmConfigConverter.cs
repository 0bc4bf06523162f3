/*
 * Handles collected protection algorithm upgrade requests as a batch, apart from per-object
 * conversion. Attach resolves a protection password update service factory from the working
 * context. Convert accepts only the request type named by
 * ProtectionAlgorithmConverter.ProtectionAlgorithmUpgradeRequest. For each request that has a
 * config object, it gets a service for that request's core object from the factory and calls
 * UpgradeProtectionAlgorithm on it. Attach must run before Convert, because the factory field is
 * set only there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Converters
{
    internal class ProtectionAlgorithmConfigConverter : DlcBase, IConfigObjectBasedConverter
    {
        #region private members

        /// <summary>
        /// Factory of the protection password update services
        /// </summary>
        private IProtectionPasswordUpdateServiceFactory m_ProtectionPasswordUpdateServiceFactory;

        #endregion

        #region DlcBase members

        public override Siemens.Automation.Basics.IDlc Clone(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            // A null context is rejected before a new instance is created. Attaching that instance
            // also resolves its factory.
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");
            var converter = new ProtectionAlgorithmConfigConverter();
            converter.Attach(workingContext);
            return converter;
        }

        public override bool Attach(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            bool result = base.Attach(workingContext);
            // The factory is resolved after base.Attach, and it is resolved regardless of the
            // result that base.Attach returns.
            m_ProtectionPasswordUpdateServiceFactory =
                workingContext.DlcResolver.Get<IProtectionPasswordUpdateServiceFactory>();

            // Only the base result is passed back, so the outcome of resolving the factory does
            // not affect the return value.
            return result;
        }

        #endregion

        #region IConfigObjectBasedConverter Member

        bool IConfigObjectBasedConverter.Convert(string requestType, IEnumerable<IConversionRequest> requests, Automation.ObjectFrame.Conversion.IConvertInfo info)
        {
            // False tells the caller that the request type was not handled, for example an empty
            // type or any type other than the upgrade request.
            bool result = false;
            if (string.IsNullOrEmpty(requestType))
                return result;
            if (requestType.Equals(ProtectionAlgorithmConverter.ProtectionAlgorithmUpgradeRequest, StringComparison.Ordinal))
            {
                // Repair Protection password on ACF 
                Repair(requests);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Repair Protection password
        /// </summary>
        /// <param name="requests">List of conversion requests</param>
        private void Repair(IEnumerable<IConversionRequest> requests)
        {

            // Null or empty request lists leave everything unchanged.
            if (requests == null || !requests.Any())
                return;
            foreach (IConversionRequest request in requests)
            {
                // Null requests and requests without a config object are skipped. Although the
                // check is on the config object, the request's core object is what gets passed on.
                if (request != null && request.ConfigObject != null)
                {
                    var requestCoreObject = request.CoreObject;
                    CheckAndSetDefaultProtectionPassword(requestCoreObject);
                }
            }
        }

        private void CheckAndSetDefaultProtectionPassword(ICoreObject requestCoreObject)
        {
            // Encrypt password to handle conversion failure in which the decryption of password fails
            m_ProtectionPasswordUpdateServiceFactory.GetPasswordUpdateService(requestCoreObject)
                .UpgradeProtectionAlgorithm();
        }

        #endregion
    }
}

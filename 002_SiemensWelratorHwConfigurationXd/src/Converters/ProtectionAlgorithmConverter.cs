/*
 * Queues an upgrade request for each converted object instead of changing the object directly.
 * Convert adds the object to the request collector under ProtectionAlgorithmUpgradeRequest, the
 * type that ProtectionAlgorithmConfigConverter later handles as a batch. The collector is resolved
 * in PostAttach, so PostAttach must have run with a working context before Convert is called.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Converters
{
    internal class ProtectionAlgorithmConverter : DlcBase, IConverter
    {
        /// <summary>
        /// Request collector.
        /// </summary>
        private IRequestCollector requestCollector;

        /// <summary>
        /// Protection algorithm upgrade request
        /// </summary>
        internal const string ProtectionAlgorithmUpgradeRequest = "ProtectionAlgorithmUpgradeRequest";

        /// <summary>
        /// Request description
        /// </summary>
        private const string RequestDescription = "AlgorithmUpgrader";

        #region IConverter Member

        /// <summary>
        /// Each call adds one request with the fixed description and returns true.
        /// </summary>
        bool IConverter.Convert(Automation.ObjectFrame.ICoreObject objectToConvert, IConvertInfo info, IConverterSupport support, IConverterContext context)
        {
            // Collect request
            requestCollector.AddRequest(ProtectionAlgorithmUpgradeRequest, objectToConvert, RequestDescription);
            return true;
        }
        #endregion

        #region DlcBase members
        public override void PostAttach()
        {
            base.PostAttach();
            // Without a working context, the collector is not resolved and stays unset.
            if (WorkingContext != null)
            {
                requestCollector = WorkingContext.DlcResolver.Get<IRequestCollector>();
            }
        }

        /// <summary>
        /// Clone dlc instance
        /// </summary>
        /// <param name="workingContext">The working context</param>
        /// <returns>IDlc</returns>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            // A null context is rejected before a new instance is created and attached.
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");
            var converter = new ProtectionAlgorithmConverter();
            converter.Attach(workingContext);
            return converter;
        }
        #endregion
    }
}

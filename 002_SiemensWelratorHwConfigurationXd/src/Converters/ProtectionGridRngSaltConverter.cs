using Siemens.Automation.Basics.Extensions;
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Converters
{
    /// <summary>
    /// This class is to re-initiate grid positions data of the ACF sorted as per RnG
    /// </summary>
    internal class ProtectionGridRngSaltConverter : DlcBase, IConverter
    {
        /// <summary>
        /// Request Collector
        /// </summary>
        private IRequestCollector requestCollector;

        #region IConverter Member

        /// <summary>
        /// Only queues the object; the grid salt is re-initialised later when the collected
        /// requests are processed.
        /// </summary>
        bool IConverter.Convert(ICoreObject objectToConvert, IConvertInfo info,
            IConverterSupport support, IConverterContext context)
        {
            // A missing collector leaves the field null, and this call then throws.
            requestCollector.AddRequest("ProtectionGridRngSaltRequest",
                objectToConvert, "Reintializing the rng salt");
            return true;
        }

        #endregion

        #region DlcBase members

        /// <summary>
        /// Responsible for doing any setup after the DLC has been attached.
        /// </summary>
        public override void PostAttach()
        {
            base.PostAttach();
            if (WorkingContext != null)
            {
                // TryGet does not fail when no collector is registered, unlike the Get call in
                // ProtectionAlgorithmConverter.
                WorkingContext.DlcResolver.TryGet(out requestCollector);
            }
        }

        /// <summary>
        /// Clone dlc instance
        /// </summary>
        /// <param name="workingContext">The working context</param>
        /// <returns>IDlc</returns>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");
            var converter = new ProtectionGridRngSaltConverter();
            converter.Attach(workingContext);
            return converter;
        }

        #endregion
    }
}

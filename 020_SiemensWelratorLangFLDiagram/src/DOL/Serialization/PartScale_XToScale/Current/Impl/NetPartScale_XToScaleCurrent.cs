namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScale_XToScale.Current.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using System;

    /// <summary>
    /// A current decorator implementing converting GateType.Scale_X to GateType.Scale.
    /// </summary>
    internal class NetPartScale_XToScaleCurrent
        : NetBaseCurrent
    {
        /// <summary>
        /// Constructs a new instance of <see cref="NetPartScale_XToScaleCurrent"/>.
        /// </summary>
        /// <param name="createExchangeToDecorateForFLD">A delegate to exchange interface.</param>
        /// <param name="errorFeedback">A reference to error feedback to use.</param>
        /// <param name="factory">The factory to use.</param>
        /// <exception cref="ArgumentNullException">On createExchangeToDecorateForFLD, factory or errorFeedback is null.</exception>
        public NetPartScale_XToScaleCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, FactoryCurrent factory, IErrorFeedback errorFeedback)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
        }

        /// <summary>
        /// Gets the name of Scale-GateType.
        /// </summary>
        private string Scale
        {
            // Both scale decorators read these names from PartScale_XToScale.Constants, so the two
            // conversions always agree on the spelling of each gate type.
            get
            {
                return Constants.Scale;
            }
        }

        /// <summary>
        /// Gets the name of Scale_X-GateType.
        /// </summary>
        private string Scale_X
        {
            get
            {
                return Constants.Scale_X;
            }
        }

        /// <see cref="NetBaseCurrent.UpdateData"/>
        protected override bool UpdateData()
        {
            // Stays true unless the base update reports a failure; the rename loop itself never
            // makes the result false.
            bool result = true;
            foreach (var part in this.Parts)
            {
                // Only parts built by FactoryPartScale_XToScaleCurrent have this type, so parts
                // from any other factory are passed over untouched.
                if (part is PartPartScale_XToScaleCurrent)
                {
                    PartPartScale_XToScaleCurrent partCurrent = (PartPartScale_XToScaleCurrent)part;
                    // The comparison ignores case, so "scale_x" or "SCALE_X" is renamed as well,
                    // always to the exact spelling of Scale.
                    if (string.Equals(this.Scale_X, partCurrent.GateType, StringComparison.InvariantCultureIgnoreCase))
                    {
                        partCurrent.GateType = this.Scale;
                    }
                    else if (string.Equals(this.Scale, partCurrent.GateType, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A gate already named Scale is left as it is and only logged as a warning
                        // with its UId, or 0 when the UId is null; saving goes on.
                        this.ErrorFeedback.LogPartError(ErrorKind.WARNING, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, partCurrent.UId.GetValueOrDefault(), null, null, partCurrent.GateType, null, null, "Gate", null, null, null, null, null));
                    }
                }
            }

            // The renames must happen before the base update so that the data the base writes
            // already holds the new gate name.
            result &= base.UpdateData();

            return result;
        }
    }
}

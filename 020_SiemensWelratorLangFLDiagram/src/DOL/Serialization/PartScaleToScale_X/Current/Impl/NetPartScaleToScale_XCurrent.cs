namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScaleToScale_X.Current.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using System;

    /// <summary>
    /// A current decorator implementing converting from GateType.Scale to GateType.Scale_X.
    /// </summary>
    internal class NetPartScaleToScale_XCurrent
        : NetBaseCurrent
    {
        /// <summary>
        /// Constructs a new instance of <see cref="NetPartScaleToScale_XCurrent"/>.
        /// </summary>
        /// <param name="createExchangeToDecorateForFLD">A delegate to exchange interface.</param>
        /// <param name="errorFeedback">A reference to error feedback to use.</param>
        /// <param name="factory">The factory to use.</param>
        /// <exception cref="ArgumentNullException">On createExchangeToDecorateForFLD, factory or errorFeedback is null.</exception>
        public NetPartScaleToScale_XCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, FactoryCurrent factory, IErrorFeedback errorFeedback)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
        }

        /// <summary>
        /// Gets the name of Scale-GateType.
        /// </summary>
        private string Scale
        {
            // Reads the same constants as the reverse decorator, so a Scale to Scale_X pass
            // followed by a Scale_X to Scale pass brings back the name Scale.
            get
            {
                return PartScale_XToScale.Constants.Scale;
            }
        }

        /// <summary>
        /// Gets the name of Scale_X-GateType.
        /// </summary>
        private string Scale_X
        {
            get
            {
                return PartScale_XToScale.Constants.Scale_X;
            }
        }

        /// <see cref="NetBaseCurrent.UpdateData"/>
        protected override bool UpdateData()
        {
            // Only the base update can make this false; renames and warnings never change it.
            bool result = true;
            foreach (var part in this.Parts)
            {
                // Only parts built by FactoryPartScaleToScale_XCurrent take part; every other part
                // is skipped.
                if (part is PartPartScaleToScale_XCurrent)
                {
                    PartPartScaleToScale_XCurrent partCurrent = (PartPartScaleToScale_XCurrent)part;

                    // Matching ignores case, and the new name is always written in the exact
                    // spelling of Scale_X.
                    if (string.Equals(this.Scale, partCurrent.GateType, StringComparison.InvariantCultureIgnoreCase))
                    {
                        partCurrent.GateType = this.Scale_X;
                    }
                    else if (string.Equals(this.Scale_X, partCurrent.GateType, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A gate already named Scale_X is kept and reported as a warning with its
                        // UId, or 0 when it has none; this does not fail the update.
                        this.ErrorFeedback.LogPartError(ErrorKind.WARNING, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, partCurrent.UId.GetValueOrDefault(), null, null, partCurrent.GateType, null, null, "Gate", null, null, null, null, null));
                    }
                }
            }

            // The base update runs after every rename so it writes the converted gate names.
            result &= base.UpdateData();

            return result;
        }
    }
}

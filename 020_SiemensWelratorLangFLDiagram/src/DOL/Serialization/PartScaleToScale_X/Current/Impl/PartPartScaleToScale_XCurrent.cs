namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScaleToScale_X.Current.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using System;

    /// <summary>
    /// A wrapper to modify a <see cref="IExchangePartCurrent"/>
    /// </summary>
    internal class PartPartScaleToScale_XCurrent
     : PartBaseCurrent
    {
        /// <summary>
        /// Constructs a new instance of <see cref="PartPartScaleToScale_XCurrent"/>.
        /// </summary>
        /// <param name="netBase">A reference to current net base.</param>
        /// /// <param name="createPartExchangeToDecorate">A delegate to exchange interface.</param>
        /// <exception cref="ArgumentNullException">On createPartExchangeToDecorate is null.</exception>
        public PartPartScaleToScale_XCurrent(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// Eigenschaft ootGateType
        /// </summary>
        public string GateType
        {
            // Passes straight through to the wrapped part data, so the net decorator's rename
            // changes the written gate.
            get
            {
                return this.PartData.Gate;
            }

            set
            {
                // The value is stored without any check, including null.
                this.PartData.Gate = value;
            }
        }
    }
}

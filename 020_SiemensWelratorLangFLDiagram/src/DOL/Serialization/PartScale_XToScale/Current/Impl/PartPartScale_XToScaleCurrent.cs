namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScale_XToScale.Current.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using System;

    /// <summary>
    /// A wrapper to modify a <see cref="IExchangePartCurrent"/>
    /// </summary>
    internal class PartPartScale_XToScaleCurrent
        : PartBaseCurrent
    {
        /// <summary>
        /// Constructs a new instance of <see cref="PartPartScale_XToScaleCurrent"/>.
        /// </summary>
        /// <param name="netBase">A reference to current net base.</param>
        /// /// <param name="createPartExchangeToDecorate">A delegate to exchange interface.</param>
        /// <exception cref="ArgumentNullException">On createPartExchangeToDecorate is null.</exception>
        public PartPartScale_XToScaleCurrent(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// Eigenschaft ootGateType
        /// </summary>
        public string GateType
        {
            // Reads and writes the gate name of the wrapped part data directly, so a value set
            // here is what the net decorator later writes.
            get
            {
                return this.PartData.Gate;
            }

            set
            {
                // No check is made on the value, so null or any other string is stored as given.
                this.PartData.Gate = value;
            }
        }
    }
}

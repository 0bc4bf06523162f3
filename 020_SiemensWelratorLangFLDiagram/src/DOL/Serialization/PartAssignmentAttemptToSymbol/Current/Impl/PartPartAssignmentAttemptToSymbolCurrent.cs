namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartAssignmentAttemptToSymbol.Current.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using System;

    /// <summary>
    /// A wrapper to modify a <see cref="IExchangePartCurrent"/>
    /// </summary>
    internal class PartPartAssignmentAttemptToSymbolCurrent
        : PartBaseCurrent
    {
        /// <summary>
        /// Constructs a new instance of <see cref="PartPartAssignmentAttemptToSymbolCurrent"/>.
        /// </summary>
        /// <param name="netBase">A reference to current net base.</param>
        /// <param name="createPartExchangeToDecorate">A delegate to exchange interface.</param>
        /// <exception cref="ArgumentNullException">On createPartExchangeToDecorate is null.</exception>
        public PartPartAssignmentAttemptToSymbolCurrent(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// Eigenschaft ootGateType
        /// </summary>
        private string GateType
        {
            // Private because only UpdateData of this part uses it.
            get
            {
                return this.PartData.Gate;
            }

            set
            {
                this.PartData.Gate = value;
            }
        }

        /// <see cref="PartBaseCurrent.UpdateData"/>
        protected override bool UpdateData()
        {
            // Matching ignores case, so any spelling of the AssignmentAttempt gate name is written
            // as "?=".
            if (string.Equals(Constants.m_AssignmentAttempt, this.GateType, StringComparison.InvariantCultureIgnoreCase))
            {
                // Runs before the base update so the symbol, not the enum name, is what gets
                // written.
                this.GateType = Constants.m_AssignmentAttemptSymbol;
            }

            // Gates with other names are passed on without change.
            return base.UpdateData();
        }
    }
}

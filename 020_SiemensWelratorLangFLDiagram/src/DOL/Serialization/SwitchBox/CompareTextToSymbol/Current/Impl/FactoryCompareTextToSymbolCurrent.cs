using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.Common;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareTextToSymbol.Current.Impl
{
    /// <summary>
    /// Current-format factory that decorates only parts; every other element uses its plain base
    /// decorator.
    /// </summary>
    internal class FactoryCompareTextToSymbolCurrent : FactoryCurrent
    {
        #region Public Constructors

        public FactoryCompareTextToSymbolCurrent()
        {

        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Get a new reference base decorator instance.
        /// </summary>
        public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
        {
            return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
        }

        /// <summary>
        /// Get a new part base decorator instance.
        /// </summary>
        public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
        {
            // Only parts get the decorator that reports deprecated comparison texts and translates
            // them.
            return new PartCompareTextToSymbolCurrent(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Get a new call part base decorator instance.
        /// </summary>
        public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
        {
            return new CallPartBaseCurrent(netBase, createCallPartExchangeToDecorate);
        }

        /// <summary>
        /// Get a new instruction part base decorator instance.
        /// </summary>
        public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
        {
            return new InstructionPartBaseCurrent(netBase, createInstructionPartExchangeToDecorate);
        }

        /// <summary>
        /// Get a new wire base decorator instance.
        /// </summary>
        public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
        {
            return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
        }

        #endregion Public Methods
    }
}

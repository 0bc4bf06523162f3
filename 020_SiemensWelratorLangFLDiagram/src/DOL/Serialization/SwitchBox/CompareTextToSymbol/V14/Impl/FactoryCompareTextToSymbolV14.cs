using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.Common;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareTextToSymbol.V14.Impl
{
    /// <summary>
    /// V14 factory that differs from the default only in part creation, where it hands back the
    /// comparison text to symbol decorator.
    /// </summary>
    internal class FactoryCompareTextToSymbolV14 : FactoryV14
    {
        #region Public Constructors

        public FactoryCompareTextToSymbolV14()
        {

        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Get a new reference base decorator instance.
        /// </summary>
        public override ReferenceBaseV14 GetNewReferenceBase(NetBaseV14 netBase, Func<IExchangeReferenceV14> createReferenceExchangeToDecorate)
        {
            // References need no text translation, so the plain base decorator is used.
            return new ReferenceBaseV14(netBase, createReferenceExchangeToDecorate);
        }

        /// <summary>
        /// Get a new part base decorator instance.
        /// </summary>
        public override PartBaseV14 GetNewPartBase(NetBaseV14 netBase, Func<IExchangePartV14> createPartExchangeToDecorate)
        {
            // Parts are the only elements whose comparison operations are rewritten.
            return new PartCompareTextToSymbolV14(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Get a new call part base decorator instance.
        /// </summary>
        public override CallPartBaseV14 GetNewCallPartBase(NetBaseV14 netBase, Func<IExchangeCallPartV14> createCallPartExchangeToDecorate)
        {
            return new CallPartBaseV14(netBase, createCallPartExchangeToDecorate);
        }

        /// <summary>
        /// Get a new instruction part base decorator instance.
        /// </summary>
        public override InstructionPartBaseV14 GetNewInstructionPartBase(NetBaseV14 netBase, Func<IExchangeInstructionPartV14> createInstructionPartExchangeToDecorate)
        {
            return new InstructionPartBaseV14(netBase, createInstructionPartExchangeToDecorate);
        }

        /// <summary>
        /// Get a new wire base decorator instance.
        /// </summary>
        public override WireBaseV14 GetNewWireBase(NetBaseV14 netBase, Func<IExchangeWireV14> crateWireExchangeToDecorate)
        {
            // Wires pass through undecorated.
            return new WireBaseV14(netBase, crateWireExchangeToDecorate);
        }

        #endregion Public Methods
    }
}

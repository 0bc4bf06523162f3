using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.Common;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareSymbolToText.Current.Impl
{
    /// <summary>
    /// PartDecorator that replaces the comparison symbols of a switch box by their text
    /// </summary>
    internal class PartCompareSymbolToTextCurrent : PartBaseCurrent
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="netBase">NetBaseCurrent preceding the PartDecorator instance, the PartDecorator is instantiated in</param>
        /// <param name="createPartExchangeToDecorate">method to create the Exchange object when the data is serialized into XML</param>
        public PartCompareSymbolToTextCurrent(NetBaseCurrent netBase,
            Func<IExchangePartCurrent> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate) { }

        /// <summary>
        /// This is the same shared static table used by the V14 decorator. Lookups ignore case.
        /// </summary>
        private IDictionary<string, string> SymbolToText
        {
            get
            {
                return ValueMapper.SymbolToText;
            }
        }

        private SerializationSzenario Szenario
        {
            get
            {
                // This cast requires the owning net to be a NetCompareSymbolToTextCurrent. With
                // any other net type it throws InvalidCastException.
                return ((NetCompareSymbolToTextCurrent)this.NetBase).Szenario;
            }
        }

        #region CompareGate (GDL or DOL)
        /// <summary>
        /// Sets the data for the current part. For a switch box the template operations given as
        /// comparison symbols are replaced by their text (upper case for Openness).
        /// </summary>
        /// <returns>the result of the base update</returns>
        protected override bool UpdateData()
        {
            // The base update fills PartData before it is read, and its result is passed back
            // unchanged.
            bool toReturn = base.UpdateData();

            // A null PartData or Gate makes the comparison false, so those parts are skipped.
            if (String.Equals(this.PartData?.Gate, ValueMapper.s_SwitchXmlGateName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (this.PartData.TemplateOperations?.Count > 0)
                {
                    foreach (Serialization.DataContainer.Current.TemplateVariable.TemplateOperationCurrent op in this.PartData.TemplateOperations)
                    {
                        string symbol;
                        if (this.SymbolToText.TryGetValue(op.Operation, out symbol))
                        {
                            // Only the Openness scenario upper-cases the text. Other scenarios
                            // keep the enum name's casing, e.g. "<=" maps to "Le", or "LE" for
                            // Openness.
                            if (Szenario == SerializationSzenario.Openness)
                            {
                                // The invariant culture keeps the result independent of the
                                // machine's culture.
                                symbol = symbol.ToUpperInvariant();
                            }

                            op.Operation = symbol;
                        }
                    }
                }
            }

            return toReturn;
        }
        #endregion
    }
}

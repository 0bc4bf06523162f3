using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.Common;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareSymbolToText.V14.Impl
{
    /// <summary>
    /// PartDecorator that replaces the comparison symbols of a switch box by their text
    /// </summary>
    internal class PartCompareSymbolToTextV14 : PartBaseV14
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="netBase">NetBaseV14 preceding the PartDecorator instance, the PartDecorator is instantiated in</param>
        /// <param name="createPartExchangeToDecorate">method to create the Exchange object when the data is serialized into XML</param>
        public PartCompareSymbolToTextV14(NetBaseV14 netBase,
            Func<IExchangePartV14> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate) { }

        /// <summary>
        /// This reads the shared static table in ValueMapper. Lookups ignore case, so "&lt;&gt;"
        /// and "&lt;&gt;" with other casing resolve the same way.
        /// </summary>
        private IDictionary<string, string> SymbolToText
        {
            get
            {
                return ValueMapper.SymbolToText;
            }
        }

        #region CompareGate (GDL or DOL)
        /// <summary>
        /// Sets the data for the current part. For a switch box the template operations given as
        /// comparison symbols are replaced by their text.
        /// </summary>
        /// <returns>the result of the base update</returns>
        protected override bool UpdateData()
        {
            // The base update runs first so that PartData is filled before it is inspected. Its
            // result is returned unchanged.
            bool toReturn = base.UpdateData();

            // The null-conditional lets a null PartData or Gate give false instead of throwing.
            // The gate name is matched ignoring case.
            if (String.Equals(this.PartData?.Gate, ValueMapper.s_SwitchXmlGateName, StringComparison.InvariantCultureIgnoreCase))
            {
                // A null list or an empty list both skip the loop.
                if (this.PartData.TemplateOperations?.Count > 0)
                {
                    foreach (Serialization.DataContainer.V14.TemplateVariable.TemplateOperationV14 op in this.PartData.TemplateOperations)
                    {
                        string symbol;
                        // Operations not found in the table, such as ones already given as text,
                        // are left as they are.
                        if (this.SymbolToText.TryGetValue(op.Operation, out symbol))
                        {
                            // The replacement happens in place on the existing operation object.
                            // No scenario check is made here, so the text keeps the casing of the
                            // enum name.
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

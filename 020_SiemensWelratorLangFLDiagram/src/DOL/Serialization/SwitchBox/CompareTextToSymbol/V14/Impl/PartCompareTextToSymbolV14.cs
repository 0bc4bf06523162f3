/*
 * Maps the text of template operations on switch parts to symbols in the same way as the
 * current-format part. It logs nothing and leaves the base update result untouched.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.Common;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareTextToSymbol.V14.Impl
{
    internal class PartCompareTextToSymbolV14 : PartBaseV14
    {
        #region Public Constructors

        public PartCompareTextToSymbolV14(NetBaseV14 netBase, Func<IExchangePartV14> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
        {
        }

        #endregion Public Constructors

        #region Private Properties

        /// <summary>
        /// No field backs this property; the map is read from ValueMapper on each access.
        /// </summary>
        private IDictionary<string, string> TextToSymbol
        {
            get
            {
                return ValueMapper.TextToSymbol;
            }
        }

        #endregion Private Properties

        #region Protected Methods

        /// <summary>
        /// Called if part data should be updated.
        /// </summary>
        protected override bool UpdateData()
        {
            bool success = base.UpdateData();

            if (string.Equals(PartData?.Gate, ValueMapper.s_SwitchXmlGateName, StringComparison.InvariantCultureIgnoreCase))
            {
                // Null and empty operation lists are both skipped, since a null Count makes the
                // comparison false.
                if (PartData.TemplateOperations?.Count > 0)
                {
                    foreach (var it in PartData.TemplateOperations)
                    {
                        // Mapped operations are replaced in place on the part data; unmapped ones
                        // keep their text.
                        if (TextToSymbol.TryGetValue(it.Operation, out string symbol))
                        {
                            it.Operation = symbol;
                        }
                    }
                }
            }

            // Rewriting never changes the result, which is whatever the base update returned.
            return success;
        }

        #endregion Protected Methods
    }
}

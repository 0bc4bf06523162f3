/*
 * Rewrites the template operations of switch parts during serialization. After the base part
 * update, a part is inspected only when its gate equals the switch gate name, ignoring case. Each
 * of its operations that appears as a key in the shared text-to-symbol map is reported as
 * deprecated through the net's error feedback and replaced by its mapped symbol. The method
 * returns false when the base update failed or when any operation was rewritten.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.Common;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareTextToSymbol.Current.Impl
{
    internal class PartCompareTextToSymbolCurrent : PartBaseCurrent
    {
        #region Public Constructors

        public PartCompareTextToSymbolCurrent(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
        {
        }

        #endregion Public Constructors

        #region Private Properties

        /// <summary>
        /// No field backs this property; every access reads the map from ValueMapper.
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

        protected override bool UpdateData()
        {
            bool success = base.UpdateData();

            // Only parts whose gate equals the switch gate name, ignoring case, are inspected; all
            // others return the base result unchanged.
            if (string.Equals(PartData?.Gate, ValueMapper.s_SwitchXmlGateName, StringComparison.InvariantCultureIgnoreCase))
            {
                // A null list makes the lifted comparison false, so null and empty lists are both
                // skipped.
                if (PartData.TemplateOperations?.Count > 0)
                {
                    foreach (var it in PartData.TemplateOperations)
                    {
                        // This is a lookup of the map keys, repeated for every
                        // operation.
                        if (TextToSymbol.ContainsKey(it.Operation))
                        {
                            // Deprecated
                            NetBase.ErrorFeedback.LogPartError(
                                ErrorKind.CompareTextDeprecated,
                                ErrorFeedbackExtension.GetNewExtendedErrorInfo(
                                    null,
                                    PartData.UId ?? 0,
                                    null,
                                    null,
                                    null,
                                    null,
                                    null,
                                    null,
                                    null,
                                    null,
                                    it.Name,
                                    TemplateType.FBLib,
                                    null));

                            // Any deprecated operation makes the whole update fail, yet the loop
                            // continues and the operation is still rewritten below.
                            success = false;
                        }

                        // Example: with a map entry from text T to symbol S, an operation T
                        // becomes S; an operation with no entry keeps its value.
                        if (TextToSymbol.TryGetValue(it.Operation, out string symbol))
                        {
                            it.Operation = symbol;
                        }
                    }
                }
            }

            return success;
        }

        #endregion Protected Methods
    }
}

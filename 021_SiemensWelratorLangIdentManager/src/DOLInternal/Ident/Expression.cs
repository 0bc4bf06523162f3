/*
 * Represents an expression operand whose persistent values live in a TempExpressionData instance.
 * The BRIVOBEX_UID and ConstantValue setters write only when the value differs and then mark the
 * matching attribute dirty. ConstantValue and the Type setter do their writes inside an
 * ident-manager transaction, while BRIVOBEX_UID does not open one. Consistency checking and
 * adapting are empty for expressions, and the visitor is dispatched to Visit_Expression.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using ExpressionAttributes = Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.ExpressionAttributes;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    [DebuggerDisplay("[Expression] {Name}  refId={RefId}  state={IdentState}")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Is instanciated by EntityFramework")]
    internal sealed class Expression : Operand, IExpressionPrivate, IExpressionInternal
    {
        internal Expression(TempExpressionData tempExpressionData) : base(tempExpressionData)
        {
            IdentBl = IdentBusinessLogics.Expression;
        }

        /// <summary>
        /// The cast throws an InvalidCastException if the ident data is not TempExpressionData.
        /// </summary>
        private TempExpressionData Data => (TempExpressionData)IdentData;

        /// <summary>
        /// Die eindeutige BRIVOBEX_UID eines Ausdrucks innerhalb eines BRIVOBEX-Blocks
        /// </summary>
        public int BRIVOBEX_UID
        {
            get => Data.BRIVOBEX_UID;
            set
            {
                // Unchanged values return without touching the data, so the dirty flag is set only
                // on a real change.
                if (Data.BRIVOBEX_UID != value)
                {
                    Data.BRIVOBEX_UID = value;
                    DirtyAttributes.SetDirty(ExpressionAttributes.BRIVOBEX_UID);
                }
            }
        }

        /// <summary>
        /// Gibt den Konstantenwert des Ausdrucks zurueck.
        /// </summary>
        public int? ConstantValue
        {
            get => Data.ConstantValue;
            set
            {
                var oldValue = Data.ConstantValue;
                // Nullable equality treats two nulls as equal, so clearing an already empty
                // constant value opens no transaction.
                if (oldValue == value)
                {
                    return;
                }

                // The write and its dirty mark happen in one transaction.
                using (BaseIdentManagerPrivate.Transaction())
                {
                    Data.ConstantValue = value;
                    DirtyAttributes.SetDirty(ExpressionAttributes.ConstantValue);
                }
            }
        }

        /// <summary>
        /// Performs ident dependend checks on Consistency (e.g. RefId)
        /// </summary>
        /// <param name="checkDeep">Perform a detailed check same as in VST</param>
        internal override void CheckInternal(bool checkDeep = false)
        {
            // no checks required
        }

        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            // ConsistencyChecks() is never necessary.
        }

        #region IIdentVisitor Members
        /// <summary>
        /// Vistor
        /// </summary>
        public override void Accept(IIdentVisitor tdv)
        {
            tdv.Visit_Expression(this);
        }
        #endregion

        /// <summary>
        /// Only the setter is overridden; reading Type uses the base implementation.
        /// </summary>
        public override ISplSwType Type
        {
            set
            {
                using (BaseIdentManagerPrivate.Transaction())
                {
                    // The incoming platform type is converted into the ident manager's own type
                    // representation, and only that result is stored in ImType.
                    var imType = ImTypeFactory.CreateImTypeFromSplType(value);
                    ImType = imType;
                }
            }
        }
    }
}

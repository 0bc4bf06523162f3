/*
 * Compares two operand idents for the V14 format and marks which operand attributes changed,
 * adding to the flags from the ident-level comparison in its base class. It checks the type RId,
 * type name, bit size and data type reference, and each check sets its own flag independently.
 * Derived synchronizers reach this through base and add their own checks; the class has no
 * Instance of its own.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Synchronize.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class OperandBlSynchronizer_V14 : IdentBlSynchronizer_V14
    {
        #region Construction

        /// <summary>
        ///     Constructor.
        /// </summary>
        protected OperandBlSynchronizer_V14()
        {
        }

        #endregion Construction

        #region IIdentDaSynchronizer Members

        /// <copydoc
        /// cref="Synchronize.Solution.Interfaces.IIdentBlSynchronizer.DetermineIdentChanges(IIdent,IIdent)" />
        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            IdentAttributes result = base.DetermineIdentChanges(newIdent, oldIdent);

            // op1 is the new ident and op2 the old one; both casts throw InvalidCastException for
            // idents that are not operands.
            IOperand op1 = (IOperand)newIdent;
            IOperand op2 = (IOperand)oldIdent;

            if (op1.Type.Rid != op2.Type.Rid)
            {
                result.SetDirty(OperandAttributes.TypeRId);
            }

            // String inequality is ordinal and case-sensitive here, so "Int" against "INT" marks
            // the type name dirty.
            if (op1.Type.Name != op2.Type.Name)
            {
                result.SetDirty(OperandAttributes.TypeName);
            }

            if (op1.BitSize != op2.BitSize)
            {
                result.SetDirty(OperandAttributes.BitSize);
            }

            // A changed data type reference is reported under the ElementaryTypeValueReference
            // flag.
            if (op1.DataTypeReference != op2.DataTypeReference)
            {
                result.SetDirty(OperandAttributes.ElementaryTypeValueReference);
            }

            return result;
        }

        #endregion IIdentDaSynchronizer Members
    }
}

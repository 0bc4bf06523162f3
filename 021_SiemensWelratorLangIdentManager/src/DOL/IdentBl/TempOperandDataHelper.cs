namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    using System;

    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <summary>
    /// This class provides helper methods for the datatype reference of operands
    /// </summary>
    internal static class TempOperandDataHelper
    {
        /// <summary>
        /// Gets the datatype reference from temp operand data as <see cref="ITypeOperand"/> object.
        /// </summary>
        /// <param name="getIdentFunc">
        /// The get Ident Func.
        /// </param>
        /// <param name="refId">
        /// The reference id.
        /// </param>
        /// <returns>
        /// Datatype reference as <see cref="ITypeOperand"/> object
        /// </returns>
        internal static ITypeOperand GetDataTypeObjectReference(Func<int, IIdent> getIdentFunc, int refId)
        {
            ITypeOperand typeOperand = null;
            if (refId != 0)
            {
                // An ident that exists but is not an ITypeOperand also yields null.
                typeOperand = getIdentFunc.Invoke(refId) as ITypeOperand;
            }

            return typeOperand;
        }

        /// <summary>
        /// Sets the datatype reference in temp operand data.
        /// </summary>
        /// <param name="data">
        /// The TempOperandData.
        /// </param>
        /// <param name="to">
        /// The new refId.
        /// </param>
        internal static void SetDataTypeObjectReference(TempOperandData data, ITypeOperand to)
        {
            int refId = 0;

            if (to != null)
            {
                // The id is read from the reference, so the data holds only the id and not the
                // object.
                refId = (to).RefId;
            }

            // A null reference is stored as 0, the value GetDataTypeObjectReference treats as "no
            // reference".
            data.DataTypeReference = refId;
        }
    }
}

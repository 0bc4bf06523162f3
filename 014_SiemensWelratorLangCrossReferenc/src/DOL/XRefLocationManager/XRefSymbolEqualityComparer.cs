/*
 * Compares XRef symbols only by their integer Id, through the single shared Instance.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    /// <summary>
    /// <see cref="IEqualityComparer{T}" /> of XRef symbols
    /// </summary>
    internal class XRefSymbolEqualityComparer : IEqualityComparer<IXRefSymbol>
    {
        #region Properties

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static XRefSymbolEqualityComparer Instance { get; } = new XRefSymbolEqualityComparer();

        #endregion

        #region Implementation of IEqualityComparer<in IXRefSymbol>

        bool IEqualityComparer<IXRefSymbol>.Equals(IXRefSymbol x, IXRefSymbol y)
        {
            // Two null symbols compare equal. A null and a non-null symbol are unequal, because
            // the null-conditional gives a null int? on one side and a value on the other.
            return x?.Id == y?.Id;
        }

        int IEqualityComparer<IXRefSymbol>.GetHashCode(IXRefSymbol obj)
        {
            // The hash is the Id itself, which matches Equals. A null argument throws
            // NullReferenceException.
            return obj.Id;
        }

        #endregion
    }
}

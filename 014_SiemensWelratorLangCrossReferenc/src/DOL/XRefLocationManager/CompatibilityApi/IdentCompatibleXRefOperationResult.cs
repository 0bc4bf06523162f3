/*
 * Collects ident-based operation wrappers. AddRange turns each executed operation of an internal
 * result into an IdentCompatibleXRefOperation and appends it, and ExectutedOperations exposes the
 * accumulated list.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi
{
    internal class IdentCompatibleXRefOperationResult : IIdentCompatibleXRefOperationResult
    {
        #region fields

        private IList<IIdentCompatibleXRefOperation> m_Operations;

        #endregion

        #region construction

        public IdentCompatibleXRefOperationResult()
        {
            m_Operations = new List<IIdentCompatibleXRefOperation>();
        }

        #endregion

        internal void AddRange(IXRefOperationResult result)
        {
            // A null result adds nothing, so callers can pass an optional result without checking
            // it first.
            if (result == null)
            {
                return;
            }

            // Repeated calls append rather than replace, and duplicates are kept, so the list
            // grows in call order.
            foreach (IXRefOperation entry in result.ExectutedOperations)
            {
                m_Operations.Add(new IdentCompatibleXRefOperation(entry));
            }
        }

        #region IIdentCompatibleXRefOperationResult

        /// <summary>
        /// Returns the live list, so operations added later show up in a sequence obtained earlier;
        /// adding while that sequence is being enumerated makes the List enumerator throw.
        /// </summary>
        public IEnumerable<IIdentCompatibleXRefOperation> ExectutedOperations => m_Operations;

        #endregion
    }
}

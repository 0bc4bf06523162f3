/*
 * Supervision-container check object for UDT types that yields one owner from the factory's type
 * method, the same method the block-type check object calls, applied to the inherited
 * m_SupervisionContainer.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Consistency;

namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
    internal class XRefCheckObjectUdtTypeSupervisionContainer : XRefCheckObjectSupervisionContainer
    {
        #region Construction

        internal XRefCheckObjectUdtTypeSupervisionContainer(ICoreObject supervisionContainer, IWorkingContext workingContext) :
            base(supervisionContainer, workingContext)
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The factory call is deferred until the sequence is enumerated and repeats on each
        /// enumeration, so every pass yields one new owner.
        /// </summary>
        protected override IEnumerable<IXRefOwner> CreateProDiagXrefOwners(IProDiagXRefOwnersFactory proDiagXRefOwnersFactory)
        {
            yield return proDiagXRefOwnersFactory.CreateTypeSupervisionContainerXrefOwner(m_SupervisionContainer);
        }

        #endregion
    }
}

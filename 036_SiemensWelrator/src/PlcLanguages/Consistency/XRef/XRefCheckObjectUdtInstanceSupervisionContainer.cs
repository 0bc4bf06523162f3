/*
 * Supervision-container check object whose only override supplies one owner, created by the
 * factory's UDT-instance method from the inherited m_SupervisionContainer; everything else comes
 * from the base class.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Consistency;

namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
    internal class XRefCheckObjectUdtInstanceSupervisionContainer : XRefCheckObjectSupervisionContainer
    {
        #region Construction

        internal XRefCheckObjectUdtInstanceSupervisionContainer(ICoreObject supervisionContainer, IWorkingContext workingContext) :
            base(supervisionContainer, workingContext)
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// This yields exactly one element, and the factory is not invoked until a caller starts
        /// iterating; each later iteration invokes it again.
        /// </summary>
        protected override IEnumerable<IXRefOwner> CreateProDiagXrefOwners(IProDiagXRefOwnersFactory proDiagXRefOwnersFactory)
        {
            yield return proDiagXRefOwnersFactory.CreateUdtInstanceSupervisionContainerXrefOwner(m_SupervisionContainer);
        }

        #endregion
    }
}

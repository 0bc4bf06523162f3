/*
 * Supervision-container check object that differs from its base only in its owner list: the
 * override yields one owner, which the factory's block-instance method builds from the inherited
 * m_SupervisionContainer.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Consistency;

namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
    internal class XRefCheckObjectBlockInstanceSupervisionContainer : XRefCheckObjectSupervisionContainer
    {
        #region Construction

        public XRefCheckObjectBlockInstanceSupervisionContainer(ICoreObject supervisionContainer, IWorkingContext workingContext) : 
            base(supervisionContainer, workingContext)
        {

        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// This is an iterator, so the factory is not called until the result is enumerated, and
        /// each new enumeration calls it again and yields a fresh single owner.
        /// </summary>
        protected override IEnumerable<IXRefOwner> CreateProDiagXrefOwners(IProDiagXRefOwnersFactory proDiagXRefOwnersFactory)
        {
            yield return proDiagXRefOwnersFactory.CreateBlockInstanceSupervisionContainerXrefOwner(m_SupervisionContainer);
        }

        #endregion
    }
}

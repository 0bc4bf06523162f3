/*
 * Supervision-container check object for block types that changes only how owners are made: the
 * override yields one owner built by the factory's type method from the inherited
 * m_SupervisionContainer.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Consistency;

namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
    internal class XRefCheckObjectBlockTypeSupervisionContainer : XRefCheckObjectSupervisionContainer
    {
        #region Construction

        internal XRefCheckObjectBlockTypeSupervisionContainer(ICoreObject supervisionContainer, IWorkingContext workingContext) :
            base(supervisionContainer, workingContext)
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The factory call is deferred until enumeration, and it repeats on every pass over the
        /// result, so repeated enumerations create separate owner objects.
        /// </summary>
        protected override IEnumerable<IXRefOwner> CreateProDiagXrefOwners(IProDiagXRefOwnersFactory proDiagXRefOwnersFactory)
        {
            yield return proDiagXRefOwnersFactory.CreateTypeSupervisionContainerXrefOwner(m_SupervisionContainer);
        }

        #endregion
    }
}

/*
 * Supplies the xref check with the owners and ident manager of one core object: GetXRefOwners
 * yields at most one owner built by the factory for that object, and GetIdentManager looks up the
 * ident manager for the same object. The caller groups the returned owners by NetId, so this set
 * decides which networks count as owned when it searches for locations without an owner.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
    internal class XRefCheckObjectBIS : IXRefCheckObject
    {
        private readonly ICoreObject m_CoreObject;
        private readonly IWorkingContext m_WorkingContext;

        public virtual IEnumerable<IXRefOwner> GetXRefOwners()
        {
            var result = new List<IXRefOwner>();

            IXRefOwner xRefOwner = XRefOwnerFactory.CreateForBIS(m_CoreObject, m_WorkingContext);
            // A null owner is left out and the list stays empty, so that network's locations then
            // have no matching owner.
            if (xRefOwner != null)
            {
                result.Add(xRefOwner);
            }

            return result;
        }

        /// <summary>
        /// Returns first IdentManager,which is found in coreObject.
        /// </summary>
        /// <returns>IIdentManager</returns>
        public IIdentManager GetIdentManager()
        {
            return IdentManagerUtilities.GetIdentManagerFor(this.m_CoreObject);
        }

        /// <summary>
        /// CoreObject, which is checked
        /// </summary>
        public ICoreObject CoreObject
        {
            get
            {
                return this.m_CoreObject;
            }
        }

        /// <summary>
        /// A null working context is accepted and handed to the factory unchecked.
        /// </summary>
        internal XRefCheckObjectBIS(ICoreObject coreObject, IWorkingContext workingContext)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            this.m_CoreObject = coreObject;
            m_WorkingContext = workingContext;
        }
    }
}

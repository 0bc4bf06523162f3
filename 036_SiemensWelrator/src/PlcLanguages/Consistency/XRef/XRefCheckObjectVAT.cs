/*
 * Wraps a variable-table core object for cross-reference checking: it yields at most one owner
 * built by XRefOwnerFactory.CreateForVAT and resolves the ident manager for the same object.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;

namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
	internal class XRefCheckObjectVAT : IXRefCheckObject
	{
	    private readonly ICoreObject m_CoreObject;
	    private readonly IWorkingContext m_WorkingContext;

	    internal XRefCheckObjectVAT(ICoreObject coreObject, IWorkingContext workingContext)
		{
			if (coreObject == null)
			{
				throw new ArgumentNullException("coreObject");
			}
			this.m_CoreObject = coreObject;
			// The working context may be null here; it is only passed on when owners are created.
			this.m_WorkingContext = workingContext;
		}

		public IEnumerable<IXRefOwner> GetXRefOwners()
		{
			// A fresh list is built on every call, so owners are not cached between calls.
			List<IXRefOwner> owners = new List<IXRefOwner>();
			IXRefOwner xrefOwner = XRefOwnerFactory.CreateForVAT(this.m_CoreObject, this.m_WorkingContext);
			if (xrefOwner != null)
			{
				owners.Add(xrefOwner);
			}
			return owners;
		}

		public IIdentManager GetIdentManager()
		{
		    return IdentManagerUtilities.GetIdentManagerFor(m_CoreObject);
		}

		public ICoreObject CoreObject
		{
			get
			{
				return this.m_CoreObject;
			}
		}
	}
}

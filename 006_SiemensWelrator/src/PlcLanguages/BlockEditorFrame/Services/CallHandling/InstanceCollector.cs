/*
 * Holds the caller, callee and required type for an instance search that subclasses carry out in
 * FindInstances, yielding selectable instances. All three values are fixed at construction. The
 * constructor requires a caller and at least one of callee or required type, so a subclass always
 * has something to match against.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    internal abstract class InstanceCollector
    {
	    protected ICoreObject Caller
	    {
		    get { return m_Caller; }
	    }

	    protected ICoreObject Callee
	    {
		    get { return m_Callee; }
	    }

	    protected ICoreObject RequiredType
	    {
		    get { return m_RequiredType; }
	    }

	    protected InstanceCollector(ICoreObject caller, ICoreObject callee, ICoreObject requiredType)
	    {
		    if(caller == null)
			    throw new ArgumentNullException("caller");
		    // Callee may be null only when a required type is given; if both are null the
		    // constructor throws.
		    if(callee == null && requiredType == null)
				throw new ArgumentException("Parameter must not be null when parameter 'callee' is not specified.", "requiredType");

		    m_Caller = caller;
		    m_Callee = callee;
		    m_RequiredType = requiredType;
	    }
		
		public abstract IEnumerable<ISelectableInstance> FindInstances();

		private readonly ICoreObject m_Caller;
		private readonly ICoreObject m_Callee;
		private readonly ICoreObject m_RequiredType;
    }
}

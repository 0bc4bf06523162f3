/*
 * Creates business logic objects for OB event core objects and takes part in the DLC lifecycle.
 * Attach stores the working context, and Clone builds a new factory attached to the context it is
 * given. CanUnload always reports OK, and Detach, PostAttach and PreDetach do nothing.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

internal class OBEventBusinesslogicFactory : IBusinessLogicObjectFactory, IDlc
{
    private IWorkingContext m_WorkingContext;

    PreDetachResults IDlc.CanUnload => PreDetachResults.OK;

    string IDlc.ClassName => GetType().Name;

    IWorkingContext IDlc.WorkingContext => m_WorkingContext;

    bool IDlc.Attach(IWorkingContext workingContext)
    {
        m_WorkingContext = workingContext;
        return true;
    }

    IBusinessLogicObject IBusinessLogicObjectFactory.CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
    {
        // A null core object throws.
        if (coreObject == null)
        {
            throw new ArgumentNullException("coreObject");
        }
        // Deleted core objects and core objects being deleted get no business logic; the caller
        // receives null.
        if (coreObject.IsDeleted || coreObject.IsDeleting)
        {
            return null;
        }
        OBEventBusinesslogic oBEventBusinesslogic = new OBEventBusinesslogic();
        ((IBusinessLogicObject)oBEventBusinesslogic).CoreObject = coreObject;
        return oBEventBusinesslogic;
    }

    IDlc IDlc.Clone(IWorkingContext workingContext)
    {
        if (workingContext == null)
        {
            throw new ArgumentNullException("workingContext");
        }
        OBEventBusinesslogicFactory oBEventBusinesslogicFactory = new OBEventBusinesslogicFactory();
        ((IDlc)oBEventBusinesslogicFactory).Attach(workingContext);
        return oBEventBusinesslogicFactory;
    }

    void IDlc.Detach()
    {
    }

    void IDlc.PostAttach()
    {
    }

    void IDlc.PreDetach()
    {
    }
}

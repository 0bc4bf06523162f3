/*
 * Extension methods on ICoreObject that read a typed attribute set and load DLCs through the
 * object's working context. LoadDlc and TryLoadDlc both resolve that context with
 * GetWorkingContext and differ only in the extra false passed to Load.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.Common.Toolbox
{
    public static class CoreObjectExtensions
    {
        public static TAttributeSet TryGetAttributeSet<TAttributeSet>(this ICoreObject coreObject)
            where TAttributeSet : class
        {
            if (coreObject == null) { throw new ArgumentNullException(nameof(coreObject)); }
            // The explicit cast gives null when no set comes back, but throws InvalidCastException
            // if the returned object is not a TAttributeSet.
            return (TAttributeSet)coreObject.GetAttributeSet(typeof(TAttributeSet), false);
        }

        public static IWorkingContext GetWorkingContext(this ICoreObject contextBoundObject)
        {
            if (contextBoundObject == null) { throw new ArgumentNullException("contextBoundObject"); }

            // The object itself is preferred as provider; a service is requested only when it is
            // not one, and a null from both leads to the Context fallback below.
            var wcp = contextBoundObject as IWorkingContextProvider ?? ServiceProviderHelper.AccessService<IWorkingContextProvider>(contextBoundObject);
            if (wcp == null)
            {
                return contextBoundObject.Context.WorkingContext;
            }

            return wcp.WorkingContext;
        }

        public static T LoadDlc<T>(this ICoreObject contextBoundObject, string serviceId)
        {
            return (T)contextBoundObject.GetWorkingContext().DlcManager.Load(serviceId);
        }

        public static T TryLoadDlc<T>(this ICoreObject contextBoundObject, string serviceId)
        {
            return (T)contextBoundObject.GetWorkingContext().DlcManager.Load(serviceId, false);
        }
    }
}

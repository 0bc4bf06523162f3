/*
 * Turns core objects of the IPI target model into proxy business logic and resolves target
 * instance proxies by object id. CreateBusinessLogicObject picks the proxy class from the object's
 * type id and gives every proxy this instance's one adapter factory. GetTargetInstanceProxy looks
 * the object up in the project context, falling back to a lookup that also returns deleted
 * objects.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.BL;
using Siemens.Welrator.Lang.IPI.Target.Model;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Common.Toolbox;

namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    internal sealed class IpiTargetBlFactory : ITargetBlFactory, IIpiBusinessLogicFactory
    {
        internal IpiTargetBlFactory(
            IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
        }

        public IIpiBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject)
        {
            var objectType = coreObject.GetObjectType();
            // Only the IpiTargetInstance and IpiTargetType ids are handled; any other type yields
            // null.
            if (objectType.Id == IpiTargetInstance.TypeId)
            {
                return new IpiTargetInstanceProxy(coreObject, m_AdapterFactory);
            }

            if (objectType.Id == IpiTargetType.TypeId)
            {
                return new IpiTargetTypeProxy(coreObject, m_AdapterFactory);
            }

            return null;
        }

        public IIpiTargetInstanceProxy GetTargetInstanceProxy(ObjectId objectId)
        {
            // The context is fetched through the working context's core persistence on every call
            // rather than cached.
            var coreContext = GetProjectCoreContext();
            var coreObject = coreContext.LookupInstance(objectId);
            if (coreObject == null)
            {
                // Cannot find the deleted instance with the default load params, so use the ones that load deleted instance.
                var loadParams = new LoadParams()
                {
                    ReturnDeletedObjects = true,
                };
                // Runs only after the default lookup misses, so live objects are found without
                // loading deleted ones; if this lookup also misses, the result is null.
                coreObject = coreContext.LookupInstance(objectId, loadParams);
                if (coreObject == null)
                {
                    return null;
                }
            }
            
            return coreObject.GetBusinessLogic<IIpiTargetInstanceProxy>();
        }

        private Automation.ObjectFrame.ICoreContext GetProjectCoreContext()
        {
            return m_WorkingContext.GetCorePersistence().ProjectContext;
        }

        private readonly IWorkingContext m_WorkingContext;
        /// <summary>
        /// One adapter factory is passed to every proxy this factory creates.
        /// </summary>
        private readonly ICoreObjectAdapterFactory m_AdapterFactory = new CoreObjectAdapterFactory();

    }
}

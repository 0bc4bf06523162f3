/*
 * Builds the online block objects and the runtime-group, control and program-info objects over an
 * online access proxy. Every proxy-based create method returns null instead of throwing when no
 * proxy is given. The runtime-group and control objects also receive this factory, so they can
 * create further objects through it. No services are registered here.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.Blocks;
using Siemens.Welrator.Safety.Tia.OnlineService.Blocks.Attributes;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;
using ServiceContainer = global::Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Factories
{
    internal class BlockFactory : AbstractFactory, IBlockFactory
    {
        public BlockFactory(ServiceContainer.IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
        }

        /// <summary>
        /// A null proxy yields null rather than an exception, so callers must check the result; the
        /// other proxy-based create methods follow the same rule.
        /// </summary>
        public IFOnlineBlock CreateFOnlineBlock(IFOnlineAccessProxy accessProxy)
        {
            if (accessProxy != null)
            {
                return new FOnlineBlock(accessProxy);
            }
            return null;
        }

        public IFOnlineObject CreateFOnlineObject(IFOnlineAccessProxy accessProxy)
        {
            if (accessProxy != null)
            {
                return new FOnlineObject(accessProxy);
            }
            return null;
        }

        public IFOnlineUdt CreateFOnlineUdt(IFOnlineAccessProxy accessProxy)
        {
            if (accessProxy != null)
            {
                return new FOnlineUdt(accessProxy);
            }
            return null;
        }

        public IFailsafeRuntimeGroup CreateFailsafeRuntimeGroup(IFOnlineAccessProxy accessProxy)
        {
            if (accessProxy != null)
            {
                return new FailsafeRuntimeGroup(accessProxy, this) as IFailsafeRuntimeGroup;
            }
            return null;
        }

        public IFailsafeControl CreateFailsafeControl(IFOnlineAccessProxy accessProxy)
        {
            if (accessProxy != null)
                return new FailsafeControl(accessProxy, this) as IFailsafeControl;
            return null;
        }

        /// <summary>
        /// The program-info and runtime-group data objects need no proxy, so these two methods
        /// always return a new instance.
        /// </summary>
        public IFailsafeProgramInfo CreateFailsafeProgramInfo()
        {
            return new FailsafeProgramInfo();
        }

        public IFailsafeRtgData CreateFailsafeRtgData()
        {
            return new FailsafeRtgData();
        }

        /// <summary>
        /// Reachable only through the IBlockFactory interface. Succeeds only when T is exactly
        /// IGlobalFioStatusOnlineBlock and the object is a concrete FOnlineBlock. Any other T, or
        /// an object of another class, gives false with decoratedObject left as default(T).
        /// </summary>
        bool IBlockFactory.TryDecorateOnlineObject<T>(IFOnlineObject onlineObject, out T decoratedObject)
        {
            decoratedObject = default(T);
            if (typeof(T) != typeof(IGlobalFioStatusOnlineBlock))
            {
                return false;
            }
            if (!(onlineObject is FOnlineBlock fOnlineBlock))
            {
                return false;
            }
            decoratedObject = new GlobalFioStatusOnlineBlock(fOnlineBlock) as T;
            // The as-cast gives null if the wrapper is not a T, so the return value reports
            // whether the decoration took effect.
            return decoratedObject != null;
        }
    }
}

/*
 * Supplies identifier helper objects for debug information through the IIdentHelperFactory
 * interface. Each of the thirteen methods builds a new instance of one concrete helper class and
 * returns it typed as IIdentHelper, passing on the ident manager, ident depository, working
 * context and debug block ident cache in that order without inspecting them. The factory has no
 * fields, so calls share no state, need no particular order and can be repeated. Anything shared
 * between the created helpers comes only from what the caller passes in, such as one cache object
 * given to several helpers.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.Factory
{
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

    /// <summary>
    /// Callers pick a helper kind by calling a method instead of naming the concrete class. Any
    /// method added to IIdentHelperFactory needs a matching public method here for the class to
    /// compile.
    /// </summary>
    internal class IdentHelperFactory : IIdentHelperFactory
    {
        /// <summary>
        /// Every call creates a new NativeIdentHelper rather than reusing one, so two calls with
        /// identical arguments give two distinct objects.
        /// </summary>
        public IIdentHelper GetNewNativeIdentHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
        {
            // No argument is checked here. A null value goes straight to the constructor, and how
            // it is handled depends on that constructor.
            return new NativeIdentHelper(identManager, identDepository, workingContext, debugBlockIdentCache);
        }

        public IIdentHelper GetNewConstantHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
        {
            return new ConstantHelper(identManager, identDepository, workingContext, debugBlockIdentCache);
        }

        /// <summary>
        /// This method differs from its siblings only in the class it constructs.
        /// </summary>
        public IIdentHelper GetNewAufDBBlockHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
        {
            return new AufDBBlockHelper(identManager, identDepository, workingContext, debugBlockIdentCache);
        }

        public IIdentHelper GetNewOperandTempHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
        {
            return new OperandTempHelper(identManager, identDepository, workingContext, debugBlockIdentCache);
        }

        public IIdentHelper GetNewAlarmHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
        {
            return new AlarmHelper(identManager, identDepository, workingContext, debugBlockIdentCache);
        }

        public IIdentHelper GetNewNativeRegisterHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
        {
            return new NativeRegisterHelper(identManager, identDepository, workingContext, debugBlockIdentCache);
        }

        public IIdentHelper GetNewSimpleAccessHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
        {
            return new SimpleAccessHelper(identManager, identDepository, workingContext, debugBlockIdentCache);
        }

        /// <summary>
        /// Each helper constructor takes the four values in the same positions as this signature,
        /// so reordering parameters here must be matched in every constructor call.
        /// </summary>
        public IIdentHelper GetNewGlobalAccessHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
        {
            return new GlobalAccessHelper(identManager, identDepository, workingContext, debugBlockIdentCache);
        }

        public IIdentHelper GetNewNativeIndirectHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
        {
            return new NativeIndirectHelper(identManager, identDepository, workingContext, debugBlockIdentCache);
        }

        public IIdentHelper GetNewInterfaceAccessHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
        {
            return new InterfaceAccessHelper(identManager, identDepository, workingContext, debugBlockIdentCache);
        }

        public IIdentHelper GetNewAddressHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
        {
            return new AddressHelper(identManager, identDepository, workingContext, debugBlockIdentCache);
        }

        public IIdentHelper GetNewNativeAreaAccessHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
        {
            return new NativeAreaAccessHelper(identManager, identDepository, workingContext, debugBlockIdentCache);
        }

        /// <summary>
        /// The helper receives the same debugBlockIdentCache reference the caller passed, so
        /// helpers built from one cache all work on that single object.
        /// </summary>
        public IIdentHelper GetNewVirtualIdentHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
        {
            return new VirtualIdentHelper(identManager, identDepository, workingContext, debugBlockIdentCache);
        }
    }
}

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces
{
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

    /// <summary>
    /// Creates one ident helper per kind of ident. Every helper gets the same ident manager,
    /// depository, working context and cache, so reference ids stay consistent across all kinds.
    /// </summary>
    internal interface IIdentHelperFactory
    {
        /// <summary>
        /// Returns a new instance of the virtual ident helper - used for all of the operand identites are not depending from the 
        /// actually mnemonic allways know.
        /// </summary>
        IIdentHelper GetNewVirtualIdentHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache);

        /// <summary>
        /// Returns a new instance of the native commonly used ident helper - used for most of the native operand idents.
        /// </summary>
        IIdentHelper GetNewNativeIdentHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache);

        /// <summary>
        /// Returns a new instance of the constant ident helper - used for all our constant objects, which overwrite their own version
        /// properties and have to handle them specially.
        /// </summary>
        IIdentHelper GetNewConstantHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache);

        /// <summary>
        /// Returns a new instance of the authorized db block helpr - used for parameter idents and all other idents that axis for an
        /// AUF DB ANYvalue.
        /// </summary>
        IIdentHelper GetNewAufDBBlockHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache);

        /// <summary>
        /// Returns a new instance of the operand temp ident helper.
        /// </summary>
        IIdentHelper GetNewOperandTempHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache);

        /// <summary>
        /// Returns a new instance of the alarm ident helper.
        /// </summary>
        IIdentHelper GetNewAlarmHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache);

        /// <summary>
        /// Returns a new instance of the native register ident helper.
        /// </summary>
        IIdentHelper GetNewNativeRegisterHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache);

        /// <summary>
        /// Returns a new instance of the simple access ident helper.
        /// </summary>
        IIdentHelper GetNewSimpleAccessHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache);

        /// <summary>
        /// Returns a new instance of the gloabl access ident helper.
        /// </summary>
        IIdentHelper GetNewGlobalAccessHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache);

        /// <summary>
        /// Returns a new instance of the native indirect ident helper.
        /// </summary>
        IIdentHelper GetNewNativeIndirectHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache);

        /// <summary>
        /// Returns a new instance of the interface access ident helper.
        /// </summary>
        IIdentHelper GetNewInterfaceAccessHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache);

        /// <summary>
        /// Returns a new instance of the address ident helper.
        /// </summary>
        IIdentHelper GetNewAddressHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache);

        /// <summary>
        /// Returns a new instance of the native absolute area access ident helper.
        /// </summary>
        IIdentHelper GetNewNativeAreaAccessHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache);
    }
}

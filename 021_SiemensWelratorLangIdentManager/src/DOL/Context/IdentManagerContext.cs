/*
 * Declares the internal context an ident manager works in, and a factory that builds one from a
 * core object. The context bundles the target, unit service, block, context object and root
 * object, together with lookup strategies and an ident service provider. GetIdentManagerRootState,
 * IsValid, RefreshUnitInfo and ResetUnitInfo are methods rather than properties, so their results
 * can differ from one call to the next. IdentManagerContextFlags is a flags enum with a single set
 * bit.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Context
{
    [Flags]
    internal enum IdentManagerContextFlags
    {
        None = 0,
        /// <summary>
        /// Value 1 is a single bit, so any further flag needs 2, 4 and so on to combine with it
        /// through bitwise OR.
        /// </summary>
        WasInstantiatedFromTypelib_V14Compat = 1
    }
}

namespace Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces
{
    internal interface IIdentManagerContextInternal
    {
        IdentManagerStrategies IdentLookupBehaviour { get; }

        ITargetInfo Target { get; }

        IImUnitService UnitService { get; }

        IBlockInfo Block { get; }

        string ContextObjectName { get; }

        ICoreObject ContextObject { get; }

        ICoreObject IdentManagerRoot { get; }

        IdentManagerRootState GetIdentManagerRootState();

        IIdentManagerContext ExternalContext { get; }

        string InternalDebugIdentification { get; }

        bool IsValid();

        IIdentServiceProvider VersionAwareIdentServiceProvider { get; }

        ICoreObject TagCreationRoot { get; }

        void RefreshUnitInfo();

        void ResetUnitInfo();

        bool IsLocalBlockInterfaceAccessSupported { get; }

        string NamespaceOfContextObject { get; }

        string EntityNameOfContextObject { get; }
    }

    internal interface IIdentManagerContextInternalFactory
    {
        /// <summary>
        /// The only creation path declared here: the whole context is derived from one ICoreObject.
        /// </summary>
        IIdentManagerContextInternal GetIdentManagerContextInternal_FromCoreObject(ICoreObject coreObject);
    }
}

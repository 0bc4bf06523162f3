using Siemens.Automation.ObjectFrame;
using PEC = Siemens.Welrator.PlcLanguages.IdentManager.IdentManagerException;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities.ArgumentChecking;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLanguages.OB;
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.TestInterfaces;
using BlockInfo = Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.BlockInfo;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Context
{
    /// <summary>
    /// This interface represents the local context in which the Ident Manager
    /// operates.
    /// It is a combination of some UnitService information, e.g. the root namespace
    /// of the unit, and block information, e.g. the IkdContext,
    /// and the meta library info. Using the supplier interface it can be
    /// used to pass the context of calls.
    ///
    /// The context is created locally and only exists as part of method
    /// parameters.
    /// </summary>

    internal sealed class IdentManagerContextInternal : ITagContextProvider, IIdentManagerContextInternalForTest, IIdentManagerContextInternal
    {
        #region private fields
        private readonly IImUnitServiceProvider m_UnitProvider;
        private IIdentServiceProvider m_IdentServiceProvider;
        #endregion

        internal IdentManagerContextInternal(IIdentManagerContext context, ICoreObject identManagerRoot, ITargetInfo ti, IImUnitServiceProvider unitServiceProvider, BlockInfo bi, string internalDebugInfo)
        {
            // All inputs except the debug text are required; a null throws at once.
            this.ExternalContext = context ?? throw new ArgumentNullException(nameof(context));
            this.IdentManagerRoot = identManagerRoot ?? throw new ArgumentNullException(nameof(identManagerRoot));
            this.Target = ti ?? throw new ArgumentNullException("ti");
            this.m_UnitProvider = unitServiceProvider ?? throw new ArgumentNullException(nameof(unitServiceProvider));
            this.Block = bi ?? throw new ArgumentNullException(nameof(bi));
            this.InternalDebugIdentification = internalDebugInfo;
        }

        #region ITagContextProvider Members

        /// <summary>
        /// If TagCreation.Root.IsEmpty then an offline (unitless) creation root is assumed. The following logic will be applied
        /// to determine the correct root: If the current block is a part of an unit, this unit instead of the target is returned
        /// If the current block is not part of an unit, the target is returned.
        /// </summary>
        public ICoreObject TagCreationRoot
        {
            get
            {
                // A usable unit takes priority over the target as the place where tags are
                // created.
                if ((this.UnitService != null) && (this.UnitService.CanBeUsed))
                {
                    var businessLogicOfObject = this.UnitService.Unit;
                    return businessLogicOfObject?.CoreObject;
                }

                return this.Target?.TargetCoreObject;
            }
        }

        public IdentManagerStrategies IdentLookupBehaviour
        {
            get
            {
                return this.ExternalContext.UseAbsoluteLookup_ForTagAccess ? IdentManagerStrategies.UseIdentNamesDirectly : IdentManagerStrategies.None;
            }
        }

        #endregion

        public ITargetInfo Target { get; }

        private IImUnitService m_UnitService;

        public IImUnitService UnitService
        {
            get
            {
                // Loaded lazily; ResetUnitInfo clears it so the next access asks the provider
                // again.
                if (this.m_UnitService == null)
                {
                    this.m_UnitService = this.m_UnitProvider.GetImUnitService;
                }

                return this.m_UnitService;
            }
        }

        /// <summary>
        /// Raw field with no lazy load: null before the first UnitService access or after a reset.
        /// </summary>
        public IImUnitService UnitServiceField { get { return m_UnitService; } }

        public IBlockInfo Block { get; }

        public string NamespaceOfContextObject { get { return this.GetCurrentNamespaceOfContextObject(); } }
        public string EntityNameOfContextObject { get { return this.GetEntityNameOfContextObject(); } }
        public string ContextObjectName { get; }

        public IIdentManagerContext ExternalContext { get; }

        public string InternalDebugIdentification { get; }

        public ICoreObject ContextObject
        {
            get { return this.ExternalContext.ContextObject; }
        }

        public ICoreObject IdentManagerRoot { get; }

        public IdentManagerRootState GetIdentManagerRootState()
        {
            var result = IdentManagerRootState.None;

            if (GlobalContext.CurrentContext.HasFlag(OperationContext.UpgradingObjects))
            {
                result |= IdentManagerRootState.GeneralUpgrade;
            }

            if (this.IdentManagerRoot.GetExpandoAttribute<bool>(@"IdentManagerRootState.ModelUpgrade"))
            {
                result |= IdentManagerRootState.ModelUpgrade;
            }

            return result;
        }

        /// ContextObject belongs to a live ICoreObject aggregation (and is neither deleted nor being deleted)
        public bool IsValid()
        {
            return (this.ContextObject != null && !this.ContextObject.IsDeleted && !this.ContextObject.IsDeleting);
        }

        public IIdentServiceProvider VersionAwareIdentServiceProvider
        {
            get
            {
                // While upgrading, the upgrade provider replaces the cached one on every access.
                // This needs an exact match of the context, unlike HasFlag in
                // GetIdentManagerRootState.
                if (GlobalContext.CurrentContext == OperationContext.UpgradingObjects)
                {
                    m_IdentServiceProvider = DAC.Storage.IdentServiceProvider.IdentServiceProvider_ForUpgrade;
                }
                // Outside an upgrade the provider cached so far is kept, even the upgrade one if
                // it was set earlier.
                return m_IdentServiceProvider ?? (m_IdentServiceProvider = DAC.Storage.IdentServiceProvider.IdentServiceProvider_Latest);
            }
        }

        /// <summary>
        /// False for the BlockInfo.Null placeholder, which has no block object.
        /// </summary>
        public bool IsLocalBlockInterfaceAccessSupported => this.Block?.BlockCoreObject != null;

        public void RefreshUnitInfo() { this.UnitService.AdaptToNewEnvironment(this.Target, this.ContextObject); }

        /// <summary>Reset the UnitService to the "UnInitialized" state, so that ASAP the Unit is computed again. 
        /// Required for IDBs and other cases where the Unit isn't determinable, e.g. if IDB & FB were created from 2 SEs
        /// but the current ICoreObject context is not bound to the Unit with that SE, try happens only ==> Lazy !
        /// </summary>
        public void ResetUnitInfo() { this.m_UnitService = null; }

        #region private methods

        private string GetCurrentNamespaceOfContextObject()
        {
            var logicObject = this.Block?.BlockBl;
            var namespaceEntity = logicObject?.GetService<INamespaceEntity>();
            // Empty when there is no block or no namespace service, never null.
            return namespaceEntity != null ? namespaceEntity.Namespace : string.Empty;

        }

        private string GetEntityNameOfContextObject()
        {
            string result = string.Empty;

            var logicObject = this.Block?.BlockBl;

            if (logicObject != null)
            {
                var namespaceEntity = logicObject.GetService<INamespaceEntity>();
                // Falls back to the plain block name when the object has no namespace service.
                result = namespaceEntity != null ? namespaceEntity.EntityName : logicObject.Name;
            }

            return result;
        }

        #endregion

    }
}

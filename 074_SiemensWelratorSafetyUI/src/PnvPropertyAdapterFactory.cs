using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.Codegen;
using Siemens.Welrator.Safety.Interface.FailsafeCompareService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using ICsharpCoherencyCheckerDlc = Siemens.Welrator.Safety.Interface.ICsharpCoherencyCheckerDlc;
using Icon = Siemens.Welrator.Safety.UI.Resources.Global;
using ImageResource = global::Siemens.Automation.Basics.ImageResource;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Factory class for creating instances based on <see cref="IPnvPropertyAdapter"/>.
    /// </summary>
    internal class PnvPropertyAdapterFactory : AbstractFactory, IPnvPropertyAdapterFactory
    {
        /// <summary>
        /// Initializes a new instance of <see cref="PnvPropertyAdapterFactory"/>.
        /// </summary>
        /// <param name="serviceContainer"><see cref="IServiceContainer"/></param>
        public PnvPropertyAdapterFactory(IServiceContainer serviceContainer) : base(serviceContainer) { }

        /// <summary>
        /// Online Tree Service Provider.
        /// </summary>
        private IServiceProvider OnlineTreeServiceProvider
        {
            get { return Resolve<IServiceProvider>(); }
        }

        protected override void RegisterServices()
        {
            // Each interface maps to one DLC; Resolve in this factory finds only what is listed
            // here.
            Register<IAuthorizationStateChanged>(Dlcs.ProtectionDialogManager);
            Register<IFailsafeAccessControl>(Dlcs.FailsafeAccessControl);
            Register<IConsistencyCheckService>(Dlcs.ConsistencyCheckService);
            Register<IFailsafeCompareService>(Dlcs.FailsafeCompareService);
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<IServiceProvider>(Dlcs.OnlineTreeService);
            Register<IOnlineEventProvider>(Dlcs.OnlineEventProvider);
            Register<ISynchronizeInvoke>(Dlcs.ThreadSynchronizer);
            Register<IHSystemInformation>(Dlcs.HSystemInformation);
        }

        /// <summary>
        /// Creates new instance of <see cref="IPropertyAdapter"/> for Safety name. (Safety Library, Scope Card Reader, Scope Life List)
        /// </summary>
        /// <returns>new instance of <see cref="IPropertyAdapter"/>.</returns>
        public IPropertyAdapter CreatePnvSafetyNamePropertyAdapter()
        {
            return new SafetyNameAdapter();
        }

        /// <summary>
        /// Creates new instance of <see cref="IPropertyAdapter"/> for the standard safety icon.
        /// </summary>
        /// <returns>new instance of <see cref="IPropertyAdapter"/>.</returns>
        public IPropertyAdapter CreatePnvSafetyIconPropertyAdapter()
        {
            return new SafetyIconAdapter();
        }

        /// <summary>
        /// Creates new instance of <see cref="IPropertyAdapter"/> for the extra safety icon.
        /// </summary>
        /// <returns>
        /// New instance of <see cref="SafetyExtraIconAdapter" /> in
        /// order to become able to determine if icon is passwordprotected, unprotected or NoAccessControl.
        /// </returns>
        public IPropertyAdapter CreatePnvSafetyExtraIconPropertyAdapter(ICoreObject coreObject)
        {
            // Card reader, life list and library scopes get no lock icon whatever their access
            // right.
            if (IecplUtilities.IsScopeCardReader(coreObject) ||
                IecplUtilities.IsScopeLifeList(coreObject) ||
                IecplUtilities.IsScopeLibrary(coreObject))
            {
                return new SafetyDefaultExtraIconAdapter(coreObject, new Dictionary<AccessRight, ImageResource>
                {
                    { AccessRight.NoAccessControl, null }
                });
            }

            // Only write and read access show an icon (lock and unlock); the other rights map to
            // no image.
            var dictionary = new Dictionary<AccessRight, ImageResource>
            {
                { AccessRight.WriteAccess, new ImageResource(Icon.ICO_LOCK) },
                { AccessRight.ReadAccess,  new ImageResource(Icon.ICO_UNLOCK) },
                { AccessRight.NoAccessControl, null },
                { AccessRight.WriteAccessNoLock, null }
            };

            return new SafetyExtraIconAdapter(coreObject,
                                              Resolve<IAuthorizationStateChanged>(),
                                              Resolve<IFailsafeAccessControl>(),
                                              dictionary);
        }

        /// <summary>
        /// Creates new instance of <see cref="IPropertyAdapter"/> for safety status icon.
        /// </summary>
        /// <param name="fCpu"><see cref="PnvCompareState"/> is retreived online through the asoociated <see cref="IFOnlineDlc" />.
        /// <see cref="ICsharpCoherencyCheckerDlc"/> <see cref="SafetyPrgCheckState"/> is retreived online through the asoociated <see cref="IFOnlineDlc"/>.
        /// <see cref="ConsistencyCheckState"/> is retreived online through the asoociated <see cref="IFOnlineDlc"/>.</param>
        /// <remarks>ICoreObject.GetTarget() is accepted in this method, since the method must be claled only after the target is validated</remarks>
        /// <returns>new instance of<see cref="IPropertyAdapter" />.</returns>
        public IPropertyAdapter CreatePnvSafetyStatusIconPropertyAdapter(IFCpu fCpu)
        {
            if (fCpu is null)
            {
                throw new System.ArgumentNullException(nameof(fCpu));
            }

            var core = fCpu.ExtractEncapsulatedCoreObject();
            // The same scopes get no status adapter; null is returned, and the broker then caches
            // nothing.
            if (IecplUtilities.IsScopeCardReader(core) ||
                IecplUtilities.IsScopeLifeList(core) ||
                IecplUtilities.IsScopeLibrary(core))
            {
                return null;
            }

            var fsCpu = fCpu.ExtractEncapsulatedCoreObject();

            return new SafetyStatusIconAdapter(Resolve<ISynchronizeInvoke>(),
                                                        fCpu,
                                                        Resolve<IFailsafeCompareService>(),
                                                        new HfCapableOnlineStateChangeProvider(OnlineStateChangedProvider, Resolve<IHSystemInformation>()),
                                                        Resolve<IConsistencyCheckService>(),
                                                        Resolve<IFOnlineDlc>().GetOrCreateFailsafeOnlineService(fsCpu),
                                                        Resolve<IOnlineEventProvider>);
        }

        /// <summary>
        /// Gets an instance of OLM provider.
        /// </summary>
        /// <value>OLM provider instance.</value>
        /// <remarks>Needed for Online LifeCycle control</remarks>
        public IOnlineStateChangedProvider OnlineStateChangedProvider
        {
            // Null if the online tree service offers no IOnlineStateChangedProvider; the provider
            // constructor then throws ArgumentNullException.
            get { return OnlineTreeServiceProvider.GetService(typeof(IOnlineStateChangedProvider)) as IOnlineStateChangedProvider; }
        }
    }
}

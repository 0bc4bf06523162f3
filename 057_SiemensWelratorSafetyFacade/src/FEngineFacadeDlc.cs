/*
 * Gathers hardware-configuration queries, IFEngine information, hardware-feedback calls and
 * periphery event routing behind one object, and almost every member just forwards to a service
 * resolved when it is called. On attach it registers the services for IHwcnInfo, IFEngine and
 * IFailsafeDevSetting, and runs two assembly iterations while the static flag is still false.
 * IFEngine and hardware-feedback calls resolve against a project working context that is looked up
 * on first use and dropped when that context closes, so the next call looks it up again. A CPU
 * info registered through IFEngineConnectionManager has its periphery events forwarded to the
 * IFEngine until it is unregistered.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Action = System.Action;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Common.Security;
using Siemens.Welrator.Safety.Facade.Security;
using Siemens.Welrator.Safety.Facade.Workarounds;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Facade
{
    /// <summary>
    /// Facade for accessing F-engine functionality
    /// </summary>
    public sealed partial class FEngineFacadeDlc : AbstractDlc, IHwcnInfo, IFEngineInfo, IFEngineConnectionManager, IPlusHwcnInfo, ICpuHardwareFeedback
    {
        /// <summary>
        /// The CPU info whose periphery events are currently routed to the IFEngine. Null means no
        /// CPU is registered, and RegisterF only accepts a new one while this is null.
        /// </summary>
        private IFCpuInfo m_FCpuInfo;

        /// <summary>
        /// Project working context found on the first IFEngine access. It is reset to null when
        /// that context closes, so the next access looks up a fresh one.
        /// </summary>
        private IWorkingContext m_ProjectContext;

        /// <summary>
        /// Static, so every instance shares the assembly iteration in OnPostAttach. The iteration
        /// is skipped once it has succeeded, and it runs again on a later attach while it keeps
        /// returning false.
        /// </summary>
        private static bool s_IsLoaded;

        /// <summary>
        /// Detaches the three handlers from the CPU info they were attached to. It is null when no
        /// handlers are attached.
        /// </summary>
        private Action m_UnregisterEventsDelegate;

        private IFEngine FEngine
        {
            get
            {
                // Each read first makes sure a project context exists, throwing
                // InvalidOperationException if none can be found. It then resolves IFEngine
                // against that context rather than against this object's own working context.
                this.GetValidContext();
                return this.Resolve<IFEngine>(this.m_ProjectContext);
            }
        }

        private ICpuHardwareFeedback HardwareFeedback
        {
            get
            {
                // The explicit cast needs the resolved IFEngine to also implement
                // ICpuHardwareFeedback. Every hardware-feedback member below goes through this
                // property, so each one also triggers the project context lookup.
                return (ICpuHardwareFeedback)this.FEngine;
            }
        }

        private IHwcnInfo HwcnInfo
        {
            get
            {
                // Resolved without passing the project context, unlike FEngine, so the
                // hardware-configuration queries never trigger the project context lookup.
                return this.Resolve<IHwcnInfo>();
            }
        }

        private IFailsafeDevSetting FailsafeDevSetting
        {
            get
            {
                return this.Resolve<IFailsafeDevSetting>();
            }
        }

        /// <summary>
        /// The constructor is private, so code outside this class cannot create instances with new.
        /// </summary>
        private FEngineFacadeDlc()
        {
        }

        protected override void OnPostAttach()
        {
            if (!FEngineFacadeDlc.s_IsLoaded)
            {
                // The first iteration's result sets the flag. The second is combined with &=, so
                // the flag stays true only if both iterations report success.
                FEngineFacadeDlc.s_IsLoaded = new Siemens.Welrator.Safety.Common.Security.AssemblyIterator().IterateOverAssemblySet(Siemens.Welrator.Safety.Facade.Security.FacadeLoader.AssembliesGlobal);
                FEngineFacadeDlc.s_IsLoaded &= new Siemens.Welrator.Safety.Interface.Security.AssemblyIterator().IterateOverAssemblySet(Siemens.Welrator.Safety.Facade.Security.FacadeLoader.AssembliesOptional, true);
            }

            // Registers the three services that the properties above resolve. This runs on every
            // attach, whatever the static flag says.
            this.Register<IHwcnInfo>(Siemens.Welrator.Safety.Interface.Dlcs.GlobalHwcnInfoService);
            this.Register<IFEngine>(Siemens.Welrator.Safety.Interface.Dlcs.FEngineDlc);
            this.Register<IFailsafeDevSetting>(Siemens.Welrator.Safety.Interface.Dlcs.DevSettingDispatch);
        }

        bool IHwcnInfo.IsValidModule(ICoreObject periphery)
        {
            return this.HwcnInfo.IsValidModule(periphery);
        }

        bool IHwcnInfo.IsModule(ICoreObject periphery)
        {
            return this.HwcnInfo.IsModule(periphery);
        }

        bool IHwcnInfo.IsRack(ICoreObject periphery)
        {
            return this.HwcnInfo.IsRack(periphery);
        }

        System.Collections.Generic.ICollection<ICoreObject> IHwcnInfo.GetAllFPeripheries(ICoreObject cpu)
        {
            // The developer setting is checked on each call, before the hardware service is asked,
            // so changing it takes effect on the next call.
            if (this.FailsafeDevSetting.IsDeveloperSettingActive(Interface.DevelopmentSettings.F_DISABLE_NODES))
            {
                // return an empty collection if the developer setting which disables all nodes is active
                return new System.Collections.ObjectModel.Collection<ICoreObject>();
            }
            return this.HwcnInfo.GetAllFPeripheries(cpu);
        }

        ICoreObject IHwcnInfo.GetAssignedControllerTarget(ICoreObject periphery)
        {
            return this.HwcnInfo.GetAssignedControllerTarget(periphery);
        }

        object IHwcnInfo.GetCpuAttribute(string attrName, ICoreObject cpu, ref SuccessCode success, object defaultValue)
        {
            return this.HwcnInfo.GetCpuAttribute(attrName, cpu, ref success, defaultValue);
        }

        bool IHwcnInfo.GetCpuBooleanAttribute(string attrName, ICoreObject cpu, ref SuccessCode success, bool defaultValue)
        {
            return this.HwcnInfo.GetCpuBooleanAttribute(attrName, cpu, ref success, defaultValue);
        }

        int IHwcnInfo.GetCpuInt32Attribute(string attrName, ICoreObject cpu, ref SuccessCode success, int defaultValue)
        {
            return this.HwcnInfo.GetCpuInt32Attribute(attrName, cpu, ref success, defaultValue);
        }

        uint IHwcnInfo.GetCpuUInt32Attribute(string attrName, ICoreObject cpu, ref SuccessCode success, uint defaultValue)
        {
            return this.HwcnInfo.GetCpuUInt32Attribute(attrName, cpu, ref success, defaultValue);
        }

        long IHwcnInfo.GetCpuInt64Attribute(string attrName, ICoreObject cpu, ref SuccessCode success, long defaultValue)
        {
            return this.HwcnInfo.GetCpuInt64Attribute(attrName, cpu, ref success, defaultValue);
        }

        string IHwcnInfo.GetCpuStringAttribute(string attrName, ICoreObject cpu, ref SuccessCode success, string defaultValue)
        {
            return this.HwcnInfo.GetCpuStringAttribute(attrName, cpu, ref success, defaultValue);
        }

        short IHwcnInfo.GetNumberOfFPeripheries(ICoreObject cpu)
        {
            return this.HwcnInfo.GetNumberOfFPeripheries(cpu);
        }

        object IHwcnInfo.GetPeripheryAttribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, object defaultValue)
        {
            return this.HwcnInfo.GetPeripheryAttribute(attrName, cpu, periphery, ref success, defaultValue);
        }

        /// <summary>
        /// Declared public rather than as an explicit interface member, so it can be called on the
        /// class without a cast.
        /// </summary>
        public bool IsCentralPeriphery(ICoreObject periphery)
        {
            return this.HwcnInfo.IsCentralPeriphery(periphery);
        }

        bool IHwcnInfo.GetPeripheryBooleanAttribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, bool defaultValue)
        {
            return this.HwcnInfo.GetPeripheryBooleanAttribute(attrName, cpu, periphery, ref success, defaultValue);
        }

        int IHwcnInfo.GetPeripheryInt32Attribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, int defaultValue)
        {
            return this.HwcnInfo.GetPeripheryInt32Attribute(attrName, cpu, periphery, ref success, defaultValue);
        }

        uint IHwcnInfo.GetPeripheryUInt32Attribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, uint defaultValue)
        {
            return this.HwcnInfo.GetPeripheryUInt32Attribute(attrName, cpu, periphery, ref success, defaultValue);
        }

        long IHwcnInfo.GetPeripheryInt64Attribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, long defaultValue)
        {
            return this.HwcnInfo.GetPeripheryInt64Attribute(attrName, cpu, periphery, ref success, defaultValue);
        }

        string IHwcnInfo.GetPeripheryStringAttribute(string attrName, ICoreObject cpu, ICoreObject periphery, ref SuccessCode success, string defaultValue)
        {
            return this.HwcnInfo.GetPeripheryStringAttribute(attrName, cpu, periphery, ref success, defaultValue);
        }

        System.Collections.Generic.IList<string> IHwcnInfo.GetCpuSupportedAttributeNames()
        {
            return this.HwcnInfo.GetCpuSupportedAttributeNames();
        }

        System.Collections.Generic.IList<string> IHwcnInfo.GetPeripherySupportedAttributeNames()
        {
            return this.HwcnInfo.GetPeripherySupportedAttributeNames();
        }

        System.Collections.Generic.IEnumerable<ICoreObject> IHwcnInfo.GetLinkedDeviceItems(ICoreObject coreObject)
        {
            return this.HwcnInfo.GetLinkedDeviceItems(coreObject);
        }

        string IHwcnInfo.GetControllerTargetAddressScope(ICoreObject controllerTarget)
        {
            return this.HwcnInfo.GetControllerTargetAddressScope(controllerTarget);
        }

        System.Collections.Generic.IDictionary<string, object> IFEngineInfo.GetUsedAttributeNames()
        {
            // Each IFEngineInfo member casts the resolved IFEngine to IFEngineInfo on every call.
            // Each therefore needs a project context and an engine that implements that interface.
            return ((IFEngineInfo)this.FEngine).GetUsedAttributeNames();
        }

        bool IFEngineInfo.IsFeatureSupported(string name)
        {
            return ((IFEngineInfo)this.FEngine).IsFeatureSupported(name);
        }

        bool IFEngineInfo.GetBooleanFeature(string name, ICoreObject cpu, ref SuccessCode success)
        {
            return ((IFEngineInfo)this.FEngine).GetBooleanFeature(name, cpu, ref success);
        }

        int IFEngineInfo.GetInt32Feature(string name, ICoreObject cpu, ref SuccessCode success)
        {
            return ((IFEngineInfo)this.FEngine).GetInt32Feature(name, cpu, ref success);
        }

        string IFEngineInfo.GetStringFeature(string name, ICoreObject cpu, ref SuccessCode success)
        {
            return ((IFEngineInfo)this.FEngine).GetStringFeature(name, cpu, ref success);
        }

        object IFEngineInfo.GetFeature(string name, ICoreObject cpu, ref SuccessCode success)
        {
            return ((IFEngineInfo)this.FEngine).GetFeature(name, cpu, ref success);
        }

        System.Collections.Generic.IList<string> IFEngineInfo.GetFeatureNames()
        {
            return ((IFEngineInfo)this.FEngine).GetFeatureNames();
        }

        System.Type IFEngineInfo.GetFeatureType(string name)
        {
            return ((IFEngineInfo)this.FEngine).GetFeatureType(name);
        }

        string IFEngineInfo.GetVersion()
        {
            return ((IFEngineInfo)this.FEngine).GetVersion();
        }

        int IFEngineInfo.GetIdbNumber(ICoreObject cpu, ICoreObject periphery)
        {
            return ((IFEngineInfo)this.FEngine).GetIdbNumber(cpu, periphery);
        }

        string IFEngineInfo.GetIdbName(ICoreObject cpu, ICoreObject periphery)
        {
            return ((IFEngineInfo)this.FEngine).GetIdbName(cpu, periphery);
        }

        IdbErrorStatus IFEngineInfo.SetIdbNumber(ICoreObject plc, ICoreObject periphery, int idbNumber)
        {
            return ((IFEngineInfo)this.FEngine).SetIdbNumber(plc, periphery, idbNumber);
        }

        void IFEngineInfo.GetIdbNumberRange(ICoreObject plc, out int idbFrom, out int idbTo)
        {
            ((IFEngineInfo)this.FEngine).GetIdbNumberRange(plc, out idbFrom, out idbTo);
        }

        bool IFEngineInfo.IsManualIdbNumberMode(ICoreObject plc, ICoreObject periphery)
        {
            return ((IFEngineInfo)this.FEngine).IsManualIdbNumberMode(plc, periphery);
        }

        void IFEngineInfo.SetManualIdbNumberMode(ICoreObject plc, ICoreObject periphery, bool manual)
        {
            ((IFEngineInfo)this.FEngine).SetManualIdbNumberMode(plc, periphery, manual);
        }

        bool IFEngineInfo.GetFailsafeFooter(ICoreObject plc, out string footer)
        {
            return ((IFEngineInfo)this.FEngine).GetFailsafeFooter(plc, out footer);
        }

        bool IFEngineConnectionManager.RegisterF(IFCpuInfo fCpuInfo)
        {
            // A null CPU info is rejected with an exception instead of a false return value.
            if (null == fCpuInfo)
            {
                throw new InvalidOperationException("Registration failed because parameter fCpuInfo is null.");
            }
            // Only the first CPU info is kept. A later call with another CPU info while one is
            // registered leaves the existing one and its handlers in place, yet still returns
            // true.
            if (null == this.m_FCpuInfo)
            {
                this.m_FCpuInfo = fCpuInfo;
                this.RegisterEvents();
            }
            return true;
        }

        bool IFEngineConnectionManager.UnregisterF()
        {
            // Unregistering with nothing registered does nothing and still returns true, so
            // repeated calls have no further effect.
            if (null != this.m_FCpuInfo)
            {
                this.UnregisterEvents();
                this.m_FCpuInfo = null;
            }
            return true;
        }

        bool IPlusHwcnInfo.TryGetAttribute(string attributeName, IUnspecificCpu cpu, IFModule module, out object attribute)
        {
            // Optional capability: when the resolved hardware service does not implement
            // IPlusHwcnInfo, the lookup reports false with a null attribute instead of throwing.
            IPlusHwcnInfo plusHwcnInfo = this.HwcnInfo as IPlusHwcnInfo;

            if (plusHwcnInfo != null)
            {
                return plusHwcnInfo.TryGetAttribute(attributeName, cpu, module, out attribute);
            }

            attribute = null;
            return false;
        }

        private void OnPeripheryAdded(object sender, PeripheryEventArgs eventData)
        {
            // Added events are forwarded unchanged, with the original sender, to the engine
            // resolved at the moment the event fires.
            this.FEngine.HandlePeripheryAdded(sender, eventData);
        }

        private void OnPeripheryRemoved(object sender, PeripheryEventArgs eventData)
        {
            // Events that EventRoutingWorkarounds.SuppressPeripheryRemoved flags for this sender
            // are dropped and never reach the IFEngine.
            if (EventRoutingWorkarounds.SuppressPeripheryRemoved(sender))
            {
                return;
            }

            // For a periphery that is being deleted, the engine gets new event args whose
            // periphery is a CoreObjectOverwrittenState built from it, instead of the deleting
            // object itself.
            if (eventData.Periphery.IsDeleting)
            {
                eventData = new PeripheryEventArgs((ICoreObject)new CoreObjectOverwrittenState(eventData.Periphery));
            }

            this.FEngine.HandlePeripheryRemoved(sender, eventData);
        }

        private void OnPeripheryAttributeChanged(object sender, PeripheryAttributeChangedEventArgs eventData)
        {
            // Forwarded unchanged, like the added event, to the engine resolved at the moment the
            // event fires.
            this.FEngine.HandlePeripheryAttributeChanged(sender, eventData);
        }

        IHardwareFeedbackEntry ICpuHardwareFeedback.CreateEntry(ObjectId objectId, string serviceId, string messageId)
        {
            return this.HardwareFeedback.CreateEntry(objectId, serviceId, messageId);
        }

        IHardwareFeedbackEntry ICpuHardwareFeedback.CreateNavigationEntry(ObjectId objectId, string serviceId, string messageId, object failsafeLeaf, object locationObject, string locationText)
        {
            return this.HardwareFeedback.CreateNavigationEntry(objectId, serviceId, messageId, failsafeLeaf, locationObject, locationText);
        }

        void ICpuHardwareFeedback.AddEntry(IHardwareFeedbackEntry entry)
        {
            this.HardwareFeedback.AddEntry(entry);
        }

        void ICpuHardwareFeedback.AddEntry(ObjectId objectId, string serviceId, string messageId, params string[] messageParameterMapping)
        {
            this.HardwareFeedback.AddEntry(objectId, serviceId, messageId, messageParameterMapping);
        }

        void ICpuHardwareFeedback.Clear()
        {
            this.HardwareFeedback.Clear();
        }

        IModuleHardwareFeedback ICpuHardwareFeedback.GetModuleHardwareFeedback(ObjectId objectId)
        {
            return this.HardwareFeedback.GetModuleHardwareFeedback(objectId);
        }

        bool ICpuHardwareFeedback.HasHardwareFeedbackEntries(ObjectId objectId)
        {
            return this.HardwareFeedback.HasHardwareFeedbackEntries(objectId);
        }

        private void RegisterEvents()
        {
            // The CPU info is captured, so the handlers are detached from it even after
            // m_FCpuInfo was cleared.
            IFCpuInfo fCpuInfo = this.m_FCpuInfo;
            fCpuInfo.PeripheryAdded += this.OnPeripheryAdded;
            fCpuInfo.PeripheryRemoved += this.OnPeripheryRemoved;
            fCpuInfo.PeripheryAttributeChanged += this.OnPeripheryAttributeChanged;
            // The closure is the only record of which CPU info the handlers were attached to.
            // UnregisterEvents runs it.
            this.m_UnregisterEventsDelegate = () =>
            {
                fCpuInfo.PeripheryAdded -= this.OnPeripheryAdded;
                fCpuInfo.PeripheryRemoved -= this.OnPeripheryRemoved;
                fCpuInfo.PeripheryAttributeChanged -= this.OnPeripheryAttributeChanged;
            };
        }

        private void UnregisterEvents()
        {
            // The null-conditional call makes this a no-op when no handlers are registered.
            this.m_UnregisterEventsDelegate?.Invoke();
            // Cleared after running, so a second call cannot remove the handlers again.
            this.m_UnregisterEventsDelegate = null;
        }

        bool IHwcnInfo.HasFdxModule(ICoreObject coreObject)
        {
            return this.HwcnInfo.HasFdxModule(coreObject);
        }

        bool IHwcnInfo.CpuContainsSdb99(ICoreObject cpu)
        {
            return this.HwcnInfo.CpuContainsSdb99(cpu);
        }

        public Siemens.Welrator.HwConfiguration.Basics.SystemData.ISystemDataBlock GetSDB99Block(ICoreObject subject)
        {
            return this.HwcnInfo.GetSDB99Block(subject);
        }

        public ICoreObjectCollection GetRelatedObjectOfDeviceItemsByRelationId(ICoreObject deviceItemCore, RelationId relationId)
        {
            return this.HwcnInfo.GetRelatedObjectOfDeviceItemsByRelationId(deviceItemCore, relationId);
        }

        public IFOnlineCpuInfo GetOnlineCpuInfo(ICoreObject onlineCpuCore)
        {
            return this.HwcnInfo.GetOnlineCpuInfo(onlineCpuCore);
        }

        private void GetValidContext()
        {
            // The context is searched only when none is cached. That is the case on first use and
            // again after OnWorkingContextClosed.
            if (null == this.m_ProjectContext)
            {
                this.RegisterProjectContext();
            }
        }

        private void RegisterProjectContext()
        {
            // The lookup writes straight into the field. If it fails, InvalidOperationException
            // reaches whichever FEngine or HardwareFeedback member was called.
            if (!WorkingContextFinder.TryGetProjectWorkingContextAndPersistenceAsFallback(this.WorkingContext, out this.m_ProjectContext))
            {
                throw new InvalidOperationException("No project context available.");
            }
            // The subscription lets the cached context be dropped when it closes, so later calls
            // do not resolve against a closed context.
            this.m_ProjectContext.WorkingContextClosedEvent += new EventHandler(this.OnWorkingContextClosed);
        }

        private void OnWorkingContextClosed(object sender, EventArgs eventArgs)
        {
            // The field is cleared so the next FEngine access performs a new lookup. Removing a
            // new EventHandler for the same instance method works because delegates with equal
            // target and method compare equal.
            this.m_ProjectContext = null;
            ((IWorkingContext)sender).WorkingContextClosedEvent -= new EventHandler(this.OnWorkingContextClosed);
        }
    }
}

/*
 * Builds a command item that asks the interface submodule hosting a shared I-device to create a
 * shared IO assignment property adapter for one device item. Init resolves the device item once.
 * It first tries to read it as an interface submodule; failing that, it reads it as a virtual
 * submodule and takes the interface submodule from its virtual slave. Init caches whether
 * execution is possible. ExecuteInternal calls a base-action method on the interface submodule's
 * config object and passes the device item under "SharedObject". The method name depends on
 * whether a virtual submodule was found. The result is read back from "PropertyAdapter" and
 * exposed through SharedAccessPropertyAdapter.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SharedIDevice.MacroSupport;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SharedIDevice
{
    internal class GetSharedAccessPropertyAdapterCommandItem : BaseCommandItem,
                                   IGetSharedAccessPropertyAdapterCommandItem
    {
        private readonly IWorkingContext m_WorkingContext;
        private IHwcnBasicsFacade m_HwcnBasicsFacade;
        private readonly ICoreObject m_DeviceItem;
        /// <summary>
        /// Init sets this flag, so resolution runs at most once; later calls reuse the cached
        /// submodules and the cached result in m_CanExecute.
        /// </summary>
        private bool m_Initialized;
        private bool m_CanExecute;

        private IInterfaceSubmoduleSID m_InterfaceSubmodule;
        private IVirtualSubmoduleSID m_VirtualSubmodule;
        private IPropertyAdapter m_PropertyAdapter;

        public GetSharedAccessPropertyAdapterCommandItem(IWorkingContext workingContext,
            IBaseCommand baseCommand, ICoreObject deviceItem) : base(baseCommand)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            if (deviceItem == null)
            {
                throw new ArgumentNullException(nameof(deviceItem));
            }

            this.m_WorkingContext = workingContext;
            this.m_DeviceItem = deviceItem;
        }

        private void Init()
        {
            if (this.m_Initialized)
            {
                return;
            }

            // The facade is resolved here rather than in the constructor, which is why
            // ExecuteInternal calls Init itself before using the facade.
            this.m_HwcnBasicsFacade = this.m_WorkingContext.DlcResolver.Get<IHwcnBasicsFacade>();

            this.m_InterfaceSubmodule = DomainObjectFactorySID.FromInterfaceSubmodule(this.m_DeviceItem);
            if (this.m_InterfaceSubmodule == null)
            {
                // m_VirtualSubmodule is only assigned on this path, and ExecuteInternal later uses
                // it to choose the method name. If the virtual submodule or its virtual slave is
                // missing, the interface submodule stays null.
                this.m_VirtualSubmodule = DomainObjectFactorySID.FromVirtualSubmodule(this.m_DeviceItem);
                this.m_InterfaceSubmodule = this.m_VirtualSubmodule?.VirtualSlave?.InterfaceSubmodule;
            }

            // Execution needs an interface submodule, and that submodule must host a shared
            // I-device.
            this.m_CanExecute = this.m_InterfaceSubmodule != null && this.m_InterfaceSubmodule.IsHostingSharedIDevice;
            this.m_Initialized = true;
        }

        /// <summary>
        /// The adapter is null until ExecuteInternal has succeeded.
        /// </summary>
        IPropertyAdapter IGetSharedAccessPropertyAdapterCommandItem.SharedAccessPropertyAdapter
        {
            get
            {
                return this.m_PropertyAdapter;
            }
        }

        public override CommonCommandResult CanExecuteInternal()
        {
            this.Init();
            if (!m_CanExecute)
            {
                return CommonCommandResult.NotExecutable;
            }

            return CommonCommandResult.Executable;
        }

        protected override ICommandMacroItemSupport MacroSupport
        {
            get
            {
                // Each access creates a new macro support object that carries the device item's
                // current name.
                return new GetSharedAccessPropertyAdapterCommandItemMacroSupport()
                {
                    DeviceItemName = this.m_DeviceItem.GetName()
                };
            }
        }

        public override CommonCommandResult ExecuteInternal()
        {
            this.Init();
            if (!this.m_CanExecute)
            {
                return CommonCommandResult.NotExecutable;
            }

            var methodData = this.m_HwcnBasicsFacade.CreateMethodData();      

            var isExecuteVirtualSubmodule = this.m_VirtualSubmodule != null;
            var methodName = isExecuteVirtualSubmodule ?
                "CreateSharedIoAssignmentForVirtualSubmodulePropertyAdapter" :
                "CreateSharedIoAssignmentForInterfaceSubmodulePropertyAdapter";
            // Both branches give the same argument and result keys, so only the method name
            // depends on the submodule kind.
            var sharedValuePropertyName = isExecuteVirtualSubmodule ? "SharedObject" : "SharedObject";
            var propertyAdapterName = isExecuteVirtualSubmodule ? "PropertyAdapter" : "PropertyAdapter";

            methodData.Name = methodName;
            methodData.Arguments.Add(sharedValuePropertyName, this.m_DeviceItem);
            // CallMethod returns false when the call did not succeed; in that case the result
            // argument is not read.
            var canExecuteable = this.m_InterfaceSubmodule.ConfigObject.BaseActions.CallMethod(methodData);

            if (canExecuteable)
            {
                // The as cast gives null when the stored value is not an IPropertyAdapter.
                m_PropertyAdapter = methodData.Arguments[propertyAdapterName] as IPropertyAdapter;
            }

            // When no adapter is held, the result is NotExecutable even if CallMethod returned
            // true.
            if (m_PropertyAdapter == null)
            {
                return CommonCommandResult.NotExecutable;
            }

            return CommonCommandResult.Executable;
        }
    }
}

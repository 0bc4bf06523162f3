/*
 * Builds a command item that collects three property adapters for one transfer area: assignment
 * target, access type and access configured, each from its own factory. A caller may inject the
 * factories; otherwise virtual-submodule factories bound to the transfer area are created.
 * CanExecuteInternal and ExecuteInternal both depend only on the IsRelevant check of the
 * assignment-target factory, and the other two factories are not checked before their adapters are
 * taken. A successful run stores the three adapters in SharedDevicePropertyAdapters.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SharedIDevice.MacroSupport;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SharedIDevice
{
    internal class GetSharedDevicePropertyAdaptersCommandItem : BaseCommandItem,
                                   IGetSharedDevicePropertyAdaptersCommandItem
    {
        public GetSharedDevicePropertyAdaptersCommandItem(
            IBaseCommand baseCommand,
            ICoreObject transferArea,
            ISharedDeviceEomPropertyFactory sharedDeviceAssignmentTargetFactory = null,
            ISharedDeviceEomPropertyFactory sharedDeviceAccessTypeFactory = null,
            ISharedDeviceEomPropertyFactory sharedDeviceAccessConfiguredFactory = null)
            : base(baseCommand)
        {
            // A null transfer area throws before any factory is created.
            m_TransferArea = transferArea ?? throw new ArgumentNullException(nameof(transferArea));
            m_SharedDeviceAssignmentTargetFactory = sharedDeviceAssignmentTargetFactory ?? new PisidSharedDeviceAssignmentTargetVirtualSubmoduleFactory(transferArea);
            m_SharedDeviceAccessTypeFactory = sharedDeviceAccessTypeFactory ?? new PisidSharedDeviceAccessTypeVirtualSubmoduleFactory(transferArea);
            m_SharedDeviceAccessConfiguredFactory = sharedDeviceAccessConfiguredFactory ?? new PisidSharedDeviceAccessConfiguredVirtualSubmoduleFactory(transferArea);
        }

        protected override ICommandMacroItemSupport MacroSupport
        {
            get
            {
                // The name is read with string.Empty as the fallback.
                // SharedDeviceAssignmentTargetMacroSupport rejects an empty or whitespace name, so
                // this getter throws when the "Name" attribute cannot be read or is blank.
                return new SharedDeviceAssignmentTargetMacroSupport(this.m_TransferArea.GetConfigObject().AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty));
            }
        }

        public override CommonCommandResult CanExecuteInternal()
        {
            if (!this.m_SharedDeviceAssignmentTargetFactory.IsRelevant())
            {
                return CommonCommandResult.NotExecutable;
            }

            return CommonCommandResult.Executable;
        }

        public override CommonCommandResult ExecuteInternal()
        {
            // The same condition gives PreConditionsNotMet here but NotExecutable in
            // CanExecuteInternal; the owning command treats both results as not executable.
            if (!this.m_SharedDeviceAssignmentTargetFactory.IsRelevant())
            {
                // error no workflow to execute
                return CommonCommandResult.PreConditionsNotMet;
            }

            // The list order is fixed: assignment target first, then access type, then access
            // configured. Each run replaces the previous list.
            this.SharedDevicePropertyAdapters = new List<IPropertyAdapter>
            {
                this.m_SharedDeviceAssignmentTargetFactory.GetPropertyAdapter(),
                this.m_SharedDeviceAccessTypeFactory.GetPropertyAdapter(),
                this.m_SharedDeviceAccessConfiguredFactory.GetPropertyAdapter()
            };

            return CommonCommandResult.Executable;
        }

        /// <summary>
        /// This property stays null until ExecuteInternal has run successfully.
        /// </summary>
        public IEnumerable<IPropertyAdapter> SharedDevicePropertyAdapters { get; private set; }

        private readonly ICoreObject m_TransferArea;
        private readonly ISharedDeviceEomPropertyFactory m_SharedDeviceAssignmentTargetFactory;
        private readonly ISharedDeviceEomPropertyFactory m_SharedDeviceAccessTypeFactory;
        private readonly ISharedDeviceEomPropertyFactory m_SharedDeviceAccessConfiguredFactory;
    }
}

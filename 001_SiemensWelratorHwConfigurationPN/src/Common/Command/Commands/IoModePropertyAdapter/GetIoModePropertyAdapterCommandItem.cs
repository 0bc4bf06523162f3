/*
 * Command item that yields one IO-mode property adapter for a single interface submodule.
 * CanExecuteInternal checks through the DTO that the submodule has a PROFINET operating mode.
 * ExecuteInternal then asks the injected builder for the adapter and stores it in
 * IoModePropertyAdapter for the caller to read.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.IoModePropertyAdapter.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters.IoModePropertyAdapter.Builders;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.IoModePropertyAdapter
{
    internal sealed class GetIoModePropertyAdapterCommandItem : BaseCommandItem, IGetIoModePropertyAdapterCommandItem
    {
        private readonly IInterfaceSubmoduleDto m_InterfaceSubmoduleDto;
        private readonly IIoModePropertyAdapterBuilder m_PropertyAdapterBuilder;

        public GetIoModePropertyAdapterCommandItem(
            IBaseCommand baseCommand,
            IInterfaceSubmoduleDto interfaceSubmoduleDto,
            IIoModePropertyAdapterBuilder propertyAdapterBuilder,
            IGetIoModeCommandItemMacroSupport commandMacroItemSupport) : base(baseCommand)
        {
            // All three dependencies are required; a null argument throws here rather than failing
            // later during execution.
            m_InterfaceSubmoduleDto = interfaceSubmoduleDto ?? throw new ArgumentNullException(nameof(interfaceSubmoduleDto));
            m_PropertyAdapterBuilder = propertyAdapterBuilder ?? throw new ArgumentNullException(nameof(propertyAdapterBuilder));
            MacroSupport = commandMacroItemSupport ?? throw new ArgumentNullException(nameof(commandMacroItemSupport));
        }

        public IPropertyAdapter IoModePropertyAdapter { get; set; }
        protected override ICommandMacroItemSupport MacroSupport { get; }

        /// <summary>
        /// Casts MacroSupport back to the narrower interface; the cast holds because the
        /// constructor only accepts an IGetIoModeCommandItemMacroSupport.
        /// </summary>
        public IGetIoModeCommandItemMacroSupport GetForcedRedLevelPropertyAdapterCommandItemMacroSupport
        {
            get { return (IGetIoModeCommandItemMacroSupport)MacroSupport; }
        }

        public override CommonCommandResult CanExecuteInternal()
        {
            // HasProfinetRole is false when the PnIoOperatingMode attribute reads as None, which
            // includes the case where attribute access is missing.
            if (!m_InterfaceSubmoduleDto.HasProfinetRole)
            {
                return CommonCommandResult.DeviceItemInvalid;
            }
            return CommonCommandResult.ExecutionAllowed;
        }

        public override CommonCommandResult ExecuteInternal()
        {
            // The property is overwritten on each run; a null from the builder leaves it null and
            // reports DeviceItemInvalid.
            IoModePropertyAdapter = m_PropertyAdapterBuilder.Build();
            if (IoModePropertyAdapter == null)
            {
                return CommonCommandResult.DeviceItemInvalid;
            }
            return CommonCommandResult.ExecutionAllowed;
        }
    }
}

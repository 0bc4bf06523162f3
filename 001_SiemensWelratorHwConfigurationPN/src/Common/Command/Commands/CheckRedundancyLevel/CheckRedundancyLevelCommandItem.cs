/*
 * Wraps one system redundancy level query as a command item. The caller sets InterfaceSubModule,
 * ExecuteInternal asks the validator, and the result is read from RedundancyLevel. The macro
 * support given at construction records the item as macro text.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CheckRedundancyLevel
{
    /// <summary>
    /// Command item that reads the system redundancy level of one interface submodule through the
    /// redundancy level validator.
    /// </summary>
    internal sealed class CheckRedundancyLevelCommandItem : BaseCommandItem, ICheckRedundancyLevelCommandItem4PN
    {
        private readonly ISystemRedundancyLevelValidator m_Validator;

        public CheckRedundancyLevelCommandItem(
            IBaseCommand baseCommand,
            ISystemRedundancyLevelValidator validator,
            ICheckRedundancyLevelCommandItemMacroSupport4PN macroSupport)
            : base(baseCommand)
        {
            // A null validator is accepted here and reported later by CanExecuteInternal as
            // PreConditionsNotMet, whereas a null macro support throws at once.
            m_Validator = validator;
            CheckRedundancyLevelCommandItemMacroSupport = macroSupport ?? throw new ArgumentNullException(nameof(macroSupport));
        }

        public ICoreObject InterfaceSubModule { get; set; }

        /// <summary>Undefined until ExecuteInternal has run successfully.</summary>
        public RedundancyLevel RedundancyLevel { get; private set; }

        public ICheckRedundancyLevelCommandItemMacroSupport4PN CheckRedundancyLevelCommandItemMacroSupport { get; }

        protected override ICommandMacroItemSupport MacroSupport => CheckRedundancyLevelCommandItemMacroSupport;

        /// <summary>Needs an interface submodule and a validator.</summary>
        public override CommonCommandResult CanExecuteInternal()
        {
            if (InterfaceSubModule == null)
            {
                return CommonCommandResult.DeviceItemInvalid;
            }

            // Readiness is reported as Executable rather than OK, and ExecuteInternal checks
            // against that same value.
            return m_Validator == null ? CommonCommandResult.PreConditionsNotMet : CommonCommandResult.Executable;
        }

        public override CommonCommandResult ExecuteInternal()
        {
            CommonCommandResult canExecute = CanExecuteInternal();
            // The failing result is passed on unchanged, so callers see DeviceItemInvalid or
            // PreConditionsNotMet rather than a generic failure.
            if (canExecute != CommonCommandResult.Executable)
            {
                return canExecute;
            }

            RedundancyLevel = m_Validator.GetRedundancyLevel(InterfaceSubModule);
            return CommonCommandResult.Executed;
        }
    }
}

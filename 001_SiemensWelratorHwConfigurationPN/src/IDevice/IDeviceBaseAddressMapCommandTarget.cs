namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;

    /// <summary>
    /// The command target of an I-device's base address map: the base map offers no commands of its own, so it
    /// takes none; the commands of its grid go to the grid's controller.
    /// </summary>
    internal class IDeviceBaseAddressMapCommandTarget : ICommandTarget
    {
        public bool IsResponsible(ICommand command) => false;

        public CommandResult Execute(ICommand command) => new CommandResult(CommandReturnCodes.NotHandled);

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI) => false;

        public TargetUndoBehavior GetUndoBehavior(ICommand command) => TargetUndoBehavior.None;

        public string CreateMacro(ICommand command) => string.Empty;

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = detailedDescription = tooltipText = null;
        }
    }
}

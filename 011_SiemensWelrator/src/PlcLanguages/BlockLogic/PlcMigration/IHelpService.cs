namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlcMigration
{
    /// <summary>
    /// The help service of the PLC languages.
    /// </summary>
    public interface IHelpService
    {
        /// <summary>Whether the help can be shown (its user interface is on).</summary>
        bool HelpUIEnabled { get; }

        /// <summary>Shows the help topic; <paramref name="modal"/> whether the help window keeps the focus until closed.</summary>
        void ShowContextHelp(Siemens.Automation.Basics.HelpTopicReference topic, bool modal);
    }
}

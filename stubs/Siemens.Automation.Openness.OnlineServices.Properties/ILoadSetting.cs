// Stands in for the host framework's Siemens.Automation.Openness.OnlineServices.Properties interface ILoadSetting.
namespace Siemens.Automation.Openness.OnlineServices.Properties
{
    public interface ILoadSetting
    {
        /// <summary>The id of the load service the setting belongs to.</summary>
        string ServiceId { get; }

        /// <summary>The id of the load message the setting answers.</summary>
        string MessageId { get; }

        /// <summary>Whether the setting hinders the load.</summary>
        bool IsLoadHandicap { get; }

        /// <summary>The setting's message text.</summary>
        Siemens.Automation.Basics.MultiLanguageString Text { get; }

        /// <summary>Whether the setting is disposed (its load dialog closed).</summary>
        bool Disposed { get; }
    }
}

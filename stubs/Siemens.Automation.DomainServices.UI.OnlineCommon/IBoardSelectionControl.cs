// Stands in for the host framework's Siemens.Automation.DomainServices.UI.OnlineCommon interface IBoardSelectionControl.
namespace Siemens.Automation.DomainServices.UI.OnlineCommon
{
    public interface IBoardSelectionControl
    {
        /// <summary>Disposes the board selection control (063's F-address assignment service does, while its context is attached).</summary>
        void DisposeControl();

        /// <summary>Sets the board up for the target; false when it can't be.</summary>
        bool InitControl(Siemens.Automation.ObjectFrame.ICoreObject target);

        /// <summary>Whether the user can no longer change the connection (all combo boxes disabled).</summary>
        bool DisableAllComboBoxes { get; set; }

        /// <summary>The connection type the board offers ("Pnio", "SPS7", "OMS").</summary>
        string ConnectionType { get; set; }

        bool IsUsedInLifelistMode { get; set; }

        bool IsUsedInModalDialog { get; set; }

        /// <summary>Whether the line to enter an address shows.</summary>
        bool ShowEnterAddressLine { get; set; }

        /// <summary>Stores the connection settings chosen on the board.</summary>
        void FlushConnectionInfoSettings();

        /// <summary>The connection chosen last; null for none.</summary>
        Siemens.Automation.DomainServices.TargetConnectionInfo GetRecentTargetConnectionInfo();
    }
}

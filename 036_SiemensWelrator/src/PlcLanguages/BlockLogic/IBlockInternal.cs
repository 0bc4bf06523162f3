namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.PlcLanguages.KnowHowProtection;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// Internal block view combining IBlock with the internal base services, adding protection
    /// state and notification triggers.
    /// </summary>
    public interface IBlockInternal : IBlock, IBlockBaseInternal
    {
        /// <summary>
        /// Gets the internal block interface of the block.
        /// </summary>
        IBLBlockInterfaceInternal BlockInterface { get; }

        /// <summary>
        /// Determines whether the block has been switched to KH protection before it was compiled.
        /// </summary>
        bool IsSwitchToKhp { get; set; }

        /// <summary>
        /// Gets the current protection state of the block object.
        /// </summary>
        IProtectionState CurrentProtectionState { get; }

        /// <summary>
        /// Gets the current write protection state of the block object.
        /// </summary>
        IIecplObjectWriteProtection CurrentWriteProtectionState { get; }

        /// <summary>
        /// Determines if the system has KnowHow protection enabled.
        /// </summary>
        bool IsSystemKnowHowProtected { get; }

        /// <summary>
        /// Fire a BlockDownloadedNotification from the block to LAD/FBD clients.
        /// </summary>
        void FireBlockDownloadedEvent();

        /// <summary>
        /// Fires an ObjectChangedNotification according to attributeSetName and attributeName
        /// </summary>
        void FirePropertyChangedEvent(string attributeSetName, string attributeName);

        /// <summary>
        /// Determines if the block has low latency support.
        /// </summary>
        /// <returns>Returns true, if the block has low latency support. False otherwise.</returns>
        bool IsLowLatencySupported();

        /// <summary>
        /// Check if the block has requested resource e.g pertentivity, QAWD etc;
        /// </summary>
        /// <param name="resourceType">resource to be checked</param>
        /// <returns>true if it has required resource. false otheriwse</returns>
        bool Has(ResourceType resourceType);
    }
}

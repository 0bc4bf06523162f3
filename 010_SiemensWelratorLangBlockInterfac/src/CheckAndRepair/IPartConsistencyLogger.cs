using Automation = Siemens.Automation;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
    /// <summary>
    /// The part consistency logger interface.
    /// </summary>
    internal interface IPartConsistencyLogger
    {
        /// <summary>
        /// Logs the unused part in the container.
        /// </summary>
        /// <param name="interfacePart">The interface part.</param>
        void LogUnusedPartInContainer(Automation::ObjectFrame.ICoreObject interfacePart);

        /// <summary>
        /// Logs the duplicated library part in the container.
        /// </summary>
        /// <param name="interfacePart">The interface part.</param>
        /// <param name="repair">if set to <c>true</c> [repair].</param>
        void LogDuplicateLibPartInContainer(Automation::ObjectFrame.ICoreObject interfacePart, bool repair);

        /// <summary>
        /// Logs the link of part that references a block inside its container.
        /// </summary>
        /// <param name="interfacePart">The interface part.</param>
        /// <param name="linkVersionElementToBlock">The link version element to block.</param>
        /// <param name="repair">The repair.</param>
        void LogLinkInsideTargetContainer(Automation::ObjectFrame.ICoreObject interfacePart, string linkVersionElementToBlock, bool repair = false);

        /// <summary>
        /// Logs the root pointing to different code containers.
        /// </summary>
        /// <param name="interfacePart">The interface part.</param>
        /// <param name="usingBlock">The using block.</param>
        /// <param name="toBlock">To block.</param>
        void LogRootLinksDifferentBlocks(Automation::ObjectFrame.ICoreObject interfacePart, Automation::ObjectFrame.ICoreObject usingBlock, Automation::ObjectFrame.ICoreObject toBlock);
    }
}

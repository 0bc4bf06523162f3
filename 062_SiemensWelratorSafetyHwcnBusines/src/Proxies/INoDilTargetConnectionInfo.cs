namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies
{
    using Siemens.Automation.DomainServices;

    /// <summary>
    /// Adapter for target info because there are differences between the transport connection of step 7 and the
    /// target info in plaftform (R15.1 interfaces).
    /// </summary>
    internal interface INoDilTargetConnectionInfo
    {
        /// <summary>
        /// Gets or sets the Adapter for target info because there are differences between the transport connection of step 7 and the
        /// target info in plaftform (R15.1 interfaces).
        /// </summary>
        TargetConnectionInfo TargetInfo { get; set; }

        /// <summary>
        /// Gets the target board name. The meaning of the property depends on the type of the subtype.
        /// </summary>
        /// <value>
        /// The name of the target board.
        /// </value>
        string TargetBoardName { get; }
    }
}

using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command
{
    /// <summary>
    /// Command item whose asynchronous members can also be called directly through these wrappers.
    /// </summary>
    internal interface IPNBaseCommandItem : IBaseCommandItem
    {
        /// <summary>
        /// Calls the asynchronous CanExecute Member of the BaseCommandItem.
        /// </summary>
        /// <returns>The result of the Operation as <see cref="CommonCommandResult"/></returns>
        CommonCommandResult CanExecuteInternal();

        /// <summary>
        /// Calls the asynchronous Execute Member of the BaseCommandItem.
        /// </summary>
        /// <returns>The result of the Operation as <see cref="CommonCommandResult"/></returns>
        CommonCommandResult ExecuteInternal();
    }
}

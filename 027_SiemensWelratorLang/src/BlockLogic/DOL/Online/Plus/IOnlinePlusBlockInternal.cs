using Siemens.Automation.CommonServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// Refreshes a block from a controller block; the int results carry a status.
    /// </summary>
    internal interface IOnlinePlusBlockInternal
    {
        int UpdateInstance(OmspBlock omsBlock);
        /// <summary>
        /// This overload also reports progress and messages under the given parent message.
        /// </summary>
        int UpdateInstance(OmspBlock omsBlock, IFeedbackContext feedbackContext, IMessageCell parentMessage);

        /// <summary>
        /// Reads the block with the given read flags.
        /// </summary>
        int Read(OamBlockReadFlags oamReadFlags);
    }
}

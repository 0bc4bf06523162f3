using Siemens.Automation.Basics.Expressions;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// An item taking part in compare reports; UniqueIdentifier pairs source and target items, so
    /// it must stay stable across both sides.
    /// </summary>
    public interface IReportable
    {
        /// <summary>
        /// Unique identification of each item. This is used to compare and determine
        /// the difference between both objects
        /// </summary>
        object UniqueIdentifier { get; }

        /// <summary>
        /// Unique identification of the parent item. This is used to compare and determine
        /// the difference between both parents to calculate the correct parent index
        /// </summary>
        string ParentIdString { get; set; }

        /// <summary>
        /// Geneates a MessageCell based for the asked report information
        /// </summary>
        /// <param name="feedbackContext">The feedbackContext for this call</param>
        /// <param name="reason">The reason for the edit</param>
        /// <param name="msgAttributes">The attributes that have to be set on the report message</param>
        /// <returns>The created MessageCell</returns>
        IMessageCell GenerateMessageCell(IFeedbackContext feedbackContext, EditReason reason, string[] msgAttributes);

        /// <summary>
        /// Merges the common information between two items in the list. This is a preparation 
        /// step for a modified step, where the path for the move operation has to be calculated and stored
        /// Example is the newPath member in stx. 
        /// </summary>
        /// <param name="target">The target reportable to combine information with</param>
        /// <returns>True if there was any relevant information to merge, false if no combinable information exists</returns>
        bool Combine(IReportable target);
    }
}

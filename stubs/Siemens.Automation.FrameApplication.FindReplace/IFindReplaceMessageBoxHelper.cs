// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace interface IFindReplaceMessageBoxHelper, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.FindReplace
{
    public interface IFindReplaceMessageBoxHelper
    {
        void ShowSearchingFinished(Actions action);

        void ShowSearchingFinishedNoItemsFound(Actions action);

        bool AskKeepSearchingFromBeginning(Actions action);
    }
}

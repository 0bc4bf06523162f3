// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.PLLogic class PLLBookmark, as the PLC languages name it: a mark on a node of a text view (by the node's uid and its line's uid; a mark read back from a file sets them).
namespace Siemens.Automation.CommonServices.TextEditor.PLLogic
{
    public class PLLBookmark
    {
        public PLLBookmark(int uId, int uIdOfLine)
        {
            UId = uId;
            UIdOfLine = uIdOfLine;
        }

        public int UId { get; protected set; }

        public int UIdOfLine { get; protected set; }
    }
}

// Stands in for the host framework's Siemens.Automation.ObjectFrame class BlobMode, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public class BlobMode
    {
    }
}

// Stands in for the host framework's Siemens.Automation.ObjectFrame.ObjectId.
namespace Siemens.Automation.ObjectFrame
{
    public struct ObjectId
    {
    }
}

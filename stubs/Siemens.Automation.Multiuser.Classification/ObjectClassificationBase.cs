// Stands in for the host framework's Siemens.Automation.Multiuser.Classification class ObjectClassificationBase, as the PLC languages name it.
namespace Siemens.Automation.Multiuser.Classification
{
    public class ObjectClassificationBase
    {
    }
}

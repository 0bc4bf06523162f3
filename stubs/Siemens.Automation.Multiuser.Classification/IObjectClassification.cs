// Stands in for the host framework's Siemens.Automation.Multiuser.Classification interface IObjectClassification, as the PLC languages name it.
namespace Siemens.Automation.Multiuser.Classification
{
    public interface IObjectClassification
    {
    }
}

// Stands in for the host framework's Siemens.Automation.ObjectFrame.MetaInformation interface IObjectClassifier, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.MetaInformation
{
    public interface IObjectClassifier
    {
    }
}

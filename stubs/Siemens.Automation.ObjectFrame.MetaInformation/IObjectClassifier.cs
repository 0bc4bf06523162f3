// Stands in for the host framework's Siemens.Automation.ObjectFrame.MetaInformation interface IObjectClassifier, as the PLC languages name it:
// gives the classification (how it takes part in multiuser engineering) of an object.
namespace Siemens.Automation.ObjectFrame.MetaInformation
{
    public interface IObjectClassifier
    {
        Siemens.Automation.Multiuser.Classification.IObjectClassification Classify(ICoreObject coreObject, ICorePersistence persistence);
    }
}

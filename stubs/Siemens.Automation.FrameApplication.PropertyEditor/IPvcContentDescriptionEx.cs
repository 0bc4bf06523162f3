// Stands in for the host framework's Siemens.Automation.FrameApplication.PropertyEditor.IPvcContentDescriptionEx.
namespace Siemens.Automation.FrameApplication.PropertyEditor
{
    public interface IPvcContentDescriptionEx
    {
        System.Xml.XmlNode XmlNode { get; }
        System.Collections.Generic.IReadOnlyDictionary<string, object> CreateTargetObjects(Siemens.Automation.Basics.IWorkingContext uiWorkingContext, PropertyPageConfiguration propertyPageConfiguration);
    }
}

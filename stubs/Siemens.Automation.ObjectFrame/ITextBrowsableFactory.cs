// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ITextBrowsableFactory, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public interface ITextBrowsableFactory
    {
        /// <summary>The browsable of the text attribute of the object (its attribute set and name), below the hierarchy layers given.</summary>
        Siemens.Automation.Basics.Browsing.IBrowsable CreateTextBrowsable(ICoreObject referenceObject, Siemens.Automation.ObjectFrame.Meta.AttributeSetId attributeSetId, string attributeName, string[] hierarchyLayers);
    }
}

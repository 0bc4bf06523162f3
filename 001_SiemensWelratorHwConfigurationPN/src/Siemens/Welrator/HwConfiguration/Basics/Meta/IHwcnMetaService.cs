using System.Xml;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    /// <summary>The hardware configuration's meta data: object types by name and version, dialogs and other data its parts ship.</summary>
    public interface IHwcnMetaService
    {
        IConfigObjectTypeInfo GetConfigObjectTypeInfo(string typeName, DlcVersion version = null);

        /// <summary>The description of the dialog of the name, or null.</summary>
        XmlNode GetDialog(string dialogName);

        /// <summary>The generic data of the name in the category (e.g. "UserControls"), or null.</summary>
        IGenericInfo GetGenericData(string category, string name);

        /// <summary>A new filter over the types' attributes, with no condition yet.</summary>
        ITypeAttributeFilter CreateTypeAttributeFilter();

        /// <summary>The types whose attributes meet every condition of the filter.</summary>
        System.Collections.Generic.IReadOnlyList<IConfigObjectTypeInfo> FindConfigObjectTypes(ITypeAttributeFilter filter);
    }
}

/*
 * Declares a two-way lookup between core text categories and numeric IDs. It also holds fixed
 * element and attribute name strings for extension data bags and core text entries.
 */
using System;
using Siemens.Automation.CommonServices.TypeInfoServices;
using Siemens.Automation.DomainObject;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.MiscInternalServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders
{
    /// <summary>
    /// Maps a category to a uint ID and back; GetCategoryTypeName works from the ID alone, without
    /// the category object.
    /// </summary>
    internal interface ICoreTextCategoriesIFRStore
    {
        uint GetID(ICoreObject category);
        ICoreObject GetCategory(uint categoryID);
        String GetCategoryTypeName(uint categoryID);
    }

    internal static class RootElementNames
    {
        public const String DataBagContainerName = "ExtensionDataBags";
        public const String StandardDataBagName = "StandardDataBag";
        public const String CoreTextContainerName = "CoreTextEntries";
        public const String AttributeSetName = "AttributeSet";
    }

    /// <summary>
    /// These attribute names are lower camel case, unlike the element names in RootElementNames.
    /// </summary>
    internal static class DataBagElementAttributes
    {
        internal const string PluginId = "pluginId";
        internal const string Behavior = "behavior";
        internal const string PluginPackage = "pluginPackage";
        internal const string PluginName = "pluginName";
        internal const string SystemId = "systemId";
    }
}

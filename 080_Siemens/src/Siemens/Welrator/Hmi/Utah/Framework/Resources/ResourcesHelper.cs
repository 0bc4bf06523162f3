using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    /// <summary>Helper class for the common need to 
    /// change the rtd resource...</summary>
    public static class CachedSettingsHelper
    {
        /// <summary>
        /// The service is cached the first time it is found and is never looked up again, so all
        /// later contexts share it.
        /// </summary>
        private static ICustomizationService CustomizationService;

        /// <summary>
        /// Returns the value of a certain variable from the customization service.
        /// </summary>
        /// <param name="name">The name of the variable</param>
        /// <param name="context">IContext</param>
        /// <returns>The value of the variable.</returns>
        /// <see cref="CustomizationTypes.NamedConnectionPIdDependent" />
        public static object GetSetting(string name, IContext context)
        {
            return GetSetting(CustomizationTypes.NamedConnectionPIdDependent, name, context, false);
        }
        public static object GetSetting(string name, IContext context, bool clearEntry)
        {
            return GetSetting(CustomizationTypes.NamedConnectionPIdDependent, name, context, clearEntry);
        }
        /// <summary>
        /// Returns the value associated with an entry, as supplied by the customization service.
        /// </summary>
        /// <param name="customizationType">
        /// The type of the Resource. This is defined in the Enum <see cref="CustomizationTypes"/>
        /// The type is a local resource or an application resource
        /// </param>
        /// <param name="name">Language dependent name of the localizable entry</param>
        /// <param name="context">
        /// <see cref="IContext"/>
        /// </param>
        /// <returns>The value of the resource or null when something went wrong.</returns>
        public static object GetSetting(CustomizationTypes customizationType, string name, IContext context)
        {
            return GetSetting(customizationType, name, context, false);
        }
        public static object GetSetting(CustomizationTypes customizationType, string name, IContext context, bool clearEntry)
        {
            object result = null;
            // Without a context and with nothing cached, the method returns null and nothing is
            // looked up.
            if (CustomizationService == null && context != null)
                CustomizationService = (ICustomizationService) context.GetService(typeof(ICustomizationService));
            if (CustomizationService != null)
                result = CustomizationService.GetSetting(customizationType, name, clearEntry);
            return result;
        }

        /// <summary>
        /// Stores a certain value through the customization service.
        /// </summary>
        /// <param name="customizationType">Type of the entry</param>
        /// <param name="name">Name of the entry</param>
        /// <param name="objectToStore">The value to be stored for <paramref name="name"/></param>
        public static void SaveSetting(CustomizationTypes customizationType, string name, object objectToStore, IContext context)
        {
            // The context parameter is not used here; the service is taken from the application
            // manager context.
            if (CustomizationService == null)
                CustomizationService = (ICustomizationService) UtahApplication.ManagerContext.GetService(typeof (ICustomizationService));
            if (CustomizationService != null)
                CustomizationService.SaveSetting(customizationType, name, objectToStore);
        }

        /// <summary>
        /// Clears the customization setting
        /// </summary>
        /// <param name="customizationType"></param>
        /// <param name="name"></param>
        public static void ClearSetting(CustomizationTypes customizationType, string name)
        {
            if (CustomizationService == null)
                CustomizationService = (ICustomizationService)UtahApplication.ManagerContext.GetService(typeof(ICustomizationService));
            if (CustomizationService != null)
                CustomizationService.ClearSetting(customizationType, name);
        }
    }

    /// <summary>
    /// Class that determines which labels on a view have to be translated
    /// by the RTE, by checking which resources are referenced in an xml file.
    /// </summary>
    public static class ResourcesActivator
    {
        /// <summary>
        /// A file is processed only once per process, even if its contents change later. The check
        /// is case-sensitive.
        /// </summary>
        private static ArrayList FilesAlreadyStored = new ArrayList();
        private static IXmlDataSupplier XmlDataSupplier;

        /// <summary>
        /// Store the resources found in the xml file in the hashtable
        /// that keeps track of the active resources.
        /// </summary>
        /// <param name="fileName">Full name of the xml test file to be analysed</param>
        /// <param name="nameToUse">Name of the caller to be used
        /// when <paramref name="fileName"/> does not contain any reference</param>
        /// <remarks>Mind the <paramref name="nameToUse"/> parameter when called from InitializeComponent. No
        /// names are known yet then (the DesignerProperty object is perhaps created very late).
        /// The nameToUse is to be obtained from the bluebox.
        /// </remarks>
        public static void StoreActiveResourcesFromXml(string fileName, string nameToUse)
        {
            if(!FilesAlreadyStored.Contains(fileName))
            {
                FilesAlreadyStored.Add(fileName);
                if(XmlDataSupplier == null)
                    XmlDataSupplier = new XmlDataSupplier();
                // Both tag lists are stored separately, under the keys "ActiveResources_<view>"
                // and "NeverUsedActiveResources_<view>".
                SetActiveResourcesInternal(fileName, "ActiveResources", nameToUse);
                SetActiveResourcesInternal(fileName, "NeverUsedActiveResources",nameToUse);
            }
        }
        
        private static void SetActiveResourcesInternal(string descriptionFile, 
            string activeResourcesTypeName, string nameToUse )
        {
            XmlNodeList resourceNodeList = XmlDataSupplier.GetNodesWithTagName(descriptionFile, activeResourcesTypeName);
            if (resourceNodeList != null)
            {
                foreach (XmlElement resourceNode in resourceNodeList)
                {
                    List<string> arrResources = GetResourcesFromNode(resourceNode);
                    XmlAttributeCollection viewName = resourceNode.Attributes;
                    if (viewName != null && viewName.Count > 0)
                    {
                        // Only the first attribute is checked; it must be named "view" (case
                        // ignored), otherwise the node is dropped.
                        string viewID = viewName[0].Name;
                        string viewValue = viewName[0].Value;

                        if (viewID.ToLower(Siemens.Welrator.Hmi.Utah.Common.Base.XmlDataSupplier.InvariantCultureInfo).Equals("view"))
                        {
                            List<string> arrAllResources = new List<string>();
                            if (arrAllResources != null && arrResources != null)
                            {
                                foreach (string s in arrResources)
                                {
                                    // Empty IDs and duplicate IDs are removed before the list is
                                    // stored.
                                    if (!string.IsNullOrEmpty(s) && !arrAllResources.Contains(s))
                                        arrAllResources.Add(s);
                                }
                                arrResources.Clear();
                                StoreToCustomizationSettings(arrAllResources, viewValue, activeResourcesTypeName);
                            }
                        }
                    }
                    else
                    {
                        if (arrResources != null && arrResources.Count > 0)
                            StoreToCustomizationSettings(arrResources, nameToUse, activeResourcesTypeName);
                    }
                }
            }
        }
        /// <summary>
        /// Stores resources underneath the viewName provided.
        /// </summary>
        /// <param name="arrResources">Array of resources</param>
        /// <param name="viewName">Name of the view. Used as a sub key</param>
        /// <param name="suffix">"ActiveResources" or "NeverUsedActiveResources"</param>
        private static void StoreToCustomizationSettings(List<string> arrResources, string viewName, string suffix)
        {
            if (arrResources != null && UtahApplication.ManagerContext != null)
            {
                UtahApplication.ManagerContext.GetService(typeof(ICustomizationService));
                // New IDs are merged into the stored list for this view. Existing entries are kept
                // and duplicates are not added.
                List<string> viewResources = CachedSettingsHelper.GetSetting(CustomizationTypes.NamedConnectionPIdDependent, suffix + "_" + viewName, UtahApplication.ManagerContext) as List<string>;
                if (viewResources == null)
                    viewResources = new List<string>();
                foreach (string res in arrResources)
                {
                    if (!viewResources.Contains(res))
                        viewResources.Add(res);
                }
                CachedSettingsHelper.SaveSetting(CustomizationTypes.NamedConnectionPIdDependent, suffix + "_" + viewName, viewResources, UtahApplication.ManagerContext);
            }
        }
        private static List<string> GetResourcesFromNode(XmlElement activeResourcesNode)
        {
            List<string> arrResources = new List<string>();
            // All "ID" elements at any depth count, and their text is taken as-is, without
            // trimming.
            foreach (XmlNode child in activeResourcesNode.GetElementsByTagName("ID"))
            {
                string strValue = child.InnerText;
                if (!arrResources.Contains(strValue))
                    arrResources.Add(strValue);
            }
            return arrResources;
        }
    }
}

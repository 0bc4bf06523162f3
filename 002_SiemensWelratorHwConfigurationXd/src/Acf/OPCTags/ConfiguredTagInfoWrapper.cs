/*
 * Decides whether an OPC server may read or write a structure item, based on per-tag settings
 * stored on that server. The constructor reads the server's "PcOpcTagSettingData" blob and its
 * currently linked accessed tags, then deserializes the blob into a settings list per root object.
 * IsAccessible takes settings from a per-root dictionary keyed by structure item, built on first
 * use and cached, and walks from the item up through its parents. The nearest settings found
 * decide the answer, and items with no applicable settings are reported as found.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using System.Collections.Generic;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    internal class ConfiguredTagInfoWrapper
    {
        /// <summary>
        /// Settings lists per root object, filled only when the settings blob exists; it stays
        /// empty otherwise.
        /// </summary>
        private Dictionary<ICoreObject, List<NewOpcTagSettings>> m_TagSettingsDictionary;
        private IList<ICoreObject> m_ListOfTags;
        private IConfigObject m_OpcServer = null;
        // key is Coid, value dictionary key is IStructureItem, value is NewOpcTagSettings
        private Dictionary<ICoreObject, Dictionary<IStructureItem, NewOpcTagSettings>> m_CoidSettingsDictionaryDictionary;
        

        /// <summary>
        /// The accessed-tag list is fetched before deserialization because both collections are
        /// passed by ref and may be filled or replaced there.
        /// </summary>
        internal ConfiguredTagInfoWrapper(IConfigObject opcServer)
        {
            m_OpcServer = opcServer;
            CoreBlob coreBlob;

            coreBlob = (opcServer.ConfigObject.AttributeAccess.GetAnyAttribute<CoreBlob>("PcOpcTagSettingData", new AttributeAccessCode()));

            m_CoidSettingsDictionaryDictionary = new Dictionary<ICoreObject, Dictionary<IStructureItem, NewOpcTagSettings>>();

            m_TagSettingsDictionary = new Dictionary<ICoreObject, List<NewOpcTagSettings>>();
            m_ListOfTags = UtilityClass.GetLinkedObjectList(m_OpcServer.ConfigObject.CoreObject, ConfigNonProgrammableTargetData.AccessedTags, GetLinkedObjectsFlags.OnlyCurrent);

            // Without a blob, no root has settings, so IsAccessible returns ItemFound for every
            // item.
            if (coreBlob != null)
            {
                RootNode.DeSerializeTagSettingsInternal(coreBlob, ref m_TagSettingsDictionary, ref m_ListOfTags);
            }
        }

        /// <summary>
        /// Builds each root's lookup once and caches it, so later changes to
        /// m_TagSettingsDictionary are not reflected for a root already queried.
        /// </summary>
        private Dictionary<IStructureItem, NewOpcTagSettings> GetCoidDictionary(ICoreObject rootCoreObject)
        {
            if (!m_CoidSettingsDictionaryDictionary.ContainsKey(rootCoreObject))
            {
                m_CoidSettingsDictionaryDictionary[rootCoreObject] = UtilityClass.CreateCOIDSettingsDictionary(rootCoreObject, m_TagSettingsDictionary);

            }

            return m_CoidSettingsDictionaryDictionary[rootCoreObject];
        }

        /// <summary>
        /// Access is checked only when the item's root is both a linked accessed tag and has stored
        /// settings; otherwise the item counts as found.
        /// </summary>
        internal CheckStructureItemAccessibilityReturnValue IsAccessible(StructureItemWrapper wrapper, bool writeAccess)
        {
            if (m_ListOfTags != null && m_TagSettingsDictionary != null)
            {
                if (m_ListOfTags.Contains(wrapper.RootCoreObject) && m_TagSettingsDictionary.ContainsKey(wrapper.RootCoreObject))
                {
                    Dictionary<IStructureItem, NewOpcTagSettings> COIDSettingsDictionary = GetCoidDictionary(wrapper.RootCoreObject);


                    StructureItemWrapper currentStructureItemWrapper = wrapper;

                    // The loop ends either at the first ancestor with settings or when Parent is
                    // null, which falls through to ItemFound.
                    while (currentStructureItemWrapper != null)
                    {
                        NewOpcTagSettings newOpcTagSettings = UtilityClass.GetDBTagSettings(currentStructureItemWrapper, COIDSettingsDictionary);

                        if (newOpcTagSettings != null)
                        {
                            // Visibility is checked before access rights, so a hidden item reports
                            // ItemNonVisible even when its rights would allow the request.
                            if (!newOpcTagSettings.Visible)
                            {
                                // Item is not visible hence no permission to access
                                return CheckStructureItemAccessibilityReturnValue.ItemNonVisible;
                            }
                            else
                            {
                                if (writeAccess)
                                {
                                    // Writing is allowed for ReadAndWrite or WriteOnly; for
                                    // example, ReadOnly settings give ItemNonWritable.
                                    if (newOpcTagSettings.TagAccessRights != AccessRights.ReadAndWrite && newOpcTagSettings.TagAccessRights != AccessRights.WriteOnly)
                                    {
                                        return CheckStructureItemAccessibilityReturnValue.ItemNonWritable;
                                    }
                                    else
                                    {
                                        return CheckStructureItemAccessibilityReturnValue.ItemFound;
                                    }
                                }
                                else
                                {
                                    // Reading is allowed for ReadAndWrite or ReadOnly; for
                                    // example, WriteOnly settings give ItemNonReadable.
                                    if (newOpcTagSettings.TagAccessRights != AccessRights.ReadAndWrite && newOpcTagSettings.TagAccessRights != AccessRights.ReadOnly)
                                    {
                                        return CheckStructureItemAccessibilityReturnValue.ItemNonReadable;
                                    }
                                    else
                                    {
                                        return CheckStructureItemAccessibilityReturnValue.ItemFound;
                                    }
                                }

                            }
                        }
                        else
                        {
                            // An item without its own settings inherits the decision of its
                            // nearest ancestor that has settings.
                            currentStructureItemWrapper = currentStructureItemWrapper.Parent;
                        }
                    }
                }


            }
            return CheckStructureItemAccessibilityReturnValue.ItemFound;
        }
    }
}

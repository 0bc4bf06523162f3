/*
 * Supplies business logic objects for data bag core objects and applies bag content that arrives
 * at object initialization. Attach registers the instance as the initialize hook, the business
 * logic factory and the notification service. OnInitialize hands XML that
 * StandardDataBagDeserializer recognises to a deserializer bound to the object being initialized.
 * Each DataBagBusinessLogic created here receives LoadPluginByGuid as a callback, so all of them
 * share one plugin lookup table. That table is built on the first call by scanning DLC meta infos
 * for GUID keywords. Two smaller factories create business logic for data block and user data type
 * bags and pass no plugin lookup.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.PLInternal;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension
{
    internal sealed class DataBagBusinessLogicFactory : DlcBaseWithServices, IInitializeHook, ICoreHook, IBusinessLogicObjectFactory
    {
        private const string PluginGuidTag = "PluginGuid:";
        private const string SubstitutePluginGuidTag = "SubstitutePluginGuid:";

        #region IBusinessLogicObjectFactory

        /// <summary>
        /// Throws for a null object and returns null for a deleted one, so deleted objects never
        /// get business logic; otherwise the new object is handed the plugin lookup callback bound
        /// to this factory instance.
        /// </summary>
        IBusinessLogicObject IBusinessLogicObjectFactory.CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            if (coreObject.IsDeleted) return null;

            return new DataBagBusinessLogic(coreObject,serviceCookie, LoadPluginByGuid);
        }

        #endregion

        #region IInitializeHook Members

        /// <summary>
        /// Initialization method of the bag items dedicated to recognition of the custom serialized content
        /// and calling the responsible deserialization services.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="initParams"></param>
        void IInitializeHook.OnInitialize(ICoreObject obj, IInitializeParams initParams)
        {
            // During model conversion the hook does nothing at all, not even the initParams null
            // check, so a null initParams is accepted in that context.
            if (GlobalContext.CurrentContext == OperationContext.ModelConvert)
                return;

            if (initParams == null)
            {
                throw new ArgumentNullException("initParams");
            }

            // A CustomInitializer that is not an XElement yields null here and is then ignored
            // like any unrecognised content.
            XElement serializedContent  = initParams.CustomInitializer as XElement;

            // Only consume the data bags that match the registered format!
            if (serializedContent == null || !StandardDataBagDeserializer.IsSerializedContent(serializedContent))
            {
                // do nothing in case of unknown content!
                return;
            }
            // A new deserializer is created on each call and bound to the object under
            // initialization, so the content is applied to that object only.
            StandardDataBagDeserializer deserializer = new StandardDataBagDeserializer(obj);
            deserializer.Deserialize(serializedContent);
        }

        #endregion

        protected override void Attach()
        {
            base.Attach();
            // The same instance is registered under all three service types, and only after the
            // base attach has completed.
            base.AddService(typeof(IInitializeHook), this);
            base.AddService(typeof(IBusinessLogicObjectFactory), this);
            base.AddService(typeof(Siemens.Automation.ObjectFrame.Notification.IBusinessLogicNotification), this);
        }

        IExtensionDataBagPluginFactory LoadPluginByGuid(Guid pluginGuid)
        {
            // The lookup tables are built only once, on the first call. The locals below shadow
            // the fields, and the fields are assigned only after the whole scan, so a scan that
            // throws leaves them null and the next call scans again.
            if (allPluginDlcServices == null)
            {
                PEDictionary<Guid, string> allPluginDlcServices = new PEDictionary<Guid, string>();
                PEDictionary<Guid, string> allSubstitutePluginDlcServices = new PEDictionary<Guid, string>();
                DlcLoadFilter loadFilter = new DlcLoadFilter()
                {
                    InterfaceIds = new string[] { "Siemens.Welrator.PlcLanguages.DataModelExtension.IExtensionDataBagPluginFactory" }
                };
                IEnumerable<IDlcMetaInfo> allPluginDlcMetaInfos = WorkingContext.DlcManager.FindDlcMetaInfos(loadFilter);
                foreach (IDlcMetaInfo mi in allPluginDlcMetaInfos)
                {
                    foreach (string keyword in mi.KeywordsEnumerable)
                    {
                        Guid someGuid;
                        // Keywords are matched ordinally and case-sensitively, and
                        // "SubstitutePluginGuid:" does not start with "PluginGuid:", so it reaches
                        // the second branch. For "PluginGuid:" followed by a GUID string,
                        // Substring(11) leaves the GUID text; a keyword whose remainder fails
                        // Guid.TryParse is skipped silently.
                        if (keyword.StartsWith(PluginGuidTag, StringComparison.Ordinal))
                        {
                            string guidStr = keyword.Substring(PluginGuidTag.Length);
                            if (Guid.TryParse(guidStr, out someGuid))
                            {
                                // When several DLCs claim the same GUID, the one enumerated last
                                // wins because the indexer overwrites the earlier entry.
                                allPluginDlcServices[someGuid] = mi.ServiceId;
                            }
                        }
                        else if (keyword.StartsWith(SubstitutePluginGuidTag, StringComparison.Ordinal))
                        {
                            string guidStr = keyword.Substring(SubstitutePluginGuidTag.Length);
                            if (Guid.TryParse(guidStr, out someGuid))
                            {
                                allSubstitutePluginDlcServices[someGuid] = mi.ServiceId;
                            }
                        }
                    }
                }

                this.allPluginDlcServices = allPluginDlcServices;
                this.allSubstitutePluginDlcServices = allSubstitutePluginDlcServices;
            }
            IExtensionDataBagPluginFactory pluginFactory;

            pluginFactory = null;
            string serviceId;
            // A plugin registered directly for the GUID takes precedence over one registered as
            // its substitute, and an unknown GUID returns null. The explicit cast throws
            // InvalidCastException if the loaded object does not implement
            // IExtensionDataBagPluginFactory.
            if (this.allPluginDlcServices.TryGetValue(pluginGuid, out serviceId))
            {
                pluginFactory = (IExtensionDataBagPluginFactory)WorkingContext.DlcManager.Load(serviceId, false);
            }
            else if(allSubstitutePluginDlcServices.TryGetValue(pluginGuid, out serviceId))
            {
                pluginFactory = (IExtensionDataBagPluginFactory)WorkingContext.DlcManager.Load(serviceId, false);
            }
            else
            {
                pluginFactory = null;
            }
           
            return pluginFactory;
        }

        /// <summary>
        /// Map plugin GUIDs to DLC service ids; both stay null until the first LoadPluginByGuid
        /// call fills them.
        /// </summary>
        IDictionary<Guid,String> allPluginDlcServices;
        IDictionary<Guid, String> allSubstitutePluginDlcServices;
    }

    /// <summary>
    /// Encapsulates the factory information.
    /// </summary>
    /// <internalonly />
    internal sealed class DataBlockDataBagBusinessLogicFactory : BusinessLogicDlc
    {
        protected override IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // Deleted objects get no business logic; unlike the main factory, no plugin lookup
            // callback is passed.
            return coreObject.IsDeleted ? null : new DataBlockDataBagBusinessLogic(coreObject, serviceCookie);
        }
    }

    /// <summary>
    /// Encapsulates the factory information.
    /// </summary>
    /// <internalonly />
    internal sealed class UserDataTypeDataBagBusinessLogicFactory : BusinessLogicDlc
    {
        protected override IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // Same rule as the data block factory: a null object throws and a deleted object
            // yields null.
            return coreObject.IsDeleted ? null : new UserDataTypeDataBagBusinessLogic(coreObject,serviceCookie);
        }
    }
}

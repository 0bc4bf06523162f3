using System;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.Resources;
using Siemens.Welrator.Lang.DataBag;
using Siemens.Welrator.Lang.Documents;
using Siemens.Welrator.Lang.Loader.PlcContent;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.Online.Internal.Online;
using Siemens.Welrator.PlcLanguages.DataBag;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Resources
{
    // Please keep this implementation internal. It is only meant to be used through 
    // the interface "IMlcDatabagOperations", which can be obtained via dlc cast.
    internal class MlcDatabagOperations : AbstractDlc, IMlcDatabagOperations
    {
        #region IMlcDatabagOperations implementation

        /// <summary>
        /// return the extension bag that belongs to "s7scl" and that is attached to the given core object
        /// </summary>
        /// <param name="coreObj">the codeblocks core object, to which we want to access the databag</param>
        /// <param name="createNew">if true, the databag will be created it it does not exist</param>
        /// <returns>the found (or created) extension bag, or "null" if it could not be found or created</returns>
        IExtensionDataBag IMlcDatabagOperations.ConnectCompileUnitDatabag(ICoreObject coreObj,
            bool createNew)
        {
            // Throws when the core object offers no databag host; a missing bag only yields null.
            IDataBagsContainerHost dataBagHost =
                coreObj.GetService(typeof(IDataBagsContainerHost)) as IDataBagsContainerHost;
            if (dataBagHost == null)
            {
                throw new InvalidOperationException("DataBagHost not found.");
            }

            // try to get the databag (based on the plugin's guid); 
            // it will not exist most of the time, since the LAD/FBD plugin
            // imports the plugin. Only with "import-export", the databag
            // will be set in advance
            IExtensionDataBag extensionDataBag = null;
            foreach (var ecDataBag in dataBagHost.DataBags)
            {
                // Plugin ids are compared as lowercase invariant strings, so the case of the
                // stored GUID text does not matter.
                if (ecDataBag.PluginId.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture) == "CD1444A7-B0B6-4440-B81F-AB5147867FF1".ToLower(System.Globalization.CultureInfo.InvariantCulture))
                {
                    extensionDataBag = ecDataBag;
                    break;
                }
            }

            // With createNew false, callers must handle a null result.
            if (extensionDataBag == null && createNew)
            {
                // create a new bag if it does not exist
                extensionDataBag = dataBagHost.CreateDataBag(new Guid("CD1444A7-B0B6-4440-B81F-AB5147867FF1"), "IECPL", "IECPLEditor",
                    DataBagBehavior.MLC);
            }

            return extensionDataBag;
        }

        IExtensionDataBag IMlcDatabagOperations.ConnectBlockDatabag(ICoreObject coreObj,
            bool createNew)
        {
            IDataBagsContainerHost dataBagHost =
                coreObj.GetService(typeof(IDataBagsContainerHost)) as IDataBagsContainerHost;
            if (dataBagHost == null)
            {
                throw new InvalidOperationException("DataBagHost not found.");
            }

            // try to get the databag for the plugin; 
            // it will not exist most of the time, since the LAD/FBD plugin
            // imports the plugin. Only with "import-export", the databag
            // will be set in advance
            IExtensionDataBag extensionDataBag = null;
            foreach (var ecDataBag in dataBagHost.DataBags)
            {
                // Same lookup as the compile-unit bag, but keyed by the code-block bag manager's
                // id.
                if (ecDataBag.PluginId.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture) == IECPLCodeBlockDataBagManager.DataBagGuidAsString.ToLower(System.Globalization.CultureInfo.InvariantCulture))
                {
                    extensionDataBag = ecDataBag;
                    break;
                }
            }

            if (extensionDataBag == null && createNew)
            {
                // create a new bag if it does not exist
                extensionDataBag = dataBagHost.CreateDataBag(new Guid(IECPLCodeBlockDataBagManager.DataBagGuidAsString),
                    IECPLCodeBlockDataBagManager.Client, IECPLCodeBlockDataBagManager.ClientPackage, DataBagBehavior.MLC);
            }

            return extensionDataBag;
        }

        IExtensionDataBag IMlcDatabagOperations.ConnectUDTDatabag(ICoreObject coreObj,
            bool createNew)
        {
            IDataBagsContainerHost dataBagHost =
                coreObj.GetService(typeof(IDataBagsContainerHost)) as IDataBagsContainerHost;
            if (dataBagHost == null)
            {
                throw new InvalidOperationException("DataBagHost not found.");
            }

            // try to get the databag (based on the plugin's guid); 
            // it will not exist most of the time, since the UDT plugin
            // imports the plugin. Only with "import-export", the databag
            // will be set in advance
            IExtensionDataBag extensionDataBag = null;
            foreach (var ecDataBag in dataBagHost.DataBags)
            {
                // UDT bags use their own plugin id, so a UDT bag is never returned for a code
                // block.
                if (ecDataBag.PluginId.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture) == "8563641B-CBC1-49FA-84AF-4A4524225330".ToLower(System.Globalization.CultureInfo.InvariantCulture))
                {
                    extensionDataBag = ecDataBag;
                    break;
                }
            }

            if (extensionDataBag == null && createNew)
            {
                // create a new bag if it does not exist
                extensionDataBag = dataBagHost.CreateDataBag(new Guid("8563641B-CBC1-49FA-84AF-4A4524225330"),
                    "UserDataTypeEditor", "IECPL", DataBagBehavior.MLC);
            }

            return extensionDataBag;
        }

        IExtensionDataBag IMlcDatabagOperations.ConnectDataBlockDatabag(ICoreObject coreObj,
            bool createNew)
        {
            IDataBagsContainerHost dataBagHost =
                coreObj.GetService(typeof(IDataBagsContainerHost)) as IDataBagsContainerHost;
            if (dataBagHost == null)
            {
                throw new InvalidOperationException("DataBagHost not found.");
            }

            // try to get the extension databag for the plugin; 
            // it will not exist most of the time, since the plugin
            // imports the plugin. Only with "import-export", the databag
            // will be set in advance
            IExtensionDataBag extensionDataBag = null;
            foreach (var ecDataBag in dataBagHost.DataBags)
            {
                if (ecDataBag.PluginId.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture) == IECPLDataBlockDataBagManager.DataBagGuidAsString.ToLower(System.Globalization.CultureInfo.InvariantCulture))
                {
                    extensionDataBag = ecDataBag;
                    break;
                }
            }

            if (extensionDataBag == null && createNew)
            {
                // create a new bag if it does not exist
                extensionDataBag = dataBagHost.CreateDataBag(new Guid(IECPLDataBlockDataBagManager.DataBagGuidAsString),
                    IECPLDataBlockDataBagManager.Client,
                    IECPLDataBlockDataBagManager.ClientPackage, DataBagBehavior.MLC);
            }

            return extensionDataBag;
        }

        /// <summary>
        /// A null bag reads as an empty string, but a bag without an IECPL plugin returns null, so
        /// callers must accept both.
        /// </summary>
        string IMlcDatabagOperations.ReadFromMlcDataBag(IExtensionDataBag dataBag, string id)
        {
            var result = string.Empty;
            if (dataBag == null)
            {
                return result;
            }

            // The id is checked only after the null-bag shortcut, so a bad id passes silently when
            // the bag is null.
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentException("Value cannot be null or empty or whitespace.", "id");
            }

            // Ids are escaped with XmlConvert.EncodeLocalName because the plugin stores them as
            // XML names; all three operations escape the same way, so raw ids map to the same
            // stored key.
            var dataBagPlugin = dataBag.PluginInstance as IIECPLDataBagPlugin;
            //escape the id
            id = XmlConvert.EncodeLocalName(id);

            // try to read the attribute from the databag, if the plugin is available
            var value = dataBagPlugin != null ? dataBagPlugin.GetAttributeValue(id) : null;
            return value;
        }

        /// <summary>
        /// Returns false only for a null bag; true does not mean something was removed, since a
        /// missing plugin or attribute still yields true.
        /// </summary>
        bool IMlcDatabagOperations.RemoveFromMlcDataBag(IExtensionDataBag dataBag, string id)
        {
            if (dataBag == null)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", "id");
            }

            var dataBagPlugin = dataBag.PluginInstance as IIECPLDataBagPlugin;
            //escape the id
            id = XmlConvert.EncodeLocalName(id);

            // remove the value (only if the plugin is available)
            if (dataBagPlugin != null)
            {
                dataBagPlugin.RemoveAttribute(id);
            }

            return true;
        }

        /// <summary>
        /// Unlike read and remove, a null bag is an error here, because a write cannot be skipped
        /// quietly.
        /// </summary>
        bool IMlcDatabagOperations.WriteToMlcDataBag(IExtensionDataBag dataBag, string id, string value)
        {
            if (dataBag == null)
            {
                throw new ArgumentNullException("dataBag");
            }

            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", "id");
            }

            var dataBagPlugin = dataBag.PluginInstance as IIECPLDataBagPlugin;
            //escape the id
            id = XmlConvert.EncodeLocalName(id);

            // write the attribute into the databag (if the plugin is available)
            if (dataBagPlugin != null)
            {
                dataBagPlugin.SetAttributeValue(id, value);
            }

            // True is returned even when no plugin was there to take the value.
            return true;
        }
        #endregion IMlcDatabagOperations implementation
    }
}

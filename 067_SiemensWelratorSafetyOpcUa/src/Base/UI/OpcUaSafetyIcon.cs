using Siemens.Welrator.OpcUa.BusinessLogic.Nodes;
using System.Collections.Generic;
using OpcUa.Itf.Interfaces.Nodes;
using Siemens.Welrator.Safety.OpcUa.Base.UI.Resources;
using Siemens.Automation.Basics;
using System.Drawing;

namespace Siemens.Welrator.Safety.OpcUa.Base.UI
{
    /// <summary>
    /// Names and caches the safety icons for tree nodes.
    /// </summary>
    internal class OpcUaSafetyIcon
    {
        private const string ICO_PE_OPC_UA_FOLDER_SAFETY = "ICO_PE_OPC_UA_Folder_Safety";
        private const string ICO_PE_OPC_UA_METHOD_SAFETY = "ICO_PE_OPC_UA_Method_Safety";
        private const string ICO_PE_OPC_UA_OBJECT_SAFETY = "ICO_PE_ProgramBlockClassInstance_Safety";

        /// <summary>
        /// This cache is static, so every instance shares it, and an entry is added once per name
        /// only.
        /// </summary>
        private static readonly Dictionary<string, ImageResource> ImageResources = new Dictionary<string, ImageResource>();
        public (string name, ImageResource imageResource) GetImageResource(IDataNode dataNode)
        {
            // The checks below run in sequence and the last match wins, so an object that is also
            // a folder gets the object name.
            string imageResourceName = string.Empty;
         
            if (dataNode != null)
            {
                if (dataNode.IsFolder)
                {
                    imageResourceName = ICO_PE_OPC_UA_FOLDER_SAFETY;
                    Icon iconImage = null;
                    if (!ImageResources.ContainsKey(imageResourceName) && iconImage != null)
                    {
                        ImageResources.Add(imageResourceName, new ImageResource(iconImage));
                    }
                }
                // ReadSafetyDiagnostics keeps the default method icon.
                if (dataNode.IsMethod && !IsReadSafetyDiagnostics(dataNode))
                {
                    imageResourceName = ICO_PE_OPC_UA_METHOD_SAFETY;
                    Icon iconImage = ProviderResources.ICO_PE_OPC_UA_Method_Safety;
                    if (!ImageResources.ContainsKey(imageResourceName) && iconImage != null)
                    {
                        ImageResources.Add(imageResourceName, new ImageResource(iconImage));
                    }
                }
                if (dataNode.IsObject)
                {
                    imageResourceName = ICO_PE_OPC_UA_OBJECT_SAFETY;
                    Icon iconImage = null;
                    if (!ImageResources.ContainsKey(imageResourceName) && iconImage != null)
                    {
                        ImageResources.Add(imageResourceName, new ImageResource(iconImage));
                    }
                }
            }

            // The name can be returned without an icon when nothing was cached for it; callers get
            // null in that case.
            return (imageResourceName, ImageResources.ContainsKey(imageResourceName) ? ImageResources[imageResourceName] : null);
        }
        private const string ReadSafetyDiagnostics = "ReadSafetyDiagnostics";
        private bool IsReadSafetyDiagnostics(IDataNode dataNode)
        {
            if (dataNode is UaDataNode uaDataNode)
            {
                // Both the node name and the browse name must equal the constant.
                if (uaDataNode.NodeName == ReadSafetyDiagnostics && uaDataNode.BrowseName == ReadSafetyDiagnostics)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

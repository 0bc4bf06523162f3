/*
 * Common base for the export/import handlers: subclasses supply the file name and the
 * Import/Export pair, and all share the XML reading helpers. GetElementValue returns a child
 * element's text and uses a fixed set of optional names to decide whether a missing element is an
 * error. GetElementBoolValue builds on it to read flags.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Xml.Linq;

namespace Siemens.Welrator.Safety.FPlugin.ExportImport.Handler
{
    internal abstract class ExportImportHandlerBase : IExportImportHandler
    {
        /// <summary>
        /// A name in this set never makes GetElementValue throw when its element is missing; null
        /// is returned instead, so import code must cope with null for each of these.
        /// </summary>
        private readonly HashSet<string> m_OptionalArguments = new HashSet<string> { "IBlockIDB", "NameIDB", "NumberIDB", "DataBlock", "WarnCycleTime", "CommunicationUdtName", "CreationOfDriverIdbWithoutPrefixEnabled", "ConsistentUploadEnabled", "VariableCommunicationEnabled", "SysAckOpAckId", "HardwareSignatureDuringGeneration", "HardwareSignatureType", "IGlobalFIOStatusBlockID" };

        public abstract string FileName { get; }

        public abstract void Import(IFCpu fCpu, ICoreObject cpu, ICommandProcessor commandProcessor, XElement root);
        public abstract XElement Export(IFCpu fCpu);
        public const string SysAckOpAckIdName = "SysAckOpAckId";

        public const string HardwareSignatureDuringGenerationElement = "HardwareSignatureDuringGeneration";
        public const string HardwareSignatureTypeElement = "HardwareSignatureType";
        public const string GlobalFIOStatusBlockRidElement = "IGlobalFIOStatusBlockID";

        /// <summary>
        /// The lookup is for a child element, not an XML attribute. A missing element returns null
        /// when the name is optional or exceptionIfNotAvailable is false, and throws otherwise. An
        /// element that is present but empty returns an empty string.
        /// </summary>
        protected string GetElementValue(XElement element, string attributeName, bool exceptionIfNotAvailable = true)
        {
            var valueNode = element.Element(attributeName);

            if (valueNode == null)
            {
                if (!m_OptionalArguments.Contains(attributeName) && exceptionIfNotAvailable)
                {
                    throw new System.InvalidOperationException(string.Format("The attribute {0} is not available on xElement {1}.", attributeName, element));
                }

                return null;
            }

            return valueNode.Value;
        }

        /// <summary>
        /// A missing optional element or empty text gives false. Other text goes to bool.Parse,
        /// which accepts "true" or "false" in any letter case and throws FormatException on
        /// anything else.
        /// </summary>
        protected bool GetElementBoolValue(XElement rootXElement, string creationofdriveridbwithoutprefixenabled)
        {
            var str = GetElementValue(rootXElement, creationofdriveridbwithoutprefixenabled);
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            else
            {
                return bool.Parse(str);
            }
        }
    }
}

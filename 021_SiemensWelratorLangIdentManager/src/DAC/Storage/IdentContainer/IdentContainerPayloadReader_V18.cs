/*
 * Reads the namespace of the context object from a V18 ident container payload, where the V18
 * writer stores it as an attribute of the ICPayload element. An empty payload, or one without that
 * element, yields an empty string.
 */
using System.IO;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.IdentBl;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.MultiTarget.ModelPartDescription;
using Siemens.Welrator.Lang.NamedValueTypes.Internal.Symbols;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces.Symbols;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.SymbolProvider.Interfaces;
using Siemens.Welrator.PlcLanguages.DS.LightObjectFrame.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Symbols;
using Siemens.Welrator.Lang.SwTarget.DataAbstraction;
using Siemens.Welrator.Lang.NamedValueTypes.NamingStrategy;
using Siemens.Welrator.Lang.Types.Macheroption.DataSet;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.IdentContainer
{
    internal class IdentContainerPayloadReader_V18 : IIdentContainerPayloadReader
    {
        public static readonly IdentContainerPayloadReader_V18 Instance = new();

        public string ReadStoredNamespaceOfContextObject(Stream payload)
        {
            string storedContextObjectNamespace = string.Empty;
            // Stream.Length is checked before parsing, so an empty payload returns at once instead
            // of making the XML reader fail on missing content. This requires a stream that
            // supports Length.
            if (payload.Length != 0)
            {
                // Disposing a reader created from a stream leaves the stream itself open, because
                // the default settings do not close the input.
                using (XmlReader reader = XmlReader.Create(payload))
                {
                    while (reader.Read())
                    {
                        // The scan stops at the first ICPayload start element. The writer emits
                        // that element without a prefix, so its Name matches.
                        if (reader.IsStartElement() && reader.Name == "ICPayload")
                        {
                            storedContextObjectNamespace = reader.ParseStringAttribute("NamespaceOfContextObject");
                            break;
                        }
                    }
                }
            }
            return storedContextObjectNamespace;
        }
    }
}

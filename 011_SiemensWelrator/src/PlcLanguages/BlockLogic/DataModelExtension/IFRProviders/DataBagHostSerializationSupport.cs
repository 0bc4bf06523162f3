/*
 * Static entry points that serialize and deserialize the extension data bags of a compile unit or
 * a core object through services those objects expose. Deserialization requires an
 * ExtensionDataBags root and passes it to an IDataBagHostDeserializer. Serialization asks an
 * IDataBagHostSerializer for that root. Each method throws ArgumentException when the needed
 * service cannot be obtained, rather than returning silently.
 */
using System;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders;
using Siemens.Welrator.PlcLanguages.BlockLogic.UserPrograms;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders
{
    internal static class DataBagHostSerializationSupport
    {
        internal static void Deserialize(ICompileUnit compileUnit, XElement serializedContent)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            if (serializedContent == null)
            {
                throw new ArgumentNullException("serializedContent");
            }

            // The root name must match what DataBagHostSerializer writes, so Serialize output can
            // be passed straight back; any other root is rejected before any service lookup.
            if (serializedContent.Name != "ExtensionDataBags")
            {
                throw new ArgumentException("The root node is not supported!", "serializedContent");
            }

            // The compile unit is reached in two steps: it supplies an ICompileUnitDataBagHost,
            // which in turn supplies the deserializer. The host is cast explicitly to
            // IServiceProvider, so a host that does not implement it throws InvalidCastException
            // instead of ArgumentException.
            IServiceProvider provider = compileUnit as IServiceProvider;
            ICompileUnitDataBagHost dataBagHost = provider != null ? provider.GetService(typeof(ICompileUnitDataBagHost)) as ICompileUnitDataBagHost : null;
            IDataBagHostDeserializer deserializer = dataBagHost != null ? ((IServiceProvider)dataBagHost).GetService(typeof(IDataBagHostDeserializer)) as IDataBagHostDeserializer : null;

            if (deserializer == null)
            {
                throw new ArgumentException("The component providing the required services could not be loaded!", "compileUnit");
            }

            deserializer.DeserializeContent(serializedContent);
        }

        internal static void Deserialize(ICoreObject coreObject, XElement serializedContent)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            if (serializedContent == null)
            {
                throw new ArgumentNullException("serializedContent");
            }

            if (serializedContent.Name != "ExtensionDataBags")
            {
                throw new ArgumentException("The root node is not supported!", "serializedContent");
            }

            // For a plain core object the deserializer is taken directly from the object itself.
            IServiceProvider provider = coreObject != null ? coreObject as IServiceProvider : null;
            IDataBagHostDeserializer deserializer = provider != null ? provider.GetService(typeof(IDataBagHostDeserializer)) as IDataBagHostDeserializer : null;

            if (deserializer == null)
            {
                throw new ArgumentException("The component providing the required services could not be loaded!", "coreObject");
            }
            deserializer.DeserializeContent(serializedContent);
        }

        internal static XElement Serialize(ICompileUnit compileUnit, bool processReducedContent)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            IServiceProvider provider = compileUnit as IServiceProvider;
            // Unlike Deserialize for a compile unit, the serializer is taken directly from the
            // compile unit, not through its data bag host.
            IDataBagHostSerializer serializer = provider != null ? provider.GetService(typeof(IDataBagHostSerializer)) as IDataBagHostSerializer : null;

            if (serializer == null)
            {
                throw new ArgumentException("The component providing the required services could not be loaded!", "compileUnit");
            }
            // processReducedContent is passed through unchanged; DataBagHostSerializer returns
            // null when no bag yields an element.
            return serializer.GetSerializedContent(processReducedContent);
        }

        internal static XElement Serialize(ICoreObject coreObject, bool processReducedContent)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // Deleted objects and objects whose IsTRef is true produce null without any service
            // lookup.
            if (coreObject.IsDeleted || coreObject.IsTRef)
            {
                return null;
            }

            IServiceProvider provider = coreObject != null ? coreObject as IServiceProvider : null;
            IDataBagHostSerializer serializer = provider != null ? provider.GetService(typeof(IDataBagHostSerializer)) as IDataBagHostSerializer : null;

            if (serializer == null)
            {
                throw new ArgumentException("The component providing the required services could not be loaded!", "coreObject");
            }
            return serializer.GetSerializedContent(processReducedContent);
        }
    }
}

/*
 * Exchanges a block's or PLC data type's user-library type information as an XML string through
 * the library type helper singleton. Reading exports the owner's information in stand-alone mode
 * to a memory stream and returns it as text. Writing parses the string and imports it for the
 * owner, always reloading dependencies. Both directions first pass CheckUsagePermission. Unlike
 * the OB and loadable-binary adapters, no root element is renamed.
 */
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Automation.DataExchange.Export;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.Internal;
using Siemens.Welrator.Lang.BlockLogic.UserLibraries.TIA.PropertyAdapters;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class PropertyAdapterUserLibraryElementData : PropertyAdapterInternalData
    {
        /// <summary>
        /// The caller picks the property name; IsDynamicAttribute and IAttribute.Name recognise
        /// only the code block and UDT UserLibraryElementData names.
        /// </summary>
        public PropertyAdapterUserLibraryElementData(ICoreObject propertyOwner, string propertyName)
            : base(propertyOwner, propertyName, typeof(string), new RawXmlConverter())
        {
        }

        public override object PropertyValue
        {
            get
            {
                CheckUsagePermission();

                string returnValue;
                using (var memStream = new MemoryStream())
                {
                    // The writer is disposed before the stream is rewound, which flushes all
                    // output into the stream.
                    using (var xmlWriter = XmlWriter.Create(memStream, new XmlWriterSettings() { OmitXmlDeclaration = true, Encoding = Encoding.UTF8 }))
                    {
                        ((ILibraryTypeHelperExpImportUpDownloadFacade)LibraryTypes.LibraryTypeHelperFacade.Instance).ExportLibraryTypeInformation(ExportMode.Stand_Alone, (ICoreObject)this.PropertyOwner, xmlWriter);
                    }

                    // Rewinds so ReadToEnd returns everything that was exported.
                    memStream.Position = 0;
                    returnValue = new StreamReader(memStream).ReadToEnd();
                }

                return returnValue;
            }

            set
            {
                CheckUsagePermission();

                var attributeValue = value as string;
                // Null, non-string or empty values are ignored and nothing is imported.
                if (string.IsNullOrEmpty(attributeValue))
                {
                    return;
                }

                using (StringReader strReader = new StringReader(attributeValue))
                using (var xmlReader = System.Xml.XmlReader.Create(strReader))
                {
                    ((ILibraryTypeHelperExpImportUpDownloadFacade)LibraryTypes.LibraryTypeHelperFacade.Instance).ImportLibraryTypeInformationForOpenness(
                                                        (ICoreObject)PropertyOwner,
                                                        xmlReader,
                                                        Siemens.Welrator.PlcLanguages.BlockLogic.DependencyInstantiationMode.AlwaysReload,
                                                        this.WorkingContext.GetDefaultFeedbackContext(),
                                                        null);
                }
            }
        }
    }
}

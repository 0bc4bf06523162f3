/*
 * Carries an organization block's event, constant-tag and PIP settings as one XML string. Reading
 * writes the three parts under an OBData root and returns the text with the root renamed to
 * OBDataValue. Writing renames it back, walks the XML node by node and hands each recognised
 * element to the matching import call. Both directions first pass CheckUsagePermission. They need
 * the block to be an IPlusCodeBlock whose OB event manager service implements IOBExportImport;
 * otherwise the getter returns an empty string and the setter does nothing.
 */
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Automation.DataExchange.Export;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.Interface;
using Siemens.Welrator.Lang.BlockLogic.TIA;
using Siemens.Welrator.Lang.BlockLogic.UserLibraries.PropertyAdapters;
using Siemens.Welrator.Lang.BlockLogic.UserLibraries.TIA.PropertyAdapters;
using Siemens.Welrator.PlcLanguages.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class PropertyAdapterOBData : PropertyAdapterInternalData
    {
        public PropertyAdapterOBData(ICoreObject propertyOwner)
            : base(propertyOwner, "PlcLanguages.BlockLogic.Block.OrganizationBlockData", typeof(string), new RawXmlConverter())
        {
            // Root element written by the getter; callers see it as "OBDataValue" after
            // ModifyRootElementName.
            this.m_TempNodeName = "OBData";
        }

        public override object PropertyValue {
            get
            {
                CheckUsagePermission();

                IPlusCodeBlock blockObj = this.IECPLObject as IPlusCodeBlock;
                // Null when the object is not an IPlusCodeBlock, when no service is found, or when
                // the service lacks IOBExportImport.
                IOBExportImport OBData = (blockObj?.GetLanguageService<IOBEventManager>() as IOBExportImport);

                if (OBData == null)
                    return string.Empty;

                // 1024 is only an initial capacity; the builder grows as needed.
                StringBuilder attributeValue = new StringBuilder(1024);


                // Default Document conformance allows exactly one root, and the three export calls
                // below write into it in a fixed order.
                using (XmlWriter xmlWriter = XmlWriter.Create(attributeValue, new XmlWriterSettings() { OmitXmlDeclaration = true, Encoding = Encoding.UTF8 }))
                {
                    //write root element
                    xmlWriter.WriteStartElement(m_TempNodeName);

                    // write the startup event and cyclic interrupt events
                    OBData.ExportEvents(xmlWriter, blockObj, ExportFlags.ExportData);

                    OBData.ExportConstantTag(xmlWriter, blockObj, ExportFlags.ExportData);
                    //write the pip name
                    OBData.ExportPip(xmlWriter, blockObj, ExportFlags.ExportData);

                    //write end tag for root element
                    xmlWriter.WriteEndElement();
                }

                // Example: "<OBData>…</OBData>" is returned as "<OBDataValue>…</OBDataValue>".
                return this.ModifyRootElementName(attributeValue.ToString());
            }

            set
            {
                CheckUsagePermission();

                IPlusCodeBlock blockObj = this.IECPLObject as IPlusCodeBlock;
                IOBExportImport OBData = (blockObj?.GetLanguageService<IOBEventManager>() as IOBExportImport);

                if (OBData == null) return;

                // A value that is not a string becomes an empty string before parsing.
                using (XmlReader reader = XmlReader.Create(new StringReader(this.RestoreRootElementName(value as string))))
                {
                    // Reads one node per pass and dispatches on its name; unrecognised names are
                    // skipped. Where the reader stands after each import depends on the import
                    // call.
                    while (!reader.EOF)
                    {
                        reader.Read();
                        switch (reader.Name)
                        {
                            // Each import reports problems to the working context's default
                            // feedback context.
                            case "OrganizationBlockEventDataAttributes":
                                //import organization block event data attributes
                                OBData.ImportOrganizationBlockEventDataAttributes(reader, blockObj, ImportFlags.None, this.WorkingContext.GetDefaultFeedbackContext());
                                break;
                            case "CyclicInterruptEventData":
                                //import cyclic interrupt events
                                OBData.ImportEvents(reader, blockObj, reader.Name, ImportFlags.None, this.WorkingContext.GetDefaultFeedbackContext());
                                break;
                            // The existing constant tag is removed first, so the import replaces
                            // it instead of adding a second one. The service must also implement
                            // IOBConstantManger, or the cast throws.
                            case "OB_ConstantName":
                                ((IOBConstantManger)OBData).RemoveConstantTag(blockObj);
                                OBData.ImportConstantTag(reader, blockObj, ImportFlags.None);
                                break;
                            case "PIP": //import pip name
                                OBData.ImportPip(reader, blockObj, ImportFlags.None);
                                break;
                        }
                    }
                }
            }
        }
    }
}

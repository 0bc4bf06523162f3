/*
 * Exports a code block's loadable binary as an XML fragment wrapped in a LoadableBinaryDatas
 * element, and imports such XML back into the block. Both directions first pass
 * CheckUsagePermission. Reading yields null for owners that are not ICodeBlockInternal. Writing
 * restores the LoadableBinaries root name, imports the first element and possibly a following
 * LoadableBinary element into the same object. It then marks the block as code-changed if the
 * resulting binary is valid.
 */
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.Internal;
using Siemens.Welrator.Lang.BlockLogic.TIA;
using Siemens.Welrator.Lang.BlockLogic.UserLibraries.PropertyAdapters;

using Siemens.Welrator.Lang.BlockLogic.UserLibraries.TIA.PropertyAdapters;

using Siemens.Automation.DataExchange.Export;

using Siemens.Welrator.PlcLanguages.Model.Blocks;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class PropertyAdapterLoadableBinary : PropertyAdapterInternalData
    {
        public PropertyAdapterLoadableBinary(ICoreObject propertyOwner)
            : base(propertyOwner, "PlcLanguages.BlockLogic.Block.LoadableBinaries", typeof(string), new RawXmlConverter())
        {
            // Only the setter uses this name, through RestoreRootElementName; the getter writes
            // its own wrapper and does not call ModifyRootElementName.
            this.m_TempNodeName = "LoadableBinaries";
        }

        public override object PropertyValue
        {
            get
            {
                CheckUsagePermission();

                var block = IECPLObject as ICodeBlockInternal;
                if (block != null)
                {
                    var loadableBinaryDatas = new StringBuilder();
                    // Fragment conformance and an omitted declaration leave only the element
                    // markup in the StringBuilder.
                    using (var xmlWriter = XmlWriter.Create(loadableBinaryDatas, new XmlWriterSettings() { OmitXmlDeclaration = true, Encoding = Encoding.UTF8, ConformanceLevel = ConformanceLevel.Fragment }))
                    {
                        xmlWriter.WriteStartElement("LoadableBinaryDatas");
                        ((IInternalDataExchange)block.GetOrCreateLoadableBinary()).ExportXML(xmlWriter, ExportFlags.ExportData);
                        xmlWriter.WriteEndElement();
                    }

                    // Read after the using block has disposed the writer, so all buffered output
                    // is already in the builder.
                    return loadableBinaryDatas.ToString();
                }

                return null;
            }

            set
            {
                CheckUsagePermission();

                // The setter accepts any ICodeBlock, while the getter needs ICodeBlockInternal.
                IBlock blockObj = IECPLObject as ICodeBlock;
                if (blockObj != null)
                {
                    IInternalDataExchange loadableBinary = blockObj.GetOrCreateLoadableBinary() as IInternalDataExchange;
                    if (loadableBinary != null)
                    {
                        using (var memStream = new MemoryStream())
                        {
                            using (StreamWriter strWriter = new StreamWriter(memStream))
                            {
                                // A value that is not a string turns into an empty string via
                                // RestoreRootElementName.
                                strWriter.Write(this.RestoreRootElementName(value as string));
                                // StreamWriter buffers its output, so it must be flushed before
                                // rewinding, or the reader would see an empty stream.
                                strWriter.Flush();
                                memStream.Position = 0;
                                var reader = XmlReader.Create(memStream);

                                // Moves onto the first node so ImportXML starts on content instead
                                // of the initial reader state.
                                reader.Read();
                                loadableBinary.ImportXML(reader, Siemens.Welrator.PlcLanguages.BlockLogic.ImportFlags.None);
                                // A LoadableBinaries node may hold a further LoadableBinary element;
                                // closing elements and whitespace in between are skipped.
                                do
                                {
                                } while (reader.Read() &&
                                    (reader.NodeType == XmlNodeType.EndElement || reader.NodeType == XmlNodeType.Whitespace));

                                // After the skip loop, a second element named LoadableBinary is
                                // imported into the same loadable-binary object.
                                if (reader.Name == "LoadableBinary")
                                {
                                    loadableBinary.ImportXML(reader, Siemens.Welrator.PlcLanguages.BlockLogic.ImportFlags.None);
                                }
                            }
                        }
                    }

                    // The change state is set only when a binary exists and reports IsValid; a
                    // failed or empty import leaves it untouched.
                    if (blockObj.LoadableBinary != null && blockObj.LoadableBinary.IsValid)
                    {
                        this.IECPLObject.CurrentChangeState = Welrator.Lang.BlockHandling.DOLExternal.ChangeState.CodeChanged;
                    }
                }
            }
        }
    }
}

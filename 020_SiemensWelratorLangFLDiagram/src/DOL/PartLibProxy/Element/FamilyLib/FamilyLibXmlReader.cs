#region

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Family;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using System.Collections.Generic;
using System.Xml;

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.FamilyLib
{
    /// <summary>
    ///     class that handles reading of family lib element
    /// </summary>
    internal class FamilyLibXmlReader : XmlReaderBase
    {
        /// <summary>
        ///     constructor
        /// </summary>
        /// <param name="xmlReader">reader for xml stream</param>
        /// <exception cref="ElementSerializerException">ElementSerializerException</exception>
        public FamilyLibXmlReader(XmlReader xmlReader) : base(xmlReader)
        {
        }

        /// <summary>
        ///     reads FLDInternalFamilies node
        /// </summary>
        /// <param name="newInternalFamilies">list of new internal families to be read</param>
        /// <exception cref="ElementSerializerException">ElementSerializerException</exception>
        private void ReadNodeFLDInternalFamilies(IList<IFLDInternalFamily> newInternalFamilies)
        {
            // Any other root name is skipped silently, and the caller then gets an empty list.
            if (string.CompareOrdinal(GetNodeName(), "FLDInternalFamilies") == 0)
            {
                ReadAttributesOfNodeFLDInternalFamilies(newInternalFamilies);
                // An empty root element has no content to loop over, so the reader only moves past
                // it.
                if (IsEmptyElement)
                {
                    ReadAndMoveToContent();
                }
                else
                {
                    ReadAndMoveToContent();
                    // The FLDInternalFamily reader is expected to leave the reader past its
                    // element; otherwise this loop would not advance.
                    while (NodeType != XmlNodeType.EndElement)
                    {
                        switch (GetNodeName())
                        {
                            case "FLDInternalFamily":
                                var fLDInternalFamilyDescriptionReader =
                                    new FamilyXmlReader(XmlReaderAccess.XmlReader);
                                IFLDInternalFamily fLDInternalFamily =
                                    fLDInternalFamilyDescriptionReader.ReadFamily();
                                newInternalFamilies.Add(fLDInternalFamily);
                                break;
                            // A Parameters child is skipped as a whole, together with its content.
                            case "Parameters":
                                XmlReaderAccess.XmlReader.Skip();
                                MoveToContent();
                                break;
                            default:
                                throw new ElementSerializerException(string.Format("Unexpected node name: {0}",
                                    GetNodeName()));
                        }
                    }

                    ReadEndElementAndMoveToContent();
                }
            }
        }

        /// <summary>
        ///     reads the attributes of FLDInternalFamilies node
        /// </summary>
        /// <param name="newInternalFamilies">list of new internal families to be read</param>
        /// <exception cref="ElementSerializerException">ElementSerializerException</exception>
        private void ReadAttributesOfNodeFLDInternalFamilies(IList<IFLDInternalFamily> newInternalFamilies)
        {
            // Only Version and namespace attributes are accepted on the root, and any other
            // attribute rejects the whole document.
            if (MoveToFirstAttribute())
            {
                do
                {
                    switch (GetAttributeName())
                    {
                        case "Version":
                        case "xmlns":
                        case "xmlns:xsi":
                            break;
                        default:
                            throw new ElementSerializerException();
                    }
                } while (MoveToNextAttribute());
            }

            // The reader is moved back to the element so that IsEmptyElement and the following
            // reads see the element and not the last attribute.
            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        /// <summary>
        ///     Reads all FLDInternalFamilies from the xml stream passed to the reader
        /// </summary>
        /// <returns>Filled IList with FLDInternalFamilies</returns>
        public IList<IFLDInternalFamily> ReadFamilies()
        {
            // Returns null when the stream is already at its end, and an empty list when the root
            // holds no families.
            IList<IFLDInternalFamily> newInternalFamilies = null;
            if (!EOF)
            {
                newInternalFamilies = new List<IFLDInternalFamily>();
                MoveToContent();     // Move to root node of xml document
                ReadNodeFLDInternalFamilies(newInternalFamilies);
            }

            return newInternalFamilies;
        }
    }
}

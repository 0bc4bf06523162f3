/*
 * Writes each tag as an Ident element whose access is a constant: Name, Scope, LID, a SimpleType
 * holding the display name, then Access/Constant with Format and Value. It writes no enclosing
 * element, because TagIFRGenerator supplies the IdentContainer, and an empty list writes nothing.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement
{
    internal class ConstantSerializer : Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement.IIfrTagElementSerializer
    {
        public void WriteTags(XmlWriter writer, IEnumerable<IBLTag> tagList)
        {
            foreach (IBLTag theTag in tagList)
            {
                writer.WriteStartElement("Ident");
                writer.WriteAttributeString("Name", theTag.Name);
                // Scope is always Local, whatever the tag.
                writer.WriteAttributeString("Scope", OperandScope.Local.ToString());
                writer.WriteAttributeString("LID", theTag.LocalIdentifier.ToString());

                writer.WriteStartElement("SimpleType");
                writer.WriteString(theTag.DataType.DisplayName);
                writer.WriteEndElement();

                writer.WriteStartElement("Access");
                writer.WriteAttributeString("SubClass", "Constant");
                writer.WriteStartElement("Constant");
                // Format is the type class derived from the tag's data type, not its display name.
                var dataType = OmspStructUtilities.GetDataType(theTag.DataType);
                writer.WriteAttributeString("Format", dataType.ToString());
                writer.WriteAttributeString("Value", theTag.Value);
                // These three closes end Constant, Access and Ident, in that order.
                writer.WriteEndElement();
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}

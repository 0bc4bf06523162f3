/*
 * Writes a MemberData tree as XML. The attributes and nested elements of one member go onto the
 * element the caller has already opened, and each Sublines entry gets its own "Child" element,
 * rendered the same way by recursion. The caller opens and closes the outer element. Optional
 * values are written only when non-null, while each of the four dictionaries becomes a wrapper
 * element with one entry per pair.
 */
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste
{
  /// <summary>
  /// Helper to render the data of <see cref="MemberData"/> objects.
  /// </summary>
  internal static class MemberDataRenderer
  {
    #region Internals

    /// <summary>
    /// Renders the elements.
    /// </summary>
    /// <param name="memberData">Member data.</param>
    /// <param name="writer">Writer.</param>
    internal static void RenderElements(this MemberData memberData, XmlWriter writer)
    {            
      if (memberData == null)
      {
        return;
      }
      // Attributes and value blocks come first, then the children, so each Child element follows
      // its parent's own data.
      RenderAttributes(writer, memberData);

      if (memberData.Sublines == null)
      {
        return;
      }

      foreach (var data in memberData.Sublines)
      {
        // Each subline's attributes land on its own Child element. Recursion stops at members
        // whose Sublines is null.
        writer.WriteStartElement("Child");
        RenderElements(data, writer);
        writer.WriteEndElement();
      }
    }

    #endregion // Internals

    #region Privates

    /// <summary>
    /// Renders the attributes.
    /// </summary>
    /// <param name="writer">Writer.</param>
    /// <param name="memberdata">Member data.</param>
    private static void RenderAttributes(XmlWriter writer, MemberData memberdata)
    {
      // A fixed format marker, written on every member element including each Child.
      writer.WriteAttributeString("version", "cbf_1.0.0");
      // bool.ToString writes "True" or "False".
      writer.WriteAttributeString("HMIReadOnly", memberdata.IsHMIReadOnly.ToString());
      writer.WriteAttributeString("HMIRelevant", memberdata.IsHMIRelevant.ToString());
      writer.WriteAttributeString("HMIVisible", memberdata.IsHMIVisible.ToString());
      writer.WriteAttributeString("OverlayMember", memberdata.IsOverlayMember.ToString());
      writer.WriteAttributeString("Deletable", memberdata.IsUserDeletable.ToString());
      writer.WriteAttributeString("ReadOnly", memberdata.IsUserReadOnly.ToString());
      writer.WriteAttributeString("CommentUserReadOnly", memberdata.IsCommentUserReadOnly.ToString());
      writer.WriteAttributeString("Visible", memberdata.IsUserVisible.ToString());
      writer.WriteAttributeString("Accessibility", memberdata.MemberAccessibility);
      writer.WriteAttributeString("MemberName", memberdata.Name);
      writer.WriteAttributeString("OverlayPath", memberdata.OverlayMemberPath);
      writer.WriteAttributeString("MemberPath", memberdata.Path);
      writer.WriteAttributeString("Remanence", memberdata.Remanence);
      writer.WriteAttributeString("MemberType", memberdata.Type);
      writer.WriteAttributeString("Value", memberdata.Value);
      writer.WriteAttributeString("SetPoint", memberdata.SetPoint.ToString());
      
      // Unlike the string attributes above, which are always written, this attribute and the next
      // two optional ones are omitted when null.
      if (memberdata.PlcVersion != null)
      {
        writer.WriteAttributeString("PLCVersion", memberdata.PlcVersion);
      }
      writer.WriteAttributeString("StructuredDataType", memberdata.StructuredDataType.ToString());

      if (memberdata.AdditionalTypeInfo != null)
      {
        writer.WriteAttributeString("AdditionalTypeInfo", memberdata.AdditionalTypeInfo);
      }

      if (memberdata.ProposedMemberID != null)
      {
        writer.WriteAttributeString("ProposedMemberID", memberdata.ProposedMemberID);
      }

      // This is the first child element. XmlWriter does not allow attributes after element
      // content, so every attribute write must stay above this point.
      if (memberdata.ArrayValues != null)
      {
        writer.WriteStartElement("ArrayValues");
        foreach(var arrayMember in memberdata.ArrayValues)
        {
          writer.WriteStartElement("Value");
          // The key is the element's member id string, as built by
          // MemberDataBuilder.SetPropertiesForArray.
          writer.WriteAttributeString("Index", arrayMember.Key);
          writer.WriteAttributeString("StartValue", arrayMember.Value);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
      

      if (memberdata.CommentDictionary != null)
      {
        writer.WriteStartElement("MultiLanguageComment");
        foreach (var comment in memberdata.CommentDictionary)
        {
          writer.WriteStartElement("DictionaryEntry");
          writer.WriteAttributeString("Language", comment.Key);
          writer.WriteAttributeString("Comment", comment.Value);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }

      if(memberdata.ArrayComments != null)
      {
        writer.WriteStartElement("ArrayComments");
        foreach (var arrayMember in memberdata.ArrayComments)
        {
          writer.WriteStartElement("ArrayComment");
          writer.WriteAttributeString("Index", arrayMember.Key);

          // Each array index holds its own language-to-comment entries, nested under its
          // ArrayComment element.
          foreach (var comment in arrayMember.Value)
          {
            writer.WriteStartElement("DictionaryEntry");
            writer.WriteAttributeString("Language", comment.Key);
            writer.WriteAttributeString("Comment", comment.Value);
            writer.WriteEndElement();
          }

          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }

      // User-defined attributes are written as name and value pairs.
      if (memberdata.UdaDictionary != null)
      {
        writer.WriteStartElement("UDAs");
        foreach (var uda in memberdata.UdaDictionary)
        {
          writer.WriteStartElement("DictionaryEntry");
          writer.WriteAttributeString("UdaName", uda.Key);
          writer.WriteAttributeString("UdaValue", uda.Value);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
    }

    #endregion // Privates
  }
}

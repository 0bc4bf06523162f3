/*
 * Turns clipboard data for block interface members back into a
 * BlockInterfaceNavigatorClipboardObject. The XmlReader overload finds the first CDATA node,
 * Base64-decodes it, inflates the bytes through a zlib stream and reads the resulting XML with a
 * new reader. ReadElement walks that XML depth-first and fills one MemberData per element through
 * ReadAttributes. It passes known child elements to ReadValues, ReadArrayComments,
 * ReadCommentLanguages and ReadUdas. Each helper leaves the reader on the node after its element,
 * so ReadElement can keep looping over the siblings.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste
{
  /// <summary>
  /// DLC containing a resolver to resolve clipboard objects of the block interface.
  /// </summary>
  public sealed class InterfaceEditorClipboardFormattableResolverDlc : DlcBase, IObjectResolver
  {
    private InterfaceEditorClipboardFormattableResolverDlc() { }

    /// <summary>
    /// We do not expect ClipboardFormattable objects.
    /// </summary>
    object IObjectResolver.ResolveObject(Siemens.Automation.Basics.IWorkingContext workingContext, IClipboardFormattable sourceObject, IClipboardTypeDescriptor clipboardType)
    {
      // Clipboard-formattable input is passed back unchanged, and this overload does no
      // conversion.
      return sourceObject;
    }

    /// <summary>
    /// Creates a <see cref="BlockInterfaceNavigatorClipboardObject"/> resulting from the XmlReader description.
    /// </summary>
    /// <param name="objectDescription">A Compressed XML</param>
    /// <returns></returns>
    object IObjectResolver.ResolveObject(Siemens.Automation.Basics.IWorkingContext workingContext, System.Xml.XmlReader objectDescription, IClipboardTypeDescriptor clipboardType)
    {
      // The root element fills the result's MemberData, and Name, TypeName and Path are then
      // copied from it, so they describe only the root member and not its sublines.
      BlockInterfaceNavigatorClipboardObject clipboardObject = new BlockInterfaceNavigatorClipboardObject();
      // Disposing the extracted reader at the end of this using block also closes the
      // decompression stream, because ExtractXML sets CloseInput.
      using (System.Xml.XmlReader xmlReader = ExtractXML(objectDescription))
      {
        // MoveToContent skips the XML declaration, comments and whitespace, so ReadElement starts
        // on the root element whose attributes describe the copied member.
        xmlReader.MoveToContent();

        ReadElement(xmlReader, clipboardObject.MemberData);
      }

      clipboardObject.Name = clipboardObject.MemberData.Name;
      clipboardObject.TypeName = clipboardObject.MemberData.Type;
      clipboardObject.Path = clipboardObject.MemberData.Path;

      return clipboardObject;
    }

    /// <summary>
    /// Reads in and decompresses an XML stored in a compressed XmlReader-object.
    /// </summary>
    /// <param name="compressedXmlReader"></param>
    /// <returns></returns>
    private System.Xml.XmlReader ExtractXML(System.Xml.XmlReader compressedXmlReader)
    {
      // The payload must be Base64 text; malformed text makes Convert.FromBase64String throw a
      // FormatException before any stream is created.
      byte[] byteArray = Convert.FromBase64String(ReadCData(compressedXmlReader));
      System.IO.Stream memoryStream = CreateMemoryStream(byteArray);
      System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
      // With CloseInput set, the caller releases the decompression stream just by disposing the
      // returned reader.
      settings.CloseInput = true;
      return System.Xml.XmlReader.Create(CreateDecompressedStream(memoryStream), settings);
    }

    /// <summary>
    /// Decompresses a given <see cref="System.IO.Stream"/>.
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    private System.IO.Stream CreateDecompressedStream(System.IO.Stream stream)
    {
      return new Siemens.Automation.Compression.ZlibDeflateStream(stream, System.IO.Compression.CompressionMode.Decompress, false);
    }

    /// <summary>
    /// Creates a <see cref="System.IO.Stream"/> from a given byte array.
    /// </summary>
    /// <param name="byteArray"></param>
    /// <returns></returns>
    private System.IO.Stream CreateMemoryStream(byte[] byteArray)
    {
      return new PEMemoryStream(byteArray);
    }

    /// <summary>
    /// Reads the CData containing the compressed XML from the <see cref="System.Xml.XmlReader"/>.
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    private string ReadCData(System.Xml.XmlReader reader)
    {
      // The first CDATA node is used. If the reader already sits on one, its value is returned
      // without moving; otherwise the reader advances to that node and consumes everything before
      // it.
      if (reader.NodeType == System.Xml.XmlNodeType.CDATA)
      {
        return reader.Value;
      }
      else
      {
        while (reader.Read() && !reader.EOF)
        {
          if (reader.NodeType == System.Xml.XmlNodeType.CDATA)
          {
            return reader.Value;
          }
        }
      }

      // Input that ends without a CDATA node raises an XmlException, the same exception type as
      // malformed XML.
      throw new System.Xml.XmlException("No CData in XML");
    }

    /// <summary>
    /// Recursively reads the decompressed XML to retrieve the elements stored in their corresponding <see cref="MemberData"/> dictionaries.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="memberData"></param>
    /// <param name="parent"></param>
    private void ReadElement(System.Xml.XmlReader reader, MemberData memberData, MemberData parent = null)
    {
      ReadAttributes(reader, memberData);

      // The depth of the member's own element separates its children (deeper) from its siblings
      // (same depth) and from the point where the reader has left it (shallower).
      int currentDepth = reader.Depth;
      // Read moves to the first child node or, for an empty element such as a self-closing Child,
      // straight to the next sibling or the parent's end tag.
      reader.Read();

      // The loop ends on any node that is not an element, such as an end tag, text or whitespace,
      // and leaves that node for the caller.
      while (reader.NodeType == System.Xml.XmlNodeType.Element)
      {
        switch (reader.Name)
        {
          case "ArrayValues":
            ReadValues(reader, memberData);
            break;
          case "ArrayComments":
            ReadArrayComments(reader, memberData);
            break;
          case "MultiLanguageComment":
            ReadCommentLanguages(reader, memberData);
            break;
          case "UDAs":
            ReadUdas(reader, memberData);
            break;
          case "Child":
            MemberData childMember = new MemberData();

            // Example: inside a member at depth 1, a Child at depth 2 is read recursively. If the
            // member was empty, Read landed on a sibling Child at depth 1, so this method returns
            // and the caller's loop reads that sibling.
            if (currentDepth < reader.Depth)
            {
              ReadElement(reader, childMember, memberData);
              memberData.AddSubline(childMember);

              // Step past the child's closing tag so the next sibling element becomes current; an
              // empty child has no end tag and is already behind the reader.
              if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
              {
                reader.Read();
              }
            }
            else
            {
              return;
            }
            break;
          default:
            // An element with an unknown name stops reading this member, and the caller's loop
            // handles what remains.
            return;
        }

        // A helper may consume the parent's end tag and land on a shallower node, which means this
        // member is finished.
        if (currentDepth > reader.Depth)
        {
          return;
        }
      }
    }

    /// <summary>
    /// Reads the attributes of the given <see cref="System.Xml.XmlReader"/>.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="memberData"></param>
    private void ReadAttributes(System.Xml.XmlReader reader, MemberData memberData)
    {
      string hmiReadOnly = reader.GetAttribute("HMIReadOnly");
      string hmiRelevant = reader.GetAttribute("HMIRelevant");
      string hmiVisible = reader.GetAttribute("HMIVisible");
      string overlayMember = reader.GetAttribute("OverlayMember");
      string deletable = reader.GetAttribute("Deletable");
      string readOnly = reader.GetAttribute("ReadOnly");
      string commentUserReadOnly = reader.GetAttribute("CommentUserReadOnly");
      string visible = reader.GetAttribute("Visible");
      string overlayPath = reader.GetAttribute("OverlayPath");
      string value = reader.GetAttribute("Value");
      string memberName = reader.GetAttribute("MemberName");
      string memberType = reader.GetAttribute("MemberType");
      string memberPath = reader.GetAttribute("MemberPath");
      string setPoint = reader.GetAttribute("SetPoint");
      string plcVersion = reader.GetAttribute("PLCVersion");
      string structuredDataType = reader.GetAttribute("StructuredDataType");
      string remanence = reader.GetAttribute("Remanence");
      string additionalTypeInfo = reader.GetAttribute("AdditionalTypeInfo");
      string proposedMemberId = reader.GetAttribute("ProposedMemberID");

      // Boolean.Parse accepts True or False in any letter case and throws FormatException for
      // other text. A missing attribute leaves the MemberData default as it is.
      if (hmiReadOnly != null)
      {
        memberData.IsHMIReadOnly = Boolean.Parse(hmiReadOnly);
      }
      if (hmiRelevant != null)
      {
        memberData.IsHMIRelevant = Boolean.Parse(hmiRelevant);
      }
      if (hmiVisible != null)
      {
        memberData.IsHMIVisible = Boolean.Parse(hmiVisible);
      }
      if (overlayMember != null)
      {
        memberData.IsOverlayMember = Boolean.Parse(overlayMember);
      }
      if (deletable != null)
      {
        memberData.IsUserDeletable = Boolean.Parse(deletable);
      }
      if (readOnly != null)
      {
        memberData.IsUserReadOnly = Boolean.Parse(readOnly);
      }
      if (commentUserReadOnly != null)
      {
        memberData.IsCommentUserReadOnly = Boolean.Parse(commentUserReadOnly);
      }
      if (visible != null)
      {
        memberData.IsUserVisible = Boolean.Parse(visible);
      }
      if (setPoint != null)
      {
        memberData.SetPoint = Boolean.Parse(setPoint);
      }
      if (structuredDataType != null)
      {
        memberData.StructuredDataType = Boolean.Parse(structuredDataType);
      }
      if (remanence != null)
      {
        memberData.Remanence = remanence;
      }
      if (additionalTypeInfo != null)
      {
        memberData.AdditionalTypeInfo = additionalTypeInfo;
      }
      if (proposedMemberId != null)
      {
        memberData.ProposedMemberID = proposedMemberId;
      }

      // Unlike the flags above, these six properties are assigned even when the attribute is
      // missing, which stores null in them.
      memberData.OverlayMemberPath = overlayPath;
      memberData.Value = value;
      memberData.Name = memberName;
      memberData.Type = memberType;
      memberData.Path = memberPath;
      memberData.PlcVersion = plcVersion;
    }

    /// <summary>
    /// Reads the array member values.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="memberData"></param>
    private void ReadValues(System.Xml.XmlReader reader, MemberData memberData)
    {
      if (memberData.ArrayValues == null)
      {
        memberData.ArrayValues = new Dictionary<string, string>();
      }

      // Each Value entry is read from its attributes without descending into it. The loop stops at
      // the first node with another name, normally the closing ArrayValues tag.
      while (reader.Read() && reader.Name == "Value")
      {
        string index = reader.GetAttribute("Index");
        string startValue = reader.GetAttribute("StartValue");

        // Dictionary.Add throws ArgumentException when an Index appears twice and
        // ArgumentNullException when the Index attribute is missing.
        memberData.ArrayValues.Add(index, startValue);
      }

      // Step past the closing ArrayValues tag so ReadElement continues with the next sibling; an
      // empty ArrayValues element leaves the reader already past it.
      if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
      {
        reader.Read();
      }
    }

    /// <summary>
    /// Reads the ArrayCommentLanguages.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="memberData"></param>
    private void ReadCommentLanguages(System.Xml.XmlReader reader, MemberData memberData)
    {
      while (reader.Read() && reader.Name == "DictionaryEntry")
      {
        string language = reader.GetAttribute("Language");
        string comment = reader.GetAttribute("Comment");

        // When a language appears twice, its first comment is kept and later entries are dropped.
        if (!memberData.CommentDictionary.ContainsKey(language))
        {
          memberData.CommentDictionary.Add(language, comment);
        }
      }

      if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
      {
        reader.Read();
      }
    }

    /// <summary>
    /// Reads the UDA DictionaryEntries.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="memberData"></param>
    private void ReadUdas(System.Xml.XmlReader reader, MemberData memberData)
    {
      while (reader.Read() && reader.Name == "DictionaryEntry")
      {
        string uda = reader.GetAttribute("UdaName");
        string value = reader.GetAttribute("UdaValue");

        // When a UDA name appears twice, its first value is kept.
        if (!memberData.UdaDictionary.ContainsKey(uda))
        {
          memberData.UdaDictionary.Add(uda, value);
        }
      }

      if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
      {
        reader.Read();
      }
    }

    /// <summary>
    /// Reads the array member comments entries.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="memberData"></param>
    private void ReadArrayComments(System.Xml.XmlReader reader, MemberData memberData)
    {
      if (memberData.ArrayComments == null)
      {
        memberData.ArrayComments = new Dictionary<string, IDictionary<string, string>>();
      }

      // valuePairs collects the language comments of the ArrayComment that is currently open, and
      // index holds its Index attribute. A group is stored only when the next ArrayComment node or
      // the end of the scan is reached.
      Dictionary<string, string> valuePairs = new Dictionary<string, string>();
      string index = null;

      while (reader.Read())
      {
        // Both the start tag and the end tag of ArrayComment match here. Example: for ArrayComment
        // Index 0 followed by ArrayComment Index 1, the end tag of entry 0 stores group 0. Because
        // an end tag has no attributes, index becomes null, so the next start tag sets index to 1
        // without storing anything.
        if (reader.Name == "ArrayComment")
        {
          if (index != null)
          {
            //save
            if (!memberData.ArrayComments.ContainsKey(index))
            {
              memberData.ArrayComments.Add(index, valuePairs);
            }
            //reinit local variable
            valuePairs = new Dictionary<string, string>();
          }
          index = reader.GetAttribute("Index");
        }
        else if (reader.Name == "DictionaryEntry")
        {
          string language = reader.GetAttribute("Language");
          string comment = reader.GetAttribute("Comment");

          // Entries without a Language attribute are ignored, and so are repeats of a language
          // within one ArrayComment.
          if (language != null && !valuePairs.ContainsKey(language))
          {
            valuePairs.Add(language, comment);
          }
        }
        else
        {
          // Any other node, normally the closing ArrayComments tag, ends the scan.
          break;
        }
      }

      // Store the last group when no closing ArrayComment tag triggered the save, for example
      // after a self-closing entry; an index that is already present keeps its first comments.
      if (index != null && !memberData.ArrayComments.ContainsKey(index))
      {
        memberData.ArrayComments.Add(index, valuePairs);
      }

      if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
      {
        reader.Read();
      }
    }
  }
}

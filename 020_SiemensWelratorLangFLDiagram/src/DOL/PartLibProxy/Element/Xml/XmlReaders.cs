/*
 * Provides the reading and writing base for the part library XML. XmlReaderAccess wraps an
 * XmlReader and resolves element and attribute names case-insensitively to a fixed canonical
 * spelling. After each step it moves the cursor past comments and whitespace. XmlReaderBase owns
 * one XmlReaderAccess, gives derived readers protected forwarding members and parses
 * TemplateVariables, while XmlWriterBase is the matching writer side for TemplateVariables and
 * parameter attributes. The reader methods share one cursor: each starts on its element's start
 * tag and leaves the reader on the node after its end tag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.Internal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.PlcLanguages.DOL.Block.PartLib;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using MemoryArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml
{
  internal class XmlReaderAccess
  {
    private XmlReader m_XmlReader;
    /// <summary>
    /// Maps each lowercased attribute name the readers accept to its canonical spelling.
    /// m_KnownNodes does the same for element names.
    /// </summary>
    private IDictionary<string, string> m_KnownAttributes;
    private IDictionary<string, string> m_KnownNodes;

    //---------------------------------------------------------------

    public XmlReaderAccess(XmlReader xmlReader)
    {
      if (xmlReader == null) throw new ArgumentNullException("xmlReader");

      m_XmlReader = xmlReader;
      // Both tables are built for each instance, before any name lookup can happen.
      InitKnownAttributesDict();
      InitKnownNodesDict();
    }

    //---------------------------------------------------------------

    public XmlReader XmlReader
    {
      get { return m_XmlReader; }
    }

    //---------------------------------------------------------------
    public string Value
    {
      get { return XmlReader.Value; }
    }

    public XmlNodeType NodeType
    {
      get { return XmlReader.NodeType; }
    }

    public bool IsEmptyElement
    {
      get { return XmlReader.IsEmptyElement; }
    }

    public bool EOF
    {
      get { return XmlReader.EOF; }
    }
    //---------------------------------------------------------------

    private void InitKnownAttributesDict()
    {
      m_KnownAttributes = GetNewKnownDict("Version",
                                          "Name",
                                          "TypeGuid",
                                          "VerisonGuid",
                                          "Min",
                                          "Max",
                                          "Type",
                                          "Pos",
                                          "Comment",
                                          "Flags",
                                          "Section",
                                          "TemplateCardinality",
                                          "TemplateOperation",
                                          "TemplateType",
                                          "PinDirection",
                                          "Cardinality",
                                          "FragmentType",
                                          "MethodName",
                                          "ParameterName",
                                          "GateType",
                                          "FamilyType",
                                          "Command",
                                          "NegatedCommand",
                                          "InstructionName",
                                          "InternalGateName",
                                          "xmlns",
                                          "xmlns:xsi",
                                          //----------------
                                          "PinName",
                                          "PinNumber",
                                          "XRefAccessKind");
    }

    //---------------------------------------------------------------

    private void InitKnownNodesDict()
    {
      m_KnownNodes = GetNewKnownDict("GenericInterface",
                                     "Parameter",
                                     "Parameters",
                                     "PartElement",
                                     "PartElements",
                                     "TemplateVariable",
                                     "TemplateVariables",
                                     "FLDInternalFamily",
                                     "FLDInternalFamilies",
                                     "PlcArray",
                                     "Target",
                                     "CodeGenerations",
                                     "CodeGeneration",
                                     "FLDInternalGates",
                                     "FLDInternalGate",
                                     "Commands",
                                     "Command",
                                     "InstructionMapping",
                                     "ParameterMappings",
                                     "ParameterMapped",
                                     "GateOnlyParameter",
                                     "Flags",
                                     "Languages",
                                     "GateClassName",
                                     "HardcodedLineInPin",
                                     "HardcodedLineOutPin",
                                     "PlusCompileOutPin",
                                     "PlusCompilePin");
    }

    //---------------------------------------------------------------

    private IDictionary<string, string> GetNewKnownDict(params string[] items)
    {
      // Keys are lowercased and values keep the given spelling, so lookups ignore case: a reader
      // name "TARGET" finds "Target". Two items that are equal ignoring case would make
      // Dictionary.Add throw ArgumentException, and a null array gives an empty table.
      var knownDict = new Dictionary<string, string>((items == null) ? 0 : items.Length);
      if (items != null)
      {
        foreach (var item in items)
        {
          knownDict.Add(item.ToLowerInvariant(), item);
        }
      }
      return knownDict;
    }

    public int? GetLineNumber()
    {
      int? lineNumber = null;

      // Only an XmlTextReader exposes line information here. Any other reader yields null, in
      // GetLinePosition as well.
      var xmlTextReader = m_XmlReader as XmlTextReader;
      if (xmlTextReader != null)
      {
        lineNumber = xmlTextReader.LineNumber;
      }

      return lineNumber;
    }

    public int? GetLinePosition()
    {
      int? linePosition = null;

      var xmlTextReader = m_XmlReader as XmlTextReader;
      if (xmlTextReader != null)
      {
        linePosition = xmlTextReader.LinePosition;
      }

      return linePosition;
    }

    public string GetNodeName()
    {
      string nodeName;
      // Returning the canonical spelling lets callers use ordinal comparison and switch cases. A
      // name missing from the table throws NetException, so any new element name has to be added
      // to InitKnownNodesDict.
      if (m_KnownNodes.TryGetValue(XmlReader.Name.ToLowerInvariant(), out nodeName) == false)
      {
        throw new NetException(string.Format("unhandled node '{0}'", XmlReader.Name));
      }

      return nodeName;
    }

    public string GetAttributeName()
    {
      string attributeName;
      // Same lookup against the attribute table. The xmlns and xmlns:xsi entries let namespace
      // declarations resolve as well.
      if (m_KnownAttributes.TryGetValue(XmlReader.Name.ToLowerInvariant(), out attributeName) == false)
      {
        throw new NetException(string.Format("unhandled attribute '{0}'", XmlReader.Name));
      }

      return attributeName;
    }

    public string GetAttribute(string name)
    {
      return XmlReader.GetAttribute(name);
    }

    public bool MoveToFirstAttribute()
    {
      return XmlReader.MoveToFirstAttribute();
    }

    public bool MoveToNextAttribute()
    {
      return XmlReader.MoveToNextAttribute();
    }

    public bool MoveToElement()
    {
      return XmlReader.MoveToElement();
    }

    public bool SkipAndMoveToContent()
    {
      bool ret = true;
      // Skip moves past the current element together with all its children.
      XmlReader.Skip();
      ret &= MoveToContent();
      return ret;
    }

    public bool ReadEndElementAndMoveToContent()
    {
      bool ret = true;
      // ReadEndElement throws XmlException unless the reader is on an end tag, so callers use this
      // only after their child loop has stopped at EndElement.
      XmlReader.ReadEndElement();
      ret &= MoveToContent();
      return ret;
    }

    public bool ReadAndMoveToContent()
    {
      // The non-short-circuit & always runs MoveToContent, even when Read returns false at the end
      // of input. Because MoveToContent always returns true, the result is that of Read.
      return XmlReader.Read() & MoveToContent();
    }

    public bool MoveToContent()
    {
      bool ret = true;

      // Only None, comment and whitespace nodes are skipped, through XmlReader.MoveToContent,
      // which stops at the next content node. On any other node the cursor stays put, and true is
      // returned in every case.
      switch (m_XmlReader.NodeType)
      {
        case XmlNodeType.None:
        case XmlNodeType.Comment:
        case XmlNodeType.Whitespace:
        case XmlNodeType.SignificantWhitespace:
          m_XmlReader.MoveToContent();
          break;

        case XmlNodeType.Element:
        case XmlNodeType.Attribute:
          break;
      }
      return ret;
    }
  }

  //------------------------------------------------------------------

  internal abstract class XmlReaderBase
  {
    /// <summary>
    /// Every protected member forwards to this single wrapper, so derived readers share its cursor.
    /// </summary>
    private XmlReaderAccess m_XmlReaderAccess;
    //---------------------------------------------------------------

    public XmlReaderBase(XmlReader xmlReader)
    {
      if (xmlReader == null)
        throw new ArgumentNullException("xmlReader");
      m_XmlReaderAccess = new XmlReaderAccess(xmlReader);
    }

    //---------------------------------------------------------------

    protected XmlReaderAccess XmlReaderAccess
    {
      get { return m_XmlReaderAccess; }
    }

    //---------------------------------------------------------------

    protected bool IsEmptyElement
    {
      get { return XmlReaderAccess.IsEmptyElement; }
    }

    protected XmlNodeType NodeType
    {
      get { return XmlReaderAccess.NodeType; }
    }

    protected string Value
    {
      get { return XmlReaderAccess.Value; }
    }

    protected bool EOF
    {
      get { return XmlReaderAccess.EOF; }
    }

    //---------------------------------------------------------------

    protected string GetNodeName()
    {
      return XmlReaderAccess.GetNodeName();
    }

    protected void ReadAndMoveToContent()
    {
      XmlReaderAccess.ReadAndMoveToContent();
    }

    protected void ReadEndElementAndMoveToContent()
    {
      XmlReaderAccess.ReadEndElementAndMoveToContent();
    }

    protected bool MoveToFirstAttribute()
    {
      return XmlReaderAccess.MoveToFirstAttribute();
    }

    protected string GetAttributeName()
    {
      return XmlReaderAccess.GetAttributeName();
    }

    protected bool MoveToNextAttribute()
    {
      return XmlReaderAccess.MoveToNextAttribute();
    }

    protected void MoveToElement()
    {
      XmlReaderAccess.MoveToElement();
    }

    /// <summary>
    /// Moves to the content if current node type is none, comment or whitespace.
    /// </summary>
    protected void MoveToContent()
    {
      XmlReaderAccess.MoveToContent();
    }
    //---------------------------------------------------------------

    protected TemplateParameter[] ReadNodeTemplateVariables()
    {
      // The result stays null for an empty <TemplateVariables/>. An element with a start and an
      // end tag gives an array instead, which is empty when the element has no children.
      TemplateParameter[] templateParameters = null;

      if (string.CompareOrdinal(GetNodeName(), "TemplateVariables") != 0)
        throw
          new ElementSerializerException
          (
            string.Format("Node type {0} exptected.", "PartElement")
          );

      // A TemplateVariables element may carry no attributes.
      ReadAttributesOfNodeTemplateVariables();

      if (IsEmptyElement)
      {
        ReadAndMoveToContent();
      }
      else
      {
        ReadAndMoveToContent();

        var parameterInfo = new List<TemplateParameter>();

        // ReadNodeTemplateVariable consumes each child up to and past its end, so the loop ends on
        // </TemplateVariables>. A child with any other name throws.
        while (NodeType != XmlNodeType.EndElement)
        {
          if (GetNodeName() == "TemplateVariable")
          {
            parameterInfo.Add(ReadNodeTemplateVariable());
          }
          else
          {
            throw new ElementSerializerException
              (
                string.Format("Unexpected node name: {0}",
                  GetNodeName()));
          }
        }

        templateParameters = parameterInfo.ToArray();
        ReadEndElementAndMoveToContent();
      }
      return templateParameters;
    }

    private void ReadAttributesOfNodeTemplateVariables()
    {
      if (MoveToFirstAttribute())
      {
        throw new ElementSerializerException(string.Format("Unexptected attribute: {0}", GetAttributeName()));
      }
      
      if (NodeType == XmlNodeType.Attribute)
      {
        MoveToElement();
      }
    }

    private TemplateParameter ReadNodeTemplateVariable()
    {
      if (string.CompareOrdinal(GetNodeName(), "TemplateVariable") != 0)
        throw
          new ElementSerializerException
          (
            string.Format("Node type {0} exptected.", "PartElement")
          );

      TemplateParameter parameter = ReadAttributesOfNodeTemplateVariable();

      if (IsEmptyElement)
      {
        ReadAndMoveToContent();
      }
      else
      {
        ReadAndMoveToContent();
        // Any child node inside a TemplateVariable throws on the first pass. Only whitespace or
        // comments, which the preceding move skips, may come before the end tag.
        while (NodeType != XmlNodeType.EndElement)
        {
          string nodeName = GetNodeName();
          throw new ElementSerializerException(string.Format("Unexpected node name: {0}",
                  GetNodeName()));
        }
        ReadEndElementAndMoveToContent();
      }
      return parameter;
    }

    private TemplateParameter ReadAttributesOfNodeTemplateVariable()
    {
      // -1 marks Min or Max as absent. This matches the writer, which omits negative values.
      var parameter = new TemplateParameter() { Min = -1, Max = -1 };

      if (MoveToFirstAttribute())
      {
        do
        {
          switch (GetAttributeName())
          {
            case "Min":
              // int.Parse throws FormatException on text that is not an integer.
              parameter.Min = int.Parse(Value);
              break;
            case "Max":
              parameter.Max = int.Parse(Value);
              break;

            case "Name":

              parameter.Name = Value;
              break;

            case "Pos":
              // Pos and Type are parsed ignoring case, so the lowercase text the writer produces
              // reads back.
              parameter.Pos = (TemplatePos)Enum.Parse(
                               typeof(TemplatePos), Value, true);
              break;

            case "Type":
              parameter.Type = (TemplateType)Enum.Parse(
                                 typeof(TemplateType), Value, true);
              break;

            default:
              // Another known attribute throws ElementSerializerException with no message. Unknown
              // names have already thrown in GetAttributeName.
              throw new ElementSerializerException();
          }
        } while (MoveToNextAttribute());
      }
      if (NodeType == XmlNodeType.Attribute)
      {
        MoveToElement();
      }
      return parameter;
    }
  }

  //------------------------------------------------------------------
  //     abstract class XmlWriterBase:

  internal abstract class XmlWriterBase
  {
    private System.Xml.XmlWriter m_XmlWriter;

    protected XmlWriterBase(System.Xml.XmlWriter xmlWriter)
    {
      if (xmlWriter == null) throw new ArgumentNullException("xmlWriter");
      m_XmlWriter = xmlWriter;
    }

    //---------------------------------------------------------------

    protected System.Xml.XmlWriter XmlWriter
    {
      get { return m_XmlWriter; }
    }

    /// <summary>
    /// Starts an element and returns a handle that OnDispose.Invoke builds from the writer's
    /// WriteEndElement. The writer methods here put the handle in a using block, so the element's
    /// attributes and children are written inside that block.
    /// </summary>
    protected IDisposable WriteStartElement(string localName)
    {
      m_XmlWriter.WriteStartElement(localName);
      return OnDispose.Invoke(m_XmlWriter.WriteEndElement);
    }

    protected IDisposable WriteStartElement(string localName, string ns)
    {
      m_XmlWriter.WriteStartElement(localName, ns);
      return OnDispose.Invoke(m_XmlWriter.WriteEndElement);
    }

    protected void WriteAttributeString(string localName, string value)
    {
      m_XmlWriter.WriteAttributeString(localName, value);
    }
    //---------------------------------------------------------------
    protected void WriteNodeTemplateVariables(
                      IList<TemplateParameter>
                        templateParameterInfo)
    {
      using (WriteStartElement("TemplateVariables"))
      {
        // An empty list still writes an empty TemplateVariables element.
        foreach (var templateParameter in templateParameterInfo)
        {
          WriteNodeTemplateVariable(templateParameter);
        }
      }
    }

    private void WriteNodeTemplateVariable(TemplateParameter templateVariable)
    {
      using (WriteStartElement("TemplateVariable"))
      {
        // A negative Min or Max, such as the reader's default of -1, is left out. Min 0 is written
        // as "0".
        if (templateVariable.Min >= 0)
        {
          WriteAttributeString("Min", templateVariable.Min.ToString());
        }
        if (templateVariable.Max >= 0)
        {
          WriteAttributeString("Max", templateVariable.Max.ToString());
        }
        // Name is always written, and a null Name is written as an empty string.
        WriteAttributeString("Name", templateVariable.Name ?? string.Empty);
        // The enum names are lowercased here, and the reader parses them back ignoring case.
        WriteAttributeString("Pos",
          templateVariable.Pos.ToString().ToLowerInvariant());
        WriteAttributeString("Type",
          templateVariable.Type.ToString().ToLowerInvariant());
      }
    }

    /// <summary>
    /// Writes only attributes, onto an element the caller has already started, so it must run
    /// before that element gets any child content. Each attribute is written only when it differs
    /// from its empty or None value.
    /// </summary>
    protected void WriteNodeParameter(ILibraryParameterInfo parameter)
    {
      if (string.IsNullOrEmpty(parameter.Comment) == false)
      {
        WriteAttributeString("Comment", parameter.Comment);
      }
      if (parameter.InterfaceFlags != InterfaceFlags.NoFlags)
      {
        WriteAttributeString("Flags", parameter.InterfaceFlags.ToString());
      }
      if (string.IsNullOrEmpty(parameter.Name) == false)
      {
        WriteAttributeString("Name", parameter.Name);
      }
      if (parameter.Section != MemoryArea.None)
      {
        WriteAttributeString("Section", parameter.Section.ToString());
      }
      if (string.IsNullOrEmpty(parameter.TemplateReferenceCardinality) == false)
      {
        WriteAttributeString("TemplateCardinality",
                             parameter.TemplateReferenceCardinality);
      }
      // TemplateType and Type exclude each other. When there is a template reference type, a Type
      // whose TypeClass is anything other than None or Unknown throws, and by then the
      // TemplateType attribute has already been written.
      if (string.IsNullOrEmpty(parameter.TemplateReferenceType) == false)
      {
        WriteAttributeString("TemplateType", parameter.TemplateReferenceType);
        var type = parameter.Type;
        var typeClass = type.TypeClass;

        if ((typeClass != TypeClass.None) &&
            (typeClass != TypeClass.Unknown))
          throw new ElementSerializerException("TemplateReferenceType and Type can not be set at the same time!");
      }
      else
        if (parameter.Type.TypeClass != TypeClass.Unknown)
        {
          // Without a template reference, Type is written by name unless its TypeClass is Unknown.
          // A TypeClass of None is still written.
          WriteAttributeString("Type", parameter.Type.Name);
        }
    }
  }
}

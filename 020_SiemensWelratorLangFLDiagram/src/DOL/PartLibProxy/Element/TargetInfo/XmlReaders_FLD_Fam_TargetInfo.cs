/*
 * Reads one Target element of the FLD part library XML into an FLDTargetInfo that holds the target
 * name, the combined flags and the allowed languages. ReadTargetInfo starts the walk, and
 * ReadNodeTarget hands each child element to ReadNodeFlags or ReadNodeLanguages. Every step moves
 * the shared reader cursor past what it consumed, so each loop ends on its parent's end tag. Names
 * are resolved through the base class's known-name tables: an unknown name throws NetException,
 * while a known but misplaced one throws ElementSerializerException. The text of Flags and
 * Languages is a list split on space, comma or semicolon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.TargetInfo
{
  /// <summary>
  /// Plain holder for what the reader finds. Languages stays null until a first language is read.
  /// </summary>
  class FLDTargetInfo: IFLDTargetInfo
  {
    private FLDTargetFlag m_Flags;
    private IList<ProgrammingLanguage> m_Languages;
    private FLDTarget m_Target;

    #region IFLDTargetInfo Members

    /// <summary>
    /// Bit flags
    /// </summary>
    public FLDTargetFlag Flags
    {
      get { return m_Flags; }
      set { m_Flags = value; }
    }

    /// <summary>
    /// List of allowed programming languages for this target.
    /// </summary>
    public IList<ProgrammingLanguage> Languages
    {
      get { return m_Languages; }
      set { m_Languages = value; }
    }

    /// <summary>
    /// Target.
    /// </summary>
    public FLDTarget Target
    {
      get { return m_Target; }
      set { m_Target = value; }
    }

    #endregion
  }

  //------------------------------------------------------------------
  //     class TargetInfoXmlReader:

  internal class TargetInfoXmlReader: XmlReaderBase
  {
    /// <summary>
    /// Separators for the Flags and Languages text. A run such as ", " splits into an empty piece
    /// between the two separators, and both parsers let that piece add nothing.
    /// </summary>
    private char[] m_SplitCaracters = new char[] { ' ', ',', ';' };
    //------------------------------------------------
    public TargetInfoXmlReader(XmlReader xmlReader)
    : base(xmlReader)
    {
    }
    //------------------------------------------------
    private void ReadNodeTarget(FLDTargetInfo targetInfo)
    {
      if (String.CompareOrdinal(GetNodeName(), "Target") != 0)
        throw
          new ElementSerializerException
          (
            string.Format
            (
              "Node type {0} expected.",
              "Target"
            )
          );

      // Attributes are read first, while the reader still sits on the Target start tag and before
      // it moves into the content.
      ReadAttributesOfNodeTarget(targetInfo);

      // An empty <Target/> gets only its Name, and a single read moves past it.
      if (IsEmptyElement)
      {
        ReadAndMoveToContent();
      }
      else
      {
        ReadAndMoveToContent();
        // Each child reader consumes its element up to and past its end tag, so the loop advances
        // and stops at </Target>.
        while (NodeType != XmlNodeType.EndElement)
        {
          switch (GetNodeName())
          {
            case "Flags":
              ReadNodeFlags(targetInfo);
              break;
            case "Languages":
              ReadNodeLanguages(targetInfo);
              break;

            default:
              throw new ElementSerializerException
                (
                  String.Format("Unexpected node name: {0}",
                                GetNodeName()));
          }
        }
        // Consumes </Target> and leaves the reader on the next content node for the caller.
        ReadEndElementAndMoveToContent();
      }
    }

    private void ReadNodeFlags(FLDTargetInfo targetInfo)
    {
      if (String.CompareOrdinal(GetNodeName(), "Flags") != 0)
        throw
          new ElementSerializerException
          (
            string.Format
            (
              "Node type {0} expected.",
              "Flags"
            )
          );

      // A Flags element may carry no attributes.
      ReadAttributesOfNodeFlags();

      if (IsEmptyElement)
      {
        ReadAndMoveToContent();
      }
      else
      {
        ReadAndMoveToContent();
        while (NodeType != XmlNodeType.EndElement)
        {
          switch (NodeType)
          {
            case XmlNodeType.Text:
              // Example: "X;Y" splits into "X" and "Y", while "X, Y" splits into "X", "" and "Y".
              // The empty piece leaves fldFlag at 0, so the OR below changes nothing.
              string valueFlags = Value;
              string[] flags = !string.IsNullOrWhiteSpace(valueFlags) ?
                valueFlags.Split(m_SplitCaracters) : null;

              if (flags != null)
              {
                foreach (string flag in flags)
                {
                  FLDTargetFlag fldFlag = 0;
                  // Enum.TryParse matches names case-sensitively and also accepts numeric text.
                  // Any piece that fails to parse ends the read with a message listing every enum
                  // value.
                  if (!string.IsNullOrWhiteSpace(flag) && 
                       !Enum.TryParse(flag, out fldFlag))
                  {
                    StringBuilder operations = new StringBuilder();
                    foreach (FLDTargetFlag apm in 
                             Enum.GetValues(typeof(FLDTargetFlag)))
                    {
                      if (operations.Length > 0)
                      {
                        operations.Append(", ");
                      }
                      operations.AppendLine(apm.ToString());
                    }
                    throw new ElementSerializerException
                      (
                        string.Format
                        (
                          "Flag can not be parsed. Value: '{0}'\r\n{1}",
                          valueFlags,
                          "Expected values:\r\n" + operations.ToString()
                        )
                      );
                  }
                  // Flags are OR-ed into what targetInfo already holds, so several text pieces or
                  // several Flags elements accumulate.
                  targetInfo.Flags |= fldFlag;
                }
              }
              // Moves past the text node, onto the end tag or the next node.
              ReadAndMoveToContent();
              break;

            default:
              throw new ElementSerializerException
                (
                  String.Format("Unexpected node name: {0}",
                                GetNodeName()));
          }
        }
        ReadEndElementAndMoveToContent();
      }
    }

    private void ReadNodeLanguages(FLDTargetInfo targetInfo)
    {
      if (String.CompareOrdinal(GetNodeName(), "Languages") != 0)
        throw
          new ElementSerializerException
          (
            string.Format
            (
              "Node type {0} expected.",
              "Languages"
            )
          );

      // A Languages element may carry no attributes.
      ReadAttributesOfNodeLanguages();

      if (IsEmptyElement)
      {
        ReadAndMoveToContent();
      }
      else
      {
        ReadAndMoveToContent();
        while (NodeType != XmlNodeType.EndElement)
        {
          switch (NodeType)
          {
            case XmlNodeType.Text:
              string valueLanguage = Value;
              string[] languages = !string.IsNullOrWhiteSpace(valueLanguage) ?
                valueLanguage.Split(m_SplitCaracters) : null;

              if (languages != null)
              {
                foreach (string language in languages)
                {
                  // An empty piece from the split is skipped and adds no language.
                  if (string.IsNullOrWhiteSpace(language))
                  {
                    continue;
                  }
                  ProgrammingLanguage progLanguage = 0;
                  if (!string.IsNullOrWhiteSpace(language) &&
                       !Enum.TryParse(language, out progLanguage))
                  {
                    StringBuilder operations = new StringBuilder();
                    foreach (ProgrammingLanguage apm in 
                             Enum.GetValues(typeof(ProgrammingLanguage)))
                    {
                      if (operations.Length > 0)
                      {
                        operations.Append(", ");
                      }
                      operations.AppendLine(apm.ToString());
                    }
                    throw new ElementSerializerException
                      (
                        string.Format
                        (
                          "Flag can not be parsed. Value: '{0}'\r\nExpected values:\r\n{1}",
                          language,
                          operations.ToString()
                        )
                      );
                  }

                  // The list is created lazily with capacity 1, so Languages stays null when the
                  // element holds no language. Languages are appended in text order, and
                  // duplicates are kept.
                  if(targetInfo.Languages == null)
                  {
                    targetInfo.Languages = new PEList<ProgrammingLanguage>(1);
                  }
                  targetInfo.Languages.Add(progLanguage);
                }
              }
              ReadAndMoveToContent();
              break;

            default:
              throw new ElementSerializerException
                (
                  String.Format("Unexpected node name: {0}",
                                GetNodeName()));
          }
        }
        ReadEndElementAndMoveToContent();
      }
    }

    private void ReadAttributesOfNodeLanguages()
    {
      // Any attribute is rejected. An unknown name throws NetException from GetAttributeName
      // before the ElementSerializerException is built.
      if (MoveToFirstAttribute())
      {
        throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
      }

      // Returns the cursor to the element so that IsEmptyElement and the following Read see the
      // element, not an attribute.
      if (NodeType == XmlNodeType.Attribute)
      {
        MoveToElement();
      }
    }

    private void ReadAttributesOfNodeFlags()
    {
      if (MoveToFirstAttribute())
      {
        throw new ElementSerializerException(string.Format("Unexpected attribute: {0}", GetAttributeName()));
      }

      if (NodeType == XmlNodeType.Attribute)
      {
        MoveToElement();
      }
    }

    private void ReadAttributesOfNodeTarget(FLDTargetInfo targetInfo)
    {
      if (MoveToFirstAttribute())
      {
        do
        {
          // Only Name is accepted. Another known attribute throws ElementSerializerException with
          // no message, and an unknown one throws NetException.
          switch (GetAttributeName())
          {
            case "Name":
              string valueName = Value;
              FLDTarget fldTarget = 0;
              // A blank Name skips parsing and leaves the target at 0, the enum's default. A
              // non-blank Name that fails to parse throws, with every FLDTarget value listed.
              if (!string.IsNullOrWhiteSpace(valueName) && 
                   !Enum.TryParse(valueName, out fldTarget))
              {
                StringBuilder operations = new StringBuilder();
                foreach (FLDTarget apm in
                         Enum.GetValues(typeof(FLDTarget)))
                {
                  if (operations.Length > 0)
                  {
                    operations.Append(", ");
                  }
                  operations.AppendLine(apm.ToString());
                }
                throw new ElementSerializerException
                  (
                    string.Format
                    (
                      "Target can not be parsed. Value: '{0}'\r\n{1}",
                      valueName,
                      "Expected values:\r\n" + operations.ToString()
                    )
                  );
              }
              targetInfo.Target = fldTarget;
              break;

            default:
              throw new ElementSerializerException();
          }
        } while (MoveToNextAttribute());
      }
      // After the last attribute the cursor is still on an attribute, so it goes back to the
      // element before IsEmptyElement is checked.
      if (NodeType == XmlNodeType.Attribute)
      {
        MoveToElement();
      }
    }

    /// <summary>
    /// Returns null when the reader is already at EOF. Otherwise the first content node after any
    /// leading comments or whitespace must be a Target element.
    /// </summary>
    public IFLDTargetInfo ReadTargetInfo()
    {
      FLDTargetInfo targetInfo = null;

      if (!EOF)
      {
        targetInfo = new FLDTargetInfo();

        MoveToContent();
        ReadNodeTarget(targetInfo);
      }
      return targetInfo;
    }
  }
}

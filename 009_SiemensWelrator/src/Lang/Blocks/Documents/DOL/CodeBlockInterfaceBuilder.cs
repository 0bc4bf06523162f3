/*
 * Turns the block interface held in DataView into declaration text, one VAR_INPUT, VAR_OUTPUT,
 * VAR_IN_OUT, VAR, VAR_TEMP or VAR CONSTANT section per top-level member that has children.
 * PrepareContent walks those sections and picks each keyword through GetSectionDisplayName. It
 * adds the retain suffix through RetrieveRetainInformation and passes each child to the member
 * content builder from the SPL document factory. When a child's retain state differs from the one
 * before it, ChangeRetainWithinSection closes the section and reopens it with the new suffix, so
 * each emitted block has a single retain state.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.GenericDataTypes;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Openness.Mapper.Exceptions;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.TextualInterfaceEditor;
using System;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
  internal class CodeBlockInterfaceBuilder : IecplObjectInterfaceBuilder
  {
    private const string SECTION_BEGIN_IN = "VAR_INPUT";
    private const string SECTION_BEGIN_INOUT = "VAR_IN_OUT";
    private const string SECTION_BEGIN_OUT = "VAR_OUTPUT";
    private const string SECTION_BEGIN_STATIC = "VAR";
    private const string SECTION_BEGIN_TEMP = "VAR_TEMP";
    private const string SECTION_BEGIN_CONSTANT = "VAR CONSTANT";
    private const string SECTION_END = "END_VAR";
    /// <summary>
    /// The leading space lets the suffix be joined straight onto a section keyword, for example
    /// "VAR" + " RETAIN" gives "VAR RETAIN".
    /// </summary>
    private const string RETAIN = " RETAIN";
    private const string LEGACY_RETAIN = " DB_SPECIFIC";

    internal CodeBlockInterfaceBuilder(IIECPLObject businessLogicObject, ISplDocumentFactory splDocumentFactory)
      : base(businessLogicObject, splDocumentFactory)
    {
    }

    public override string PrepareContent(IResourceDocumentContent resourceDocumentContent)
    {
      // With no data view there is nothing to render, and callers get null rather than an empty
      // string.
      if (DataView == null)
      {
        return null;
      }

      // Export is refused only when all three conditions hold: the block supports a textual
      // interface, is shown in textual view, and its textual declarations report errors.
      if (this.BusinessLogicObject.IsTextualInterfaceSupported()
        && this.BusinessLogicObject.IsTextualView()
        && this.BusinessLogicObject.CoreObject.GetWorkingContext().DlcResolver.Get<ITextDeclHandler>().HasErrors(this.BusinessLogicObject.As<Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock>()))
      {
        throw EngineeringExceptionFactory.NotSupportedException("FeedbackOpenness", "Openness_Fbk_ExportNotSupportedForTextualEditorErrors");
      }

      StringBuilder stringBuilder = new StringBuilder();

      foreach (IMember member in DataView)
      {
        // Top-level members without children produce no section at all, not even an empty
        // VAR/END_VAR pair.
        if (member.Children != null && member.Children.Count > 0)
        {
          // For OB blocks the input, output and in/out sections are left out, while static, temp
          // and constant sections are still written.
          if (IsOBSystemSection(member) && this.BusinessLogicObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB)
          {
            continue;    //System Part: Don't display it
          }

          string sectionDisplayName = GetSectionDisplayName(member);

          // Sections outside the six known kinds map to an empty name and are skipped together
          // with their children.
          if (string.IsNullOrEmpty(sectionDisplayName))
          {
            continue;
          }

          // The opening header's suffix comes from member.First(), and retainStrBefore then tracks
          // the state of the header currently open.
          var retainStrBefore = RetrieveRetainInformation(member.First());
          var newSectionStr = sectionDisplayName + retainStrBefore;

          //section start with retain/non-retain, generated below.
          stringBuilder.AppendLine(newSectionStr);

          foreach (IMember child in member.Children)
          {
            //we need to have the issue: when inner child is with different retain state, we need to generate a end and a new start.
            var retainStrCurrent = RetrieveRetainInformation(child);
            // Example: Static children with states Retain, Retain, non-retain give "VAR RETAIN",
            // two members, "END_VAR", "VAR", the third member, "END_VAR".
            if (!retainStrCurrent.Equals(retainStrBefore))
            {
              retainStrBefore = retainStrCurrent;
              ChangeRetainWithinSection(stringBuilder, retainStrCurrent, sectionDisplayName);
            }

            // Children are written at indentation level 1 so they sit inside the section header.
            stringBuilder.Append(ProcessMember(child, resourceDocumentContent, indentationLevel: 1));
          }

          // This closes whichever header is open last, including one reopened by
          // ChangeRetainWithinSection.
          stringBuilder.AppendLine(SECTION_END);
        }
      }

      return stringBuilder.ToString();
    }

    private StringBuilder ProcessMember(IMember member, IResourceDocumentContent resourceDocumentContent, int indentationLevel)
    {
      return this.SplDocumentFactory
        .GetSplInterfaceMemberContentBuilder(this.BusinessLogicObject)
        .ProcessMember(member, resourceDocumentContent, indentationLevel, false);
    }

    /// <summary>
    /// The input, output and in/out sections of an OB are system parts. In the SPL source (interface)
    /// they should be removed from output.
    /// </summary>
    private static bool IsOBSystemSection(IMember member)
    {
      switch (member.Section)
      {
        case Section.Input:
        case Section.Output:
        case Section.InOut:
          return true;
      }

      return false;
    }

    private string GetSectionDisplayName(IMember member)
    {
      string sectionDisplayName = string.Empty;

      switch (member.Section)
      {
        case Section.Input:
          sectionDisplayName = SECTION_BEGIN_IN;
          break;

        case Section.InOut:
          sectionDisplayName = SECTION_BEGIN_INOUT;
          break;

        case Section.Output:
          sectionDisplayName = SECTION_BEGIN_OUT;
          break;

        case Section.Static:
          sectionDisplayName = SECTION_BEGIN_STATIC;
          break;

        case Section.Temp:
          sectionDisplayName = SECTION_BEGIN_TEMP;
          break;

        case Section.Constant:
          sectionDisplayName = SECTION_BEGIN_CONSTANT;
          break;

        default:
          return sectionDisplayName;
      }

      return sectionDisplayName;
    }

    private string RetrieveRetainInformation(IMember member)
    {
      // Legacy maps to " DB_SPECIFIC" and Retain to " RETAIN", while any other remanence gives an
      // empty suffix and a plain header.
      return member.Remanence switch
      {
        ParameterArea.Legacy => LEGACY_RETAIN,
        ParameterArea.Retain => RETAIN,
        _ => string.Empty,
      };
    }

    private void ChangeRetainWithinSection(StringBuilder stringBuilder, string retainStr, string section)
    {
      // The old block must be closed before the new header is written, so that every section
      // header is matched by exactly one END_VAR.
      stringBuilder.AppendLine(SECTION_END);
      var newSectionStr = section + retainStr;
      stringBuilder.AppendLine(newSectionStr);
    }
  }
}

/*
 * Builds a text listing of a block's interface as keyword sections such as VAR_INPUT … END_VAR. A
 * data view over every block interface element is created once in the constructor. PrepareContent
 * walks each top-level section in that view and writes a header with the section keyword and a
 * retain marker. It then writes each child member's text, supplied by a builder fetched from the
 * SPL document factory, and closes the section with END_VAR. The current section and retain marker
 * live in fields so that a change of remanence between children closes the section and reopens it
 * with the new marker.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL.Block
{
   #region Internal


   ///<summary>
   ///Vendor internal implementation class,  It may be changed in future without notice.
   ///</summary>
   internal class BlockInterfaceMemberContentBuilder : IBlockInterfaceMemberContentBuilder
   {
      #region Fields

      private const string SECTION_BEGIN_IN = "VAR_INPUT";
      private const string SECTION_BEGIN_INOUT = "VAR_IN_OUT";
      private const string SECTION_BEGIN_OUT = "VAR_OUTPUT";
      private const string SECTION_BEGIN_STATIC = "VAR";
      private const string SECTION_BEGIN_TEMP = "VAR_TEMP";
      private const string SECTION_BEGIN_CONSTANT = "VAR CONSTANT";

      private const string SECTION_END = "END_VAR";
      /// <summary>
      /// Section keyword of the section being written; ChangeRetainWithinSection reuses it when it
      /// reopens that section.
      /// </summary>
      private string m_CurrentSection;
      /// <summary>
      /// Retain marker currently in effect; each child's marker is compared against it.
      /// </summary>
      private string m_CurrentRetain;

      private const string RETAIN = "RETAIN";
      private const string LEGACY_RETAIN = "DB_SPECIFIC";

      /// <summary>
      /// Grows across calls and is never cleared, so a second PrepareContent call on the same
      /// instance appends to the first result.
      /// </summary>
      private readonly StringBuilder m_Content;
      private readonly IMemberDataView m_DataView;
      private readonly IPropertyHandler m_PropertyHandler;
      private readonly ISplDocumentFactory m_SplDocumentFactory;
      private readonly Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject m_BusinessLogicObject;

      #endregion

      /// <summary>
      /// Creates an instance of the <see cref="BlockInterfaceMemberContentBuilder"/> class;
      /// </summary>
      /// <param name="businessLogicObject">The <see cref="IIECPLObject"/></param>
      /// <param name="propertyHandler">The <see cref="IPropertyHandler"/> object</param>
      /// <param name="splDocumentFactory">The <see cref="ISplDocumentFactory"/> factory object</param>
      internal BlockInterfaceMemberContentBuilder(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject businessLogicObject,
          IPropertyHandler propertyHandler,
          ISplDocumentFactory splDocumentFactory)
      {
         // The business logic object is needed at once to create the data view, and the factory is
         // needed by every ProcessMember call.
         if (businessLogicObject == null)
         {
            throw new ArgumentNullException("businessLogicObject");
         }

         if(splDocumentFactory == null)
         {
            throw new ArgumentNullException("splDocumentFactory");
         }   

         m_BusinessLogicObject = businessLogicObject;
         m_SplDocumentFactory = splDocumentFactory;
         m_Content = new StringBuilder();
         m_DataView = m_BusinessLogicObject.BlockInterface.CreateDataView(Siemens.Welrator.PlcLanguages.Public.BlockInterface.ViewElements.All);
         m_PropertyHandler = propertyHandler;
      }

      #region IBlockInterfaceMemberContentBuilder

      /// <summary>
      /// Prepares the content of the interface of the block.
      /// </summary>
      /// <param name="resourceDocumentContent">The <see cref="IResourceDocumentContent"/> resource document</param>
      /// <returns>Returns a string containing the interface content information.</returns>
      public string PrepareContent(IResourceDocumentContent resourceDocumentContent)
      {
         // With no data view the result is null rather than an empty string.
         if (m_DataView == null)
         {
            return null;
         }

         foreach (var member in m_DataView)
         {
            //if section has members, then only the section is added to the content
            if (member.Children != null && member.Children.Count > 0)
            {
               //for failsafe block local OB1 is not a valid block so we are browsing OB1 is not complete
               if (BlockInterfaceMemberContentBuilder.IsOBSystemSection(member) && m_BusinessLogicObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.F_Block)
               {
                  // For an F_Block, Input, Output and InOut sections are dropped entirely, with no
                  // header and no END_VAR.
                  continue;
               }

               // Sections without a mapped keyword get an empty name and are skipped by the check
               // below.
               m_CurrentSection = GetSectionDisplayName(member);
               if (!string.IsNullOrEmpty(m_CurrentSection))
               {
                  // The starting marker comes from the first item the section member enumerates.
                  // The header keeps the separating space even when the marker is empty, e.g. "VAR
                  // RETAIN", "VAR DB_SPECIFIC" or "VAR ".
                  m_CurrentRetain = RetrieveRetainInformation(member.First());

                  string section = m_CurrentSection + " " + m_CurrentRetain;
                  m_Content.AppendLine(section);

                  foreach (IMember childMember in member.Children)
                  {
                     string currRetain = RetrieveRetainInformation(childMember);
                     // The helper never returns null, so Equals can be called directly. Example:
                     // children marked Retain, Retain, Classic give "VAR RETAIN", two members,
                     // "END_VAR", "VAR DB_SPECIFIC", the third member, then the final END_VAR.
                     if (!currRetain.Equals(m_CurrentRetain))
                     {
                        ChangeRetainWithinSection(m_Content, currRetain);
                     }
                     // Top-level children use indentation level 1, while the default for other
                     // callers is 2. A null result from ProcessMember appends nothing.
                     m_Content.Append(ProcessMember(childMember, resourceDocumentContent, 1));
                  }

                  m_Content.AppendLine(SECTION_END);
               }
            }
         }

         return m_Content.ToString();
      }

      /// <summary>
      /// This method intercepts memeber of each iterative builder using DocumentFactory
      /// </summary>
      public StringBuilder ProcessMember(IMember member, IResourceDocumentContent resourceDocumentContent, int indentationLevel = 2, bool isParentMemberArray = false)
      {
         // The SPL builder is fetched again on every call, and the result is null when the factory
         // returns none.
         ISplInterfaceMemberContentBuilder splInterfaceMemberContentBuilder = m_SplDocumentFactory.GetSplInterfaceMemberContentBuilder(m_BusinessLogicObject);
         if (splInterfaceMemberContentBuilder == null)
         {
            return null;
         }

         return splInterfaceMemberContentBuilder.ProcessMember(member, resourceDocumentContent, indentationLevel,isParentMemberArray);
      }

      /// <summary>
      /// This method is a check to find if the member is an OB system, by comparing its section
      /// </summary>
      public static bool IsOBSystemSection(IMember member)
      {
         // Only Input, Output and InOut count as OB system sections; PrepareContent uses this to
         // drop them for F blocks.
         switch (member.Section)
         {
            case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input:
            case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output:
            case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut:
               return true;
            default:
               return false;
         }
      }

      #endregion

      #region PrivateMethods
      /// <summary>
      /// Gets the section display name of the member
      /// </summary>
      private string GetSectionDisplayName(IMember member)
      {
         // Any section not listed below keeps the empty name, which PrepareContent treats as "do
         // not write".
         string displayName = string.Empty;

         switch (member.Section)
         {
            case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input:
               displayName = SECTION_BEGIN_IN;
               break;
            case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut:
               displayName = SECTION_BEGIN_INOUT;
               break;
            case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output:
               displayName = SECTION_BEGIN_OUT;
               break;
            case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Stat:
               displayName = SECTION_BEGIN_STATIC;
               break;
            case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Temp:
               displayName = SECTION_BEGIN_TEMP;
               break;
            case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Constant:
               displayName = SECTION_BEGIN_CONSTANT;
               break;
         }
         return displayName;
      }

      private string RetrieveRetainInformation(IMember member)
      {
         // Classic remanence maps to DB_SPECIFIC and Retain to RETAIN. Every other value yields an
         // empty string, never null.
         switch (member.Remanence)
         {
            case Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.Classic:
               return LEGACY_RETAIN;
            case Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.Retain:
               return RETAIN;
         }

         return string.Empty;
      }

      private void ChangeRetainWithinSection(StringBuilder stringBuilder, string retainStr)
      {
         // The field is updated first, so that the reopened header uses the new marker and later
         // children are compared against it.
         this.m_CurrentRetain = retainStr;

         // The current section is closed before the same keyword is reopened with the new marker;
         // the caller writes the final END_VAR.
         stringBuilder.AppendLine(SECTION_END);

         string section = m_CurrentSection + " " + m_CurrentRetain;
         stringBuilder.AppendLine(section);
      }

      #endregion
   }
   #endregion
}

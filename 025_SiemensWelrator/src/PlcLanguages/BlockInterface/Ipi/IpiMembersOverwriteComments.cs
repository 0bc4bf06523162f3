using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;


namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
   /// <summary>
   /// Class to manage the map from the members with "rear" comments to their comments for non default cultures
   /// </summary>
   internal sealed class IpiMembersOverwriteComments
   {
      #region Data
      /// <summary>
      /// Keyed by member path text. Lookups use MSDMemberId.ToString(), so paths in the blob must
      /// match that form.
      /// </summary>
      private readonly PEDictionary<string, IDictionary<string, string>> m_MembersOverwriteComments = new PEDictionary<string, IDictionary<string, string>>();
      #endregion

      #region Internal Members

      /// <summary>
      /// Returns the path to the member with overwritten comments to the comment layout as it is depicted by the type in the interface file.
      /// </summary>
      internal PEDictionary<string, IDictionary<string, string>> MembersOverwriteComments
      {
         // The live map is returned, so callers can change the stored entries.
         get { return m_MembersOverwriteComments; }
      }

      /// <summary>
      /// retrieves the comment text from a file for a single commentlang
      /// </summary>
      internal string GetOverwriteCommentForCulture(MSDMemberId memberId, string culture)
      {
         IDictionary<string, string> comment = GetOverwriteComment(memberId);
         string commentText;
         if (comment != null && comment.TryGetValue(culture, out commentText))
         {
            return commentText;
         }
         // An unknown member and an unknown culture both give an empty string.
         return string.Empty;
      }
      
      /// <summary>
      /// retrieves the comments of a member in all languages
      /// </summary>
      internal IDictionary<string, string> GetOverwriteComment(MSDMemberId memberId)
      {
         IDictionary<string, string> comment;
         MembersOverwriteComments.TryGetValue(memberId.ToString(), out comment);
         // Null when the member has no entry.
         return comment;
      }

      ///<summary>Parses the XML blob from the XML Network (interface comments blob) and stores all Members (with their path) and their comments. Allows them to be added later when loading the NetworkProvider depending on resource file cultures.</summary>
      internal void SetMembersOverwriteComments(CoreXmlBlob interfaceCommentsBlob)
      {
         XmlTextReader xmlReader = interfaceCommentsBlob.GetXmlReader();

         string language = null;
         string comment = null;
         string path = null;
         IDictionary<string, string> overwriteComment = null;

         // go through the xml interface commentsblob
         try
         {
            while (xmlReader.Read())
            {
               // Each Member element starts a fresh language map. A Member without a Path is never
               // registered.
               if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Member")
               {
                  path = xmlReader.GetAttribute("Path");
                  overwriteComment = new PEDictionary<string, string>();
               }

               if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "MultiLanguageText")
               {
                  language = xmlReader.IsEmptyElement ? null : xmlReader.GetAttribute("Lang");
               }

               // XmlTextReader reports indentation as whitespace nodes, so only real text reaches
               // here.
               if (xmlReader.NodeType == XmlNodeType.Text)
               {
                  comment = xmlReader.Value;
               }

               // A member is registered at the first closing tag reached with no language and no text
               // pending, usually the tag after its last text. The map is stored by reference, so
               // texts read later still land in it. Clearing the path prevents a second registration.
               if (language == null && comment == null && xmlReader.NodeType == XmlNodeType.EndElement &&
                   overwriteComment != null && !string.IsNullOrEmpty(path))
               {
                  //comment tag without comment text inside. comment still copied to all cultures
                  AddMemberOverwriteComment(path, overwriteComment);
                  path = null;
               }

               //add comment to the member's overwrite comments
               if (language != null && xmlReader.NodeType == XmlNodeType.EndElement)
               {
                  if (overwriteComment != null && comment != null)
                  {
                     overwriteComment.Add(language, comment);
                  }

                  // Reset so the next closing tag can register the member.
                  language = null;
                  comment = null;
               }
            }
         }
         finally
         {
            xmlReader.Close();
         }
      }

      /// <summary>
      /// Removes all comments saved.
      /// </summary>
      internal void Clear()
      {
         m_MembersOverwriteComments.Clear();
      }

      #endregion

      #region Private Helper

      /// <summary>
      /// Adds a comment with its memberpath to the MembersOverwriteComments map
      /// </summary>
      /// <param name="memberPath">The path that describes the member that has the comments</param>
      /// <param name="overwriteComment">the comment in different languages</param>
      private void AddMemberOverwriteComment(string memberPath, IDictionary<string, string> overwriteComment)
      {
         MembersOverwriteComments.Add(memberPath, overwriteComment);
      }
      #endregion
   }
}

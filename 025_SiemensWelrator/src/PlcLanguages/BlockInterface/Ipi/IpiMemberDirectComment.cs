using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IPI.Common;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
   /// <summary>
   /// A class managing comments of an ipi member. 
   /// This container stores comments whose language had not been found when the interface was imported. For this one there is a separate container, which is setup with the correct languages, which are loaded after cultures are loaded.
   /// </summary>
   internal sealed class IpiMemberDirectComment
   {
      #region Data

      /// <summary>
      /// Used only to reach the culture manager when the default comment is spread over the used
      /// cultures.
      /// </summary>
      private readonly IpiMember m_Member;
      //comments without language -> STEP 7 comments with language "xx-XX" go here
      private string m_DefaultComment;
      //comments with a special language. if there is no special language, the comments are stored by default mapping.
      private readonly PEDictionary<string, string> m_IpiMemberDirectComment = new PEDictionary<string, string>();

      #endregion

      #region Construction
      /// <summary>
      /// ctor.
      /// </summary>
      /// <param name="member">member that has the comments accessible from outside.</param>
      public IpiMemberDirectComment(IpiMember member)
      {
         m_Member = member;
      }
      #endregion

      #region Comment access
      /// <summary>
      ///   Returns the languages for which the comment contains values.
      /// </summary>
      public IEnumerable<string> CommentLanguages
      {
         // In default mode these are the IETF tags of the used cultures, never the default
         // language tag itself.
         get { return Comment.Keys; }
      }

      /// <summary>
      ///   Adds a comment text in the specified language to the IpiMembers comment.
      ///   Multiple comments with the same language as specified for example in
      ///   language attribute of a comment xml node are not allowed.
      /// </summary>
      /// <param name="culture">language locale identifier of the comment text.</param>
      /// <param name="comment">comment text.</param>
      public void AddComment(string culture, string comment)
      {
         // Checked before the text, so a comment node without a language throws even when its text
         // is empty.
         if (string.IsNullOrEmpty(culture))
         {
            throw new ArgumentException(@"Invalid language key!", "culture");
         }

         if (string.IsNullOrEmpty(comment))
         {
            // An empty default-language text does not take the default slot, so a later non-empty
            // one is still accepted.
            return; //adding empty comments is not wanted
         }

         if (culture == IpiConstants.Step7Classic_DefaultCommentLanguage)
         {
            //default comment (-> language: xx-XX: see IOE Spec) can only appear in non language setting with only one culture
            //this check here should prevent mixed language per default xml-comments. (the IPI XSD implies this anyway)
            if (!string.IsNullOrEmpty(m_DefaultComment))
            {
               throw new IpiImportException(@"cannot have two comments with STEP 7 classic default comment tag");
            }
            m_DefaultComment = comment;
         }
         else
         {
            m_IpiMemberDirectComment.Add(culture, comment);
         }

         // Checked after storing, so mixing is caught whichever kind of comment arrives first.
         if (m_DefaultComment != null && m_IpiMemberDirectComment.Count > 0)
         {
            throw new IpiImportException(
               @"cannot both have STEP 7 classic default comment AND a comment with a language tag. existing language: " +
               m_IpiMemberDirectComment.Keys.ToList()[0]);
         }
      }

      /// <summary>
      ///   Mapping of culturename and associated comment text.
      /// </summary>
      public IDictionary<string, string> Comment
      {
         get
         {
            // Built anew on each call, so edits to the returned map are kept only in language
            // mode, where the stored dictionary itself is returned.
            if (m_DefaultComment != null)
            {
               //return default comments for all cultures
               PEDictionary<string, string> res = new PEDictionary<string, string>();
               // With no used cultures the default comment yields an empty map.
               foreach (System.Globalization.CultureInfo culture in m_Member.IpiMemberView.CultureManager.GetUsedCultures())
               {
                  res.Add(culture.IetfLanguageTag, m_DefaultComment);
               }

               return res;
            }
            //return the comments with an associated language tag
            return m_IpiMemberDirectComment;
         }
      }

      /// <summary>
      /// returns the comment for the specified language. if no comment exists for the specified language an empty string is returned.
      /// </summary>
      /// <param name="culture"> language on which depends the comment text (e.g.: de-DE, en-US, default)</param>
      /// <returns>comment text.</returns>
      public string GetComment(string culture)
      {
         string comment = string.Empty;
         Comment.TryGetValue(culture, out comment);
         // TryGetValue leaves null for a missing language, hence the fallback to an empty string.
         return comment ?? string.Empty;
      }

      /// <summary>
      /// Removes all saved comments
      /// </summary>
      public void Clear()
      {
         // Both stores are emptied so a reload may switch between default and language-tagged
         // comments without tripping the mix check.
         m_IpiMemberDirectComment.Clear();
         m_DefaultComment = null;
      }
      #endregion
   }
}

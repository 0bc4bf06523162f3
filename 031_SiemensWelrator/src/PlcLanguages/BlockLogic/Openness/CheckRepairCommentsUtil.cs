using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Globalization;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
   /*
    * This class exists to check line breaks and set the model to multi line comment if the text will possibly wrap.
    */
   internal static class CheckRepairCommentsUtil
   {
      /// <summary>
      /// Flag value passed to every GetLinkedObjects call in this class, so networks and element
      /// comments are enumerated the same way.
      /// </summary>
      private const GetLinkedObjectsFlags LinkedObjectsFlags = (GetLinkedObjectsFlags)32;

      #region <internal methods>
      internal static void CheckStringSanityForProgramObject(ICoreObject programObject, bool repair)
      {
         if (programObject == null)
            throw new ArgumentNullException(nameof(programObject));

         // Only code blocks, data blocks, user types, function block templates and system data
         // types are checked; any other object is silently ignored, so callers need not filter
         // first.
         if (!programObject.IsTypeOf(CodeBlockData.FullName)
            && !programObject.IsTypeOf(DataBlockData.FullName)
            && !programObject.IsTypeOf(UserTypeData.FullName)
            && !programObject.IsTypeOf(FunctionBlockTemplateData.FullName)
            && !programObject.IsTypeOf(SystemDatatypeData.FullName))
         {
            return;
         }

         // Sanitizing is always on from this entry point; UpdateCommentCategory passes it to the
         // title checks as well as the comment checks.
         UpdateCommentCategory(programObject, repair, true);
      }

      #endregion

      #region <private methods>

      /// <summary>
      /// Returns how many title settings are wrong on this object: 0 or 1, because the three cases
      /// exclude each other. With repair set, the title is also moved to the single-line block
      /// comment category.
      /// </summary>
      private static int CheckRepairTitle(ICoreObject objectToCheckRepair, bool repair, bool sanitize = false)
      {
         if (objectToCheckRepair == null)
            throw new ArgumentNullException(nameof(objectToCheckRepair));

         int numberOfWrongSettings = 0;

         // Repair Title (only for blocks and types: comment)
         var objAttr = objectToCheckRepair.GetAttributeSet<ICoreAttributes>();
         var commentAttribute = objAttr.Comment;
         // A null category means none was ever assigned; it is a fault only when the title holds
         // text in some culture.
         var category = commentAttribute.GetCategory(objectToCheckRepair);
         // TitleFlags.Undefined -> if comment attribute is set but setting is undefined then set to single line
         if (!TextIsNullOrEmpty(commentAttribute) && category == null)
         {
            DoRepairTitle(objectToCheckRepair, repair);
            numberOfWrongSettings++;
         }
         else
         {
            // Any category other than the block comment category counts as wrong, even when it is
            // single line.
            if (category != null && !category.IsTypeOf(BlockCommentCategoryData.FullName))
            {
               DoRepairTitle(objectToCheckRepair, repair);
               numberOfWrongSettings++;
            }
            else
            {
               // A title must stay single line, so a multi-line category is wrong even when it is
               // the block comment type.
               if ((category != null) && category.GetAttributeSet<ICoreTextCategory>().IsMultiLine)
               {
                  DoRepairTitle(objectToCheckRepair, repair);
                  numberOfWrongSettings++;
               }
            }
         }

         if (sanitize)
         {
            // Check to see if there are wrong characters
            string title = commentAttribute.GetFormattedText(new System.Globalization.CultureInfo(objAttr.Culture));
            // The check uses the object's own culture, so text in other cultures is not checked
            // here.
            OpnsStaticHelper.CheckSingleLineText(title, string.Empty, "Title", objectToCheckRepair.GetName());
         }

         // Attribute settings are wrong
         return numberOfWrongSettings;
      }

      private static void DoRepairTitle(ICoreObject objectToCheckRepair, bool repair)
      {
         DoRepairSingleLineComment(objectToCheckRepair, repair, BlockCommentCategoryData.FullName);
      }

      /// <summary>
      /// When repair is false this does nothing, so check-only runs still count faults without
      /// changing the model.
      /// </summary>
      private static void DoRepairSingleLineComment(ICoreObject objectToCheckRepair, bool repair, string commentCategoryData)
      {
         if (repair)
         {
            var coreCoreAttributes = objectToCheckRepair.GetAttributeSet<ICoreAttributes>();
            var title = coreCoreAttributes.Comment;
            title.UseCategory(CommentUtilities.GetOrCreateCategory(objectToCheckRepair.Context, false, commentCategoryData));
            coreCoreAttributes.Comment = title;
         }
      }

      /// <summary>
      /// Returns 1 when the comment has no category or a single-line one, else 0. A null comment
      /// counts as correct.
      /// </summary>
      private static int CheckRepairComment(ICoreObject objectToCheckRepair, ICoreText comment, bool repair, bool sanitize)
      {
         int numberOfWrongSettings = 0;
         if (comment != null)
         {
            // MultiLine
            if (comment.Category == null || !comment.Category.GetAttributeSet<ICoreTextCategory>().IsMultiLine)
            {
               if (repair)
               {
                  comment.Category = CommentUtilities.GetOrCreateCategory(objectToCheckRepair.Context, true, null);
               }
               // Sanitizing runs only for comments whose category was wrong; comments already
               // multi line are never checked for bad characters.
               if (sanitize)
               {
                  // Check to see if there are wrong characters in comment
                  var objAttr = objectToCheckRepair.GetAttributeSet<ICoreAttributes>();
                  // The culture comes from the owning block, not from the network the comment
                  // belongs to.
                  string commentText = comment.GetFormattedText(new System.Globalization.CultureInfo(objAttr.Culture));
                  OpnsStaticHelper.CheckForMultiLineText(commentText, string.Empty, "Comment", objectToCheckRepair.GetName());
               }
               numberOfWrongSettings++;
            }
         }

         return numberOfWrongSettings;
      }

      /// <summary>
      /// Total count = block title + block comment + for each network its title, its comment and
      /// each element comment. Example: a block with two networks that each have a bad title gives
      /// at least 2.
      /// </summary>
      private static int UpdateCommentCategory(ICoreObject objectToCheckRepair, bool repair, bool sanitize = false)
      {
         int numberOfWrongSettings = 0;
         numberOfWrongSettings += CheckRepairTitle(objectToCheckRepair, repair, sanitize);

         var comment = objectToCheckRepair.TryGetAttributeSet<IGeneralBlockSourceData>()?.Comment;
         numberOfWrongSettings += CheckRepairComment(objectToCheckRepair, comment, repair, sanitize);     // Repair GeneralBlockSourceData

         if (objectToCheckRepair.IsTypeOf(Automation.DomainModel.Parent4SourceData.FullName))
         {
            using (var networks = objectToCheckRepair.GetLinkedObjects(Automation.DomainModel.Parent4SourceData.Sources, LinkedObjectsFlags))
            {
               foreach (ICoreObject networkobj in networks)
               {
                  // Network titles go through the same single-line rules as the block title.
                  numberOfWrongSettings += CheckRepairTitle(networkobj, repair, sanitize);      // Repair Network Title

                  var commentAttr = (networkobj.GetAttributeSet(typeof(ICompileUnitCommentData), false) as ICompileUnitCommentData);
                  var networkComment = commentAttr?.Comment;
                  // Network comments are passed the block, not the network, so the category is
                  // created in the block's context and sanitizing errors name the block.
                  numberOfWrongSettings += CheckRepairComment(objectToCheckRepair, networkComment, repair, sanitize); // Repair CompileUnitCommentData

                  using (var elementComments = networkobj.GetLinkedObjects(CompileUnitData.ElementComments, LinkedObjectsFlags))
                  {
                     // Null entries in the element comment list are skipped rather than counted.
                     foreach (ICoreText comment2 in elementComments)
                     {
                        if (comment2 != null)
                           numberOfWrongSettings += CheckRepairComment(objectToCheckRepair, comment2, repair, sanitize);
                     }
                  }
               }
            }
         }

         return numberOfWrongSettings;
      }

      /// <summary>
      ///  Checks if all the cultures of comment are null or empty
      /// </summary>
      /// <param name="comment">the CoreTextAttribute to check</param>
      /// <returns> If all the cultures of comment are null or empty true, otherwise false.</returns> 
      private static bool TextIsNullOrEmpty(CoreTextAttribute comment)
      {
         if (comment == null)
            return true;
         var cultures = comment.GetAllCultures();
         // Returns true also when there are no cultures at all, because All on an empty sequence
         // is true. A culture holding an empty, non-null text counts as empty.
         return cultures.All(culture => string.IsNullOrEmpty(comment[culture]));
      }
      #endregion
   }
}

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Extensions;
    using Automation.ObjectFrame.Meta;
    using Lang.Model.Blocks;
    using Siemens.Automation.DomainModel;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.Lang.Toolbox;

    /// <summary>
    /// Helper class to check and repair the data of multilinetext objects (title, comment).
    /// </summary>
    internal static class CheckRepairHelper
    {
        /// <summary>
        /// Ensures that titles of all program objects in a project are repaired, if needed
        /// </summary>
        /// <param name="programInformationObject">ICoreObject that is a descendant of program information. Note: a project is not allowed.</param>
        /// <param name="repair">true: if a title has to be repaired, repair it</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Dispose of classCollection is taken care of at GetBusinessLogicInstanceCollection.")]
        internal static void DoCheckRepairCommentCategoryForProgramObjects(ICoreObject programInformationObject, bool repair)
        {
            if (programInformationObject == null)
                throw new ArgumentNullException("programInformationObject");

            // The meta types come from the context of the program information object. The same
            // criteria filter both the software objects of the target and the parts of library
            // types.
            ArrayList criteria = new ArrayList();
            criteria.Add(programInformationObject.Context.Meta.GetObjectType(CodeBlockData.FullName));
            criteria.Add(programInformationObject.Context.Meta.GetObjectType(DataBlockData.FullName));
            criteria.Add(programInformationObject.Context.Meta.GetObjectType(UserTypeData.FullName));
            criteria.Add(programInformationObject.Context.Meta.GetObjectType(FunctionBlockTemplateData.FullName));
            criteria.Add(programInformationObject.Context.Meta.GetObjectType(SystemDatatypeData.FullName));
            criteria.Add(programInformationObject.Context.Meta.GetObjectType(EAMTZTagData.FullName));
            criteria.Add(programInformationObject.Context.Meta.GetObjectType(WelratorConstantTagData.FullName));

            using (ICoreObjectCollection programObjectCollection = 
                programInformationObject.GetTarget().GetLinkedObjects(
                ControllerTargetData.SWObjectsBelongingToMe, (IObjectTypeInfo[])criteria.ToArray(typeof(IObjectTypeInfo)),
                GetLinkedObjectsFlags.None))
            {
                foreach (ICoreObject objectToCheckRepair in programObjectCollection)
                {
                    // Tags only get the tag comment category. All other objects get the title,
                    // comment and network checks.
                    if (objectToCheckRepair.IsTypeOf(EAMTZTagData.FullName) || objectToCheckRepair.IsTypeOf(WelratorConstantTagData.FullName))
                    {
                        // call the repair function for this object specifically
                        UpdateTagCommentCategory(objectToCheckRepair, repair);
                    }
                    else
                    {
                        // call the repair function. It will check and repair at any level of this object
                        UpdateCommentCategory(objectToCheckRepair, repair);
                    }

                    // Follows the derivation link. An instruction proxy is stepped over by one
                    // more level to reach the library type behind it.
                    ICoreObject libraryType = objectToCheckRepair.GetLinkedObject(CoreObject.IsDerivedFrom, GetLinkedObjectsFlags.None);
                    if (libraryType != null && libraryType.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData.FullName))
                    {
                        libraryType = libraryType.GetLinkedObject(CoreObject.IsDerivedFrom, GetLinkedObjectsFlags.None);
                    }

                    if ((libraryType != null) && (libraryType.IsTypeOf(IECPLLibraryTypeData.FullName)))
                    {
                        // The parts of the linked library type are checked as well. Tags are
                        // skipped there.
                        using (ICoreObjectCollection libraryTypeParts = libraryType.GetLinkedObjects(CoreObject.InRelations.Parts, (IObjectTypeInfo[])criteria.ToArray(typeof(IObjectTypeInfo)), GetLinkedObjectsFlags.None))
                        {
                            foreach (ICoreObject objectWithCommentCategory in libraryTypeParts)
                            {
                                // exclude tag comments, as they are handled differently
                                if (!objectWithCommentCategory.IsTypeOf(EAMTZTagData.FullName) && !objectWithCommentCategory.IsTypeOf(WelratorConstantTagData.FullName))
                                {
                                    UpdateCommentCategory(objectWithCommentCategory, repair);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ensures that title is repaired, if needed or ensures that this singlelinetext is a sane string.
        /// </summary>
        /// <param name="objectToCheckRepair">ICoreObject</param>
        /// <param name="repair">true: if a title has to be repaired, repair it</param>
        /// <param name="sanitize">true: throw exception if title contains forbidden control chars </param>
        /// <returns>0 if title is okay, 1 otherwise</returns>
        private static int CheckRepairTitle(ICoreObject objectToCheckRepair, bool repair, bool sanitize = false)
        {
            // The result is at most 1, because the three conditions below are exclusive.
            int result = 0;
            if (objectToCheckRepair == null)
                throw new ArgumentNullException("objectToCheckRepair");

            ICoreAttributes coreAttributes = objectToCheckRepair.GetCoreAttributes();
            CoreTextAttribute multilineTextAttribute = coreAttributes.Comment;
            ICoreObject commentCategory = multilineTextAttribute.GetCategory(objectToCheckRepair);

            // A title needs a block comment category that is single-line. It is repaired when
            // there is text but no category, when the category is of another type, or when the
            // category is multi-line. Empty text with no category is left alone.
            if (!TextIsNullOrEmpty(multilineTextAttribute) && commentCategory == null)
            {
                DoRepairTitle(objectToCheckRepair, repair);
                result++;
            }
            else if (commentCategory != null && !commentCategory.IsTypeOf(BlockCommentCategoryData.FullName))
            {
                DoRepairTitle(objectToCheckRepair, repair);
                result++;
            }
            else if (commentCategory != null && commentCategory.GetAttributeSet<ICoreTextCategory>().IsMultiLine)
            {
                DoRepairTitle(objectToCheckRepair, repair);
                result++;
            }

            if (sanitize)
            {
                // Uses the text in the object's culture; CheckSingleLineText may throw. Callers in
                // this class pass their sanitize flag through here.
                string text = multilineTextAttribute.GetFormattedText(new CultureInfo(coreAttributes.Culture));
                OpnsStaticHelper.CheckSingleLineText(text, String.Empty, @"Title", objectToCheckRepair.GetName());
            }

            return result;
        }

        private static void DoRepairTitle(ICoreObject objectToCheckRepair, bool repair)
        {
            DoRepairSingleLineComment(objectToCheckRepair, repair, BlockCommentCategoryData.FullName);
        }

        private static void DoRepairTagComment(ICoreObject objectToCheckRepair, bool repair)
        {
            DoRepairSingleLineComment(objectToCheckRepair, repair, TagCommentCategoryData.FullName);
        }
        private static void DoRepairSingleLineComment(ICoreObject objectToCheckRepair, bool repair, string commentCategoryData)
        {
            if (repair)
            {
                ICoreAttributes coreAttributes = objectToCheckRepair.GetCoreAttributes();
                CoreTextAttribute multilineTextAttribute = coreAttributes.Comment;
                // Attaches the category of the given type, fetched or created in the object's
                // context, and then writes the attribute back to the object.
                multilineTextAttribute.UseCategory(CommentUtilities.GetOrCreateCategory(objectToCheckRepair.Context, false, commentCategoryData));
                coreAttributes.Comment = multilineTextAttribute;
            }
        }

        /// <summary>
        /// Ensures that a comment is repaired, if needed.
        /// </summary>
        /// <param name="objectToCheckRepair">ICoreObject the comment belongs to</param>
        /// <param name="comment">Comment (ICoreText object)</param>
        /// <param name="repair">true: if a comment has to be repaired, repair it</param>
        /// <param name="sanitize">Sanitization of comments</param>
        /// <returns>0 if comment is okay, 1 otherwise</returns>
        private static int CheckRepairComment(ICoreObject objectToCheckRepair, ICoreText comment, bool repair, bool sanitize)
        {
            int result = 0;
            // A null comment counts as fine. A comment with no category or a single-line category
            // counts as 1.
            if ((comment != null) && ((comment.Category == null) || (!comment.Category.GetAttributeSet<ICoreTextCategory>().IsMultiLine)))
            {
                if (repair)
                {
                    // Passing true requests a multi-line category.
                    comment.Category = CommentUtilities.GetOrCreateCategory(objectToCheckRepair.Context, true, null);
                }

                // Sanitizing is done only for comments that failed the category check.
                if (sanitize)
                {
                    ICoreAttributes coreAttributes = objectToCheckRepair.GetCoreAttributes();
                    string text = comment.GetFormattedText(new CultureInfo(coreAttributes.Culture));
                    OpnsStaticHelper.CheckForMultiLineText(text, String.Empty, @"Comment", objectToCheckRepair.GetName());
                }
                result++;
            }

            return result;
        }

        /// <summary>
        /// Ensures strings are Sane for a given object.
        /// <br/>This is used on-demand when Repair/Verify API is called on specific object and NOT as a part of BOTH Repair/Verify API's for project level. This is meant for tooling customers to perform quick checks on specific programming objects.
        /// </summary>
        /// <param name="programObject">ICoreObject that is a descendant of program information. Note: a project is not allowed.</param>
        /// <param name="repair">if <c>true</c>, inconsistencies are repaired.</param>
        internal static void CheckStringSanityForProgramObject(ICoreObject programObject, bool repair)
        {
            if (programObject == null)
            {
                throw new ArgumentNullException(@"programObject");
            }

            // Only these five object types are checked. Tags and any other type return without a
            // check.
            if (!programObject.IsTypeOf(CodeBlockData.FullName) &&
                !programObject.IsTypeOf(DataBlockData.FullName) &&
                !programObject.IsTypeOf(UserTypeData.FullName) &&
                !programObject.IsTypeOf(FunctionBlockTemplateData.FullName) &&
                !programObject.IsTypeOf(SystemDatatypeData.FullName))
            {
                return;
            }

            //call the repair function. It will check and repair at any level of this object
            UpdateCommentCategory(programObject, repair, true);
        }

        /// <summary>
        /// Ensures that title and comments of program objects are repaired, if needed
        /// </summary>
        /// <param name="objectToCheckRepair">ICoreObject (can be at any level of an and can be a programobject or a library type.</param>
        /// <param name="repair">true: if comment objects should be repaired, repair it</param>
        /// <param name="sanitize">true: throw exception if strings are not sane.</param>
        /// <returns></returns>
        private static int UpdateCommentCategory(ICoreObject objectToCheckRepair, bool repair, bool sanitize = false)
        {
            // The counts add up. For example, a block with a bad title, a good comment and two
            // networks that each have one bad element comment gives 1 + 0 + 2 = 3.
            int result = 0;
            //title
            result += CheckRepairTitle(objectToCheckRepair, repair, sanitize);
            //comment

            IGeneralBlockSourceData attributeSet = objectToCheckRepair.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
            ICoreText comment = attributeSet != null ? attributeSet.Comment : null;
            result += CheckRepairComment(objectToCheckRepair, comment, repair, sanitize);

            //pous contain separate comments for network headers and each network contains
            //a separate comment for each language
            if (objectToCheckRepair.IsTypeOf(Parent4SourceData.FullName))
            {
                using (ICoreObjectCollection networks = objectToCheckRepair.GetLinkedObjects(Parent4SourceData.Sources, GetLinkedObjectsFlags.None))
                {
                    foreach (ICoreObject network in networks)
                    {
                        //network title
                        result += CheckRepairTitle(network, repair, sanitize);

                        //network comment
                        ICompileUnitCommentData compileUnitCommentDataAttribute = network.GetAttributeSet(typeof(ICompileUnitCommentData), false) as ICompileUnitCommentData;
                        ICoreText networkComment = compileUnitCommentDataAttribute != null ? compileUnitCommentDataAttribute.Comment : null;
                        // Network and element comments are checked against the owning block
                        // object, so that object's context and culture are used.
                        result += CheckRepairComment(objectToCheckRepair, networkComment, repair, sanitize);
                        using (ICoreObjectCollection listComments= network.GetLinkedObjects(CompileUnitData.ElementComments, GetLinkedObjectsFlags.None))
                        {
                            foreach (ICoreText comm in listComments)
                            {
                                if (comm != null)  // while converting old projects there were found
                                {                  // null comments                            
                                    result += CheckRepairComment(objectToCheckRepair, comm, repair, sanitize);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        private static int UpdateTagCommentCategory(ICoreObject objectToCheckRepair, bool repair)
        {
            int result = 0;

            ICoreAttributes coreAttributes = objectToCheckRepair.GetCoreAttributes();
            CoreTextAttribute multilineTextAttribute = coreAttributes.Comment;
            ICoreObject commentCategory = multilineTextAttribute.GetCategory(objectToCheckRepair);
            // Tags need only the tag comment category. Unlike titles, whether the category is
            // multi-line is not checked.
            if (!TextIsNullOrEmpty(coreAttributes.Comment) && commentCategory == null)
            {
                DoRepairTagComment(objectToCheckRepair, repair);
                result++;
            }
            else if (commentCategory != null && !commentCategory.IsTypeOf(TagCommentCategoryData.FullName))
            {
                DoRepairTagComment(objectToCheckRepair, repair);
                result++;
            }

            return result;
        }

        private static bool TextIsNullOrEmpty(CoreTextAttribute comment)
        {
            if(comment == null)
            {
                return true;
            }

            var cultures = comment.GetAllCultures();

            // Text counts as empty when every culture entry is null, or when there are no cultures
            // at all. An empty string in any culture counts as text.
            return cultures.All(culture => comment[culture] == null);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Class used as substituation Group for comments.
    /// </summary>
    public class CommentGOpns
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the comments
        /// </summary>
        public CommentOpns Comment { get; set; }

        /// <summary>
        /// Gets or sets the line comments
        /// </summary>
        public LineCommentOpns LineComment { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether comment is defined or not
        /// </summary>
        public bool IsCommentDefined { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether line comment is defined or not
        /// </summary>
        public bool IsLineCommentDefined { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Imports the CommentGOpns object
        /// </summary>
        /// <param name="xmlReader">the xmlReader witch contains the element</param>
        /// <param name="parentUId">the UId of the parent to which the Comment belongs</param>
        /// <param name="language"></param>
        /// <returns>An CommentGOpns</returns>
        public static CommentGOpns Import(XmlReader xmlReader,
            string parentUId, ProgrammingLanguage language)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            var opnsGeneric = new CommentGOpns();
            var comment = new CommentOpns();
            var lineComment = new LineCommentOpns();

            switch (xmlReader.Name)
            {
                case "LineComment":
                    opnsGeneric.IsLineCommentDefined = true;
                    opnsGeneric.LineComment = new LineCommentOpns(xmlReader, language, parentUId, 0);
                    // The LineCommentOpns constructor does not move the outer reader past the
                    // element, so it is skipped here.
                    xmlReader.Skip();
                    break;
                case "Comment":
                    opnsGeneric.IsCommentDefined = true;
                    opnsGeneric.Comment = CommentOpns.Import(xmlReader, parentUId);
                    break;
                case "NewLine":
                case "Blank":
                    // NewLine and Blank are read only to consume them; the result is dropped, so
                    // the returned object has neither flag set.
                    var droppedItems = new List<IOpnsClass>();
                    StructuredOpnsClass.ImportCommonStructuredItems(xmlReader, droppedItems, language, parentUId, null);
                    break;
            }

            return opnsGeneric;
        }

        /// <summary>
        /// Create an Comments elements below an existing xmltag
        /// </summary>
        /// <param name="writer">the Xml Writer</param>
        /// <param name="flags">The export flags.</param>
        /// <param name="commentG">the comments to Export</param>
        /// <param name="language"></param>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, CommentGOpns commentG, ProgrammingLanguage language = ProgrammingLanguage.Unknown)
        {
            // Check parameter
            if (commentG == null)
            {
                throw new ArgumentNullException(nameof(commentG));
            }

            if (commentG.IsLineCommentDefined)
            {
                commentG.LineComment.Export(writer, flags);
            }

            // Plain comments are never written for FBD, because Create rejects them for that
            // language on import.
            if (commentG.IsCommentDefined && language != ProgrammingLanguage.Fup)
            {
                CommentOpns.Export(writer, flags, commentG.Comment);
            }
        }

        /// <summary>
        /// Create an Comments elements below an existing xmltag
        /// </summary>
        /// <param name="writer">the Xml Writer</param>
        /// <param name="flags">The export flags.</param>
        /// <param name="commentList">the comments to Export</param>
        /// <param name="language"></param>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, IList<CommentGOpns> commentList, ProgrammingLanguage language = ProgrammingLanguage.Unknown)
        {
            // Check parameter
            if (commentList == null)
            {
                throw new ArgumentNullException(nameof(commentList));
            }

            foreach (var tComments in commentList)
            {
                Export(writer, flags, tComments, language);
            }
        }

        /// <summary>
        /// Create opns objects from the xmlTag
        /// </summary>
        /// <param name="comment">The comment g opns.</param>
        /// <param name="createDependency">The create dependency.</param>
        /// <param name="actPosition">The act position.</param>
        /// <param name="language"></param>
        /// <param name="parentUId"></param>
        /// <returns></returns>
        internal static ICommentItemEOM Create(
            CommentGOpns comment,
            CreateDependency createDependency,
            ref int actPosition,
            ProgrammingLanguage language = ProgrammingLanguage.Unknown,
            string parentUId = "")
        {
            // Returns a line comment item, or null when there is nothing to create. actPosition is
            // handed to the line comment creation.
            if (comment == null)
            {
                throw new ArgumentNullException(nameof(comment));
            }

            if (createDependency == null)
            {
                throw new ArgumentNullException(nameof(createDependency));
            }

            if (comment.IsLineCommentDefined)
            {
                // Line comments are not supported in LAD and FBD.
                if (OpnsStaticHelper2.IsKopFup(language))
                {
                    throw new UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_NotSupportedLineComment",
                        new MultilingualText[] { parentUId });
                }

                return LineCommentOpns.Create(comment.LineComment, ref actPosition, language, parentUId);
            }

            // A plain comment creates nothing here; only FBD rejects it outright.
            if (comment.IsCommentDefined && language == ProgrammingLanguage.Fup)
            {
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_NotSupportedTagOrAttribute",
                    new List<MultilingualText>() { "Comment", parentUId }.ToArray());
            }

            return null;
        }

        /// <summary>
        /// Create opns objects from the xmlTag
        /// </summary>
        /// <param name="commentList">The comment g opns.</param>
        /// <param name="createDependency">The create dependency.</param>
        /// <param name="actPosition">The act position.</param>
        /// <param name="language"></param>
        /// <param name="parentUId"></param>
        /// <returns></returns>
        internal static IList<ICommentItemEOM> Create(
            IList<CommentGOpns> commentList,
            CreateDependency createDependency,
            ref int actPosition,
            ProgrammingLanguage language = ProgrammingLanguage.Unknown,
            string parentUId = "")
        {
            if (commentList == null)
            {
                throw new ArgumentNullException(nameof(commentList));
            }

            if (createDependency == null)
            {
                throw new ArgumentNullException(nameof(createDependency));
            }

            IList<ICommentItemEOM> comments = new List<ICommentItemEOM>();

            foreach (var comment in commentList)
            {
                var commentItem = Create(comment, createDependency, ref actPosition, language, parentUId);
                if (commentItem != null)
                {
                    comments.Add(commentItem);
                }
            }

            return comments;
        }

        /// <summary>
        /// Fill an comment opns object from an EOM comments
        /// </summary>
        /// <param name="comment">The comment element</param>
        /// <returns>A list of CommentGOpns elements</returns>
        internal static IList<CommentGOpns> Fill(IDictionary<CultureInfo, string> comment)
        {
            // A null dictionary gives an empty list, not null. Otherwise the list holds exactly
            // one plain comment.
            IList<CommentGOpns> comments = new List<CommentGOpns>();
            if (comment != null)
            {
                var commentG = new CommentGOpns();
                commentG.Comment = CommentOpns.Fill(comment, ProgrammingLanguage.Unknown); // No language necessary in this case.
                commentG.IsCommentDefined = true;
                comments.Add(commentG);
            }

            return comments;
        }

        /// <summary>
        /// Fills the specified comment item.
        /// </summary>
        /// <param name="commentItem">The comment item.</param>
        /// <returns></returns>
        public static CommentGOpns Fill(ICommentItemEOM commentItem)
        {
            if (commentItem == null)
            {
                throw new ArgumentNullException(nameof(commentItem));
            }

            var resultG = new CommentGOpns();

            // Line and block comments both map to a LineComment. Any other comment type returns an
            // object with neither flag set.
            if (commentItem.CommentType == CommentType.LineComment || commentItem.CommentType == CommentType.BlockComment)
            {
                resultG.LineComment = LineCommentOpns.Fill(commentItem);
                resultG.IsLineCommentDefined = true;
            }

            return resultG;
        }

        /// <summary>
        /// Returns the single comments as G-List.
        /// </summary>
        /// <param name="commentItems">The comment items.</param>
        /// <param name="currentTokenNumber">The current token number.</param>
        /// <param name="writeToEnd">if set to <c>true</c> [write to end].</param>
        /// <returns></returns>
        public static IList<CommentGOpns> Fill(IDictionary<int, ICommentItemEOM> commentItems, ref int currentTokenNumber,
            bool writeToEnd = false)
        {
            // Unlike the dictionary overload above, this returns null rather than an empty list
            // when there are no items.
            if ((commentItems == null) || (commentItems.Count == 0))
            {
                return null;
            }

            // Calculate max token number
            var maxTokenNumber = commentItems.Keys.Max();

            IList<CommentGOpns> comments = new List<CommentGOpns>();

            // Without writeToEnd, collection stops at the first token number with no comment. For
            // example, with keys {3,4,6} and a start of 3, it takes 3 and 4 and stops at 5. With
            // writeToEnd it steps through every number up to the largest key, 6, adding only those
            // present. The caller's counter is left just past the last number checked.
            while (commentItems.ContainsKey(currentTokenNumber) || (writeToEnd && (currentTokenNumber <= maxTokenNumber)))
            {
                if (commentItems.ContainsKey(currentTokenNumber))
                {
                    var commentG = Fill(commentItems[currentTokenNumber]);
                    comments.Add(commentG);
                }

                ++currentTokenNumber;
            }

            return comments;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var other = obj as CommentGOpns;
            if (other == null)
            {
                return false;
            }

            return ((IsCommentDefined == other.IsCommentDefined) &&
                    (IsLineCommentDefined == other.IsLineCommentDefined) &&
                    OpnsStaticHelper2.AreObjectsEquals(Comment, other.Comment) &&
                    OpnsStaticHelper2.AreObjectsEquals(LineComment, other.LineComment));
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Equals compares contents while the hash stays identity-based, so equal instances can
            // hash differently. They should not be used as keys in hash-based collections.
            return base.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentGOpns"/> class.
        /// </summary>
        public CommentGOpns()
        {
            // Nothing to do.
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentGOpns"/> class.
        /// </summary>
        /// <param name="comment">The comment.</param>
        public CommentGOpns(CommentGOpns comment)
        {
            if (comment == null)
            {
                throw new ArgumentNullException(nameof(comment));
            }

            // A deep copy: the comment objects are copied, and the flags are copied unchanged even
            // when a comment object is null.
            if (comment.Comment != null)
            {
                Comment = new CommentOpns(comment.Comment);
            }

            IsCommentDefined = comment.IsCommentDefined;
            IsLineCommentDefined = comment.IsLineCommentDefined;

            if (comment.LineComment != null)
            {
                LineComment = new LineCommentOpns(comment.LineComment);
            }
        }

        /// <summary>
        /// Clone.
        /// </summary>
        public virtual object Clone()
        {
            return new CommentGOpns(this);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using DOLExternal = Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using STLEOM = Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class represents the tag @Comment of a Comment. It does contain the properties itself.
    /// </summary>
    public class CommentOpns : GeneralOpns
    {
        #region properties

        private ICalculateInterface CalculateStrategy
        {
            get;
        }

        /// <summary>
        /// Gets or sets the CommentT tag.
        /// </summary>
        public CommentTOpns CommentT
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets NumBlsIntegerAttribute of this Comment object.
        /// </summary>
        public AttributeTagHandlerOpns<int> NumBLsIntegerAttribute
        {
            get;
            set;
        }

        /// <summary>
        /// Tells if IntegerAttribute tag is defined or not.
        /// </summary>
        public bool IsNumBLsIntegerAttributeDefined
        {
            get { return (NumBLsIntegerAttribute != null); }
        }

        /// <summary>
        /// Gets or sets the tag Text.
        /// </summary>
        public TextOpns Text
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a bool value, if the Comment has a Text
        /// </summary>
        public bool IsTextDefined
        {
            get { return (Text != null); }
        }

        #endregion

        /// <summary>
        /// Default constructor of <see cref="CommentOpns"/> class.
        /// </summary>
        public CommentOpns()
        {
            // Every comment made this way gets its own CommentLogicV15_1 as import/export
            // strategy.
            CalculateStrategy = this.GetDefaultCommentLogic();
        }

        /// <summary>
        /// Copy constructor of <see cref="CommentOpns"/> class.
        /// </summary>
        /// <param name="comment">The comment object that is to be copied.</param>
        public CommentOpns(CommentOpns comment)
            : base(comment)
        {
            if (comment == null)
            {
                throw new ArgumentNullException("comment");
            }

            // The strategy reference is shared with the source comment; the nested tags below are
            // cloned so the copy does not alias them.
            CalculateStrategy = comment.CalculateStrategy;
            CommentT = (CommentTOpns)comment.CommentT?.Clone();
            Language = comment.Language;
            NumBLsIntegerAttribute = (AttributeTagHandlerOpns<int>)comment.NumBLsIntegerAttribute?.Clone();
            Text = (TextOpns)comment.Text?.Clone();
        }

        /// <summary>
        /// Gets default comment logic
        /// </summary>
        private ICommentLogic GetDefaultCommentLogic()
        {
            return new CommentLogicV15_1();
        }

        /// <inheritdoc/>
        public override void Clear()
        {
            // Attributes are replaced with an empty set instead of null, so later code can still
            // read them; CommentT and the strategy are left untouched.
            base.Attributes = new CommentAttributesOpns();
            Text = null;
            Language = DOLExternal.ProgrammingLanguage.Other;
            NumBLsIntegerAttribute = null;
        }

        /// <summary>
        /// Exports this comment to xml.
        /// </summary>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, CommentOpns commentOpns)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (commentOpns == null)
            {
                throw new ArgumentNullException("commentOpns");
            }

            writer.WriteStartElement("Comment");

            // Only CommentT is written inside the element; Text and NumBLsIntegerAttribute of this
            // object are not exported here.
            CommentTOpns.Export(writer, flags, commentOpns.CommentT);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Export this comment to xml.
        /// </summary>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (CalculateStrategy == null)
            {
                throw new  BlockLogicException("Symbol strategy is null");
            }
           // Export depends on the strategy, so a comment built without one cannot be written.
           CalculateStrategy.Export(this, xmlWriter, flags);
        }

        /// <summary>
        /// This method is filling a comment with an CommentItem.
        /// </summary>
        /// <returns>Fill comment.</returns>
        public static CommentOpns Fill(STLEOM.ICommentItemEOM commentItem)
        {
            CommentOpns comment = new CommentOpns();
            comment.CommentT = CommentTOpns.Fill(commentItem);
            return comment;
        }

        /// <summary>
        /// This method is filling a comment with a dictionary that holds multilingual comments.
        /// </summary>
        /// <returns>Fill comment.</returns>
        internal static CommentOpns Fill(IDictionary<CultureInfo, string> comment, DOLExternal.ProgrammingLanguage language = DOLExternal.ProgrammingLanguage.Other)
        {
            if (comment == null)
            {
                throw new ArgumentNullException("comment");
            }

            CommentOpns commentOpns = new CommentOpns();
            commentOpns.CommentT = CommentTOpns.Fill(comment, language);
            return commentOpns;
        }

        /// <summary>
        /// Import this comment from xml.
        /// </summary>
        public override void Import(XmlReader xmlReader, DOLExternal.ProgrammingLanguage language = DOLExternal.ProgrammingLanguage.Other, string parentUId = "", object extraParams = null)
        {
            if (CalculateStrategy == null)
            {
                throw new  BlockLogicException("Symbol strategy is null");
            }
            // Language is set before delegating so the strategy sees it; CommentLogicV15_1 sets it
            // again itself.
            this.Language = language;
            CalculateStrategy.Import(this, xmlReader, language, parentUId, extraParams);
        }

        /// <summary>
        /// This method imports the CommentT-node and creates a comment from it.
        /// </summary>
        public static CommentOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            CommentOpns comment = new CommentOpns();
            comment.CommentT = new CommentTOpns(xmlReader, parentUId);
            return comment;
        }

        /// <summary>
        /// Create dictionary method
        /// </summary>
        public static IDictionary<CultureInfo, string> Create(CommentOpns commentOpns, string parentUId)
        {
            if (commentOpns == null)
            {
                throw new ArgumentNullException("commentOpns");
            }

            IDictionary<CultureInfo, string> dict = CommentTOpns.Create(commentOpns.CommentT, parentUId);
            return dict;
        }

        /// <inheritdoc/>
        public override bool Equals(object other, bool isImport)
        {
            return Equals(other);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // A null or non-comment argument yields null and reaches the false branch.
            CommentOpns otherComment = obj as CommentOpns;
            if (otherComment == null)
            {
                return false;
            }

            // Language and CalculateStrategy are not part of equality; Attributes, CommentT,
            // NumBLs and Text are.
            bool isEqual = IsNumBLsIntegerAttributeDefined == otherComment.IsNumBLsIntegerAttributeDefined &&
                OpnsStaticHelper2.AreObjectsEquals(Attributes, otherComment.Attributes) &&
                OpnsStaticHelper2.AreObjectsEquals(CommentT, otherComment.CommentT) &&
                OpnsStaticHelper2.AreObjectsEquals(NumBLsIntegerAttribute, otherComment.NumBLsIntegerAttribute);

            // Text is equal only when both are null, or both are set and compare equal with false
            // passed to Text.Equals.
            if (Text != null && otherComment.Text != null)
            {
                isEqual &= Text.Equals(otherComment.Text, false);
            }
            else if ((Text != null) || (otherComment.Text != null))
            {
                isEqual = false;
            }

            return isEqual;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hash code comes from the base class and ignores the fields compared in Equals.
            return base.GetHashCode();
        }

        /// <inheritdoc/>
        public override Object Clone()
        {
            return new CommentOpns(this);
        }

        /// <summary>
        /// Constructor of <see cref="CommentOpns"/> class.
        /// </summary>
        public CommentOpns(CommentTOpns commentT, DOLExternal.ProgrammingLanguage language, ICommentLogic strategy)
        {
            if (commentT == null)
            {
                throw new ArgumentNullException("commentT");
            }

            if (strategy == null)
            {
                throw new ArgumentNullException("strategy");
            }

            this.Language = language;
            CalculateStrategy = strategy;
            CommentT = commentT;
        }

        /// <summary>
        /// Method to import a multi line comment preceding a BRIVOBEX code block
        /// </summary>
        internal static string ImportBRIVOBEX(XmlReader xmlReader, BRIVOBEX.OpennessSupport.ISCLOpennessSupport brivobexOpennessSupport, string parentUId)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            BRIVOBEXCommentLogicV16.ImportBRIVOBEX(sb, xmlReader, brivobexOpennessSupport, parentUId);
            return sb.ToString();
        }

        /// <summary>
        /// Method to import a multi line comment preceding a BRIVOBEX code block
        /// </summary>
        internal static void ImportBRIVOBEX(System.Text.StringBuilder sb, XmlReader xmlReader, BRIVOBEX.OpennessSupport.ISCLOpennessSupport brivobexOpennessSupport, string parentUId)
        {
            BRIVOBEXCommentLogicV16.ImportBRIVOBEX(sb, xmlReader, brivobexOpennessSupport, parentUId);
        }
    }
}

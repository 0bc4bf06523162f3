/*
 * Models a CommentT element as attributes, an optional NumBLs integer attribute and a list of
 * multilanguage texts. An instance is built from one of four sources: XML import, an STL comment
 * item, a culture-to-string dictionary, or a BRIVOBEX openness node. Export turns it back into XML
 * and Create turns it into a culture dictionary. Both read the texts only when
 * IsMultiLanguageTexListDefined is true, so that flag, not the list alone, decides whether the
 * texts count. Copies clone every text entry, so a copy shares no text objects with its source.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using DOLExternal = Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using STLEOM = Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpennessInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class represents the tag @CommentT . It does contain the properties it itself.
    /// </summary>
    public class CommentTOpns : LineCommentOpns
    {
        #region properties

        /// <summary>
        /// List of multilanguage text
        /// </summary>
        public IList<MultiLanguageTextOpns> MultiLanguageTextList
        {
            get;
            set;
        }

        /// <summary>
        /// Tells if MltiLanguageText List is defined or not.
        /// </summary>
        public bool IsMultiLanguageTexListDefined
        {
            // Export and Create test this flag, not MultiLanguageTextList itself, before they
            // touch the list.
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Export the CommentTOpns to Xml format
        /// </summary>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, CommentTOpns commentTOpns)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (commentTOpns == null)
            {
                throw new ArgumentNullException("commentTOpns");
            }

            // This method writes no start element of its own; it writes into whatever element the
            // caller has open, and CommentOpns.Export opens a Comment element around it. The
            // attributes go first so they land on that open element before any child element is
            // written.
            commentTOpns.Attributes.Export(writer, flags);

            if (commentTOpns.IsNumBLsIntegerAttributeDefined)
            {
                // The IntegerAttribute child comes before the text children, the same order Import
                // expects when reading.
                AttributeTagHandlerOpns<int>.Export(writer, flags, commentTOpns.NumBLsIntegerAttribute);
            }

            if (commentTOpns.IsMultiLanguageTexListDefined)
            {
                foreach (MultiLanguageTextOpns mltext in commentTOpns.MultiLanguageTextList)
                {
                    mltext.Export(writer, flags);
                }
            }
        }

        /// <summary>
        /// Fill the comment
        /// </summary>
        public static CommentTOpns Fill(STLEOM.ICommentItemEOM commentItem)
        {
            CommentTOpns comment = new CommentTOpns();

            comment.Attributes = CommentAttributesOpns.Fill(commentItem);
            // The NumBLs value is read by casting the item to CommentItem and then TokenBase, so
            // an ICommentItemEOM of any other concrete type makes this cast throw
            // InvalidCastException.
            comment.NumBLsIntegerAttribute = AttributeTagHandlerOpns<int>.Fill(AttributeTypeOpns.Integer, "NumBLs", ((TokenBase)(CommentItem)commentItem).NumBLs, true);
            comment.MultiLanguageTextList = new List<MultiLanguageTextOpns>();
            comment.IsMultiLanguageTexListDefined = true;
            // An STL comment item always yields exactly one text entry, and the flag is set just
            // above.
            comment.MultiLanguageTextList.Add(MultiLanguageTextOpns.Fill(commentItem));

            return comment;
        }

        /// <summary>
        /// This method is filling a comment with a dictionary that holds multilingual comments.
        /// </summary>
        /// <returns>Fill comment.</returns>
        internal static CommentTOpns Fill(IDictionary<CultureInfo, string> comment, DOLExternal.ProgrammingLanguage language = DOLExternal.ProgrammingLanguage.Other)
        {
            if (comment == null)
            {
                throw new ArgumentNullException("comment");
            }

            CommentTOpns commentTOpns = new CommentTOpns();

            // For an empty dictionary the list stays unset and the flag stays false, so Export
            // writes only attributes and Create returns an empty dictionary. A dictionary with one
            // culture builds the list from it, and the flag becomes true when the list has at
            // least one entry.
            if (comment != null && comment.Count > 0)
            {
                commentTOpns.MultiLanguageTextList = MultiLanguageTextOpns.Fill(comment, language);
                commentTOpns.IsMultiLanguageTexListDefined = commentTOpns.MultiLanguageTextList.Count > 0;
            }
            return commentTOpns;
        }

        /// <summary>
        /// Import the CommentTOpns
        /// </summary>
        public override void Import(XmlReader xmlReader, DOLExternal.ProgrammingLanguage language, string parentUId, object extraParams)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            Attributes = new CommentAttributesOpns(xmlReader, parentUId);
            Language = language;
            if (Attributes.IsUIdDefined)
            {
                // Nested elements report errors with this element's UId once it is known.
                parentUId = Attributes.UId.ToString();
            }

            // An empty element such as a self-closing CommentT has no children, so reading ahead
            // would step past the element.
            if (!xmlReader.IsEmptyElement)
            {

                // An IntegerAttribute is optional, but if present it must be the first child and
                // be named NumBLs. The second Read moves past it, leaving the reader on the next
                // sibling for the text import.
                if (xmlReader.Read())
                {
                    if (xmlReader.Name == "IntegerAttribute")
                    {
                        NumBLsIntegerAttribute = AttributeTagHandlerOpns<int>.Import(xmlReader, parentUId);
                        if (NumBLsIntegerAttribute != null)
                        {
                            NumBLsIntegerAttribute.CheckNameAndThrowException("NumBLs", parentUId);
                        }

                        xmlReader.Read();
                    }
                }

                // The MultiLanguageText children are read from the reader's current position. The
                // flag is set only when at least one entry was imported, so an element without
                // texts keeps the flag false.
                MultiLanguageTextList = MultiLanguageTextOpns.ImportMultiLanguageTextList(xmlReader, language, parentUId);
                if (MultiLanguageTextList != null && MultiLanguageTextList.Count != 0)
                {
                    IsMultiLanguageTexListDefined = true;
                }

                // Any start element still waiting after the texts is a child this element does not
                // support, and it aborts the import with the current UId.
                if (xmlReader.IsStartElement())
                {

                    throw new UserException("FeedbackOpenness",
                        "Opns_Fbk_NotSupportedTagOrAttr",
                        parentUId);
                }
            }
        }

        /// <summary>
        /// Create method
        /// </summary>
        /// <param name="commentTOpns">The comment tags.</param>
        /// <param name="parentUid">An UId of parent attribute.</param>
        /// <returns> Returns a <see cref="IDictionary{TKey, TValue}"/> created from a Opns class.</returns>
        public static IDictionary<CultureInfo, string> Create(CommentTOpns commentTOpns, string parentUid)
        {
            if (commentTOpns == null)
            {
                throw new ArgumentNullException("commentTOpns");
            }

            IDictionary<CultureInfo, string> textDict = new Dictionary<CultureInfo, string>();

            // Without the flag the result is an empty dictionary, never null.
            if (commentTOpns.IsMultiLanguageTexListDefined)
            {
                textDict = MultiLanguageTextOpns.Create(commentTOpns.MultiLanguageTextList, parentUid);
            }

            return textDict;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // A non-CommentTOpns argument yields null here and so returns false.
            CommentTOpns otherComment = obj as CommentTOpns;
            if (otherComment == null)
            {
                return false;
            }

            // Two instances are equal when the base comparison holds and both the flag and the
            // text lists match. GetHashCode uses the base hash only.
            return base.Equals(otherComment) &&
            IsMultiLanguageTexListDefined == otherComment.IsMultiLanguageTexListDefined &&
            OpnsStaticHelper2.AreObjectsEquals(MultiLanguageTextList, otherComment.MultiLanguageTextList);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <inheritdoc/>
        public override Object Clone()
        {
            return new CommentTOpns(this);
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public CommentTOpns()
        {
        }

        /// <summary>
        /// Copy constructor of <see cref="CommentTOpns"/> class.
        /// </summary>
        /// <param name="comment">The object to be copied.</param>
        public CommentTOpns(CommentTOpns comment)
            : base(comment)
        {
            if (comment == null)
            {
                throw new ArgumentNullException("comment");
            }

            // Each text entry is cloned. A null source list stays null.
            MultiLanguageTextList = comment.MultiLanguageTextList?.Select(c => (MultiLanguageTextOpns)c.Clone()).ToList();

            IsMultiLanguageTexListDefined = comment.IsMultiLanguageTexListDefined;
        }

        /// <summary>
        /// Imports the object
        /// </summary>
        public CommentTOpns(XmlReader xmlReader, string parentUId = "", DOLExternal.ProgrammingLanguage language = DOLExternal.ProgrammingLanguage.Other, object extraParams = null)
            : this()
        {
            // After default construction, the virtual Import fills this instance straight from the
            // reader.
            Import(xmlReader, language, parentUId, extraParams);
        }

        /// <summary>
        /// ctor from a set of params
        /// </summary>
        public CommentTOpns(CommentAttributesOpns attributes, DOLExternal.ProgrammingLanguage language = DOLExternal.ProgrammingLanguage.Other)
            : this()
        {
            Attributes = attributes;
            Language = language;
        }

        /// <summary>
        /// ctor from a set of params
        /// </summary>
        public CommentTOpns(CommentAttributesOpns attributes,  DOLExternal.ProgrammingLanguage language = DOLExternal.ProgrammingLanguage.Other, IList<MultiLanguageTextOpns> textList = null)
            : this()
        {
            Attributes = attributes;
            Language = language;
            // Unlike the two-argument overload, this one marks the text list as defined whatever
            // textList is, so Export and Create will read textList.
            IsMultiLanguageTexListDefined = true;
            MultiLanguageTextList = textList;
        }

        /// <summary>
        /// Imports the object
        /// </summary>
        internal CommentTOpns(BRIVOBEX.OpennessSupport.ISCLOpennessNode oNode, UIdProvider uidProvider)
            : this()
        {
            // Only nodes that implement ISCLOpennessMultilingualLineCommentInserted are accepted.
            // The pattern binds the node as mlc for the text list below.
            if (!(oNode is BRIVOBEX.OpennessSupport.ISCLOpennessMultilingualLineCommentInserted mlc))
            {
                throw new ArgumentNullException("oNode");
            }

            if (uidProvider != null)
            {
                // A UId is taken from the provider only when one is given; without one, Attributes
                // keeps its UId as it stands.
                Attributes.UId = uidProvider.GetUId();
                Attributes.IsUIdDefined = true;
            }

            // Inserted is true only for nodes of type CommentInserted, and it is marked defined in
            // every case.
            bool isInserted = (oNode.NodeType == BRIVOBEX.OpennessSupport.BRIVOBEXOpennessNodeType.CommentInserted);
            ((CommentAttributesOpns)Attributes).Inserted = isInserted;
            ((CommentAttributesOpns)Attributes).IsInsertedDefined = true;

            if (mlc.MlcList != null && mlc.MlcList.Count > 0)
            {
                // The texts are filled with the BRIVOBEX language and the same uidProvider. The
                // flag is set only when the resulting list is non-empty.
                MultiLanguageTextList = MultiLanguageTextOpns.Fill(mlc.MlcList, DOLExternal.ProgrammingLanguage.BRIVOBEX, uidProvider);
                IsMultiLanguageTexListDefined = (MultiLanguageTextList.Count > 0);
            }
        }
    }
}

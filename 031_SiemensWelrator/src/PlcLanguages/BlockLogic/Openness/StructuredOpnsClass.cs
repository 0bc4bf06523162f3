using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Abstract Base Class for all OpennessClasses containing Structured Items.
    /// (DO NOT CALL Clear() in the constructor. This is a virtual method and can
    /// possibly be overwritten and even call members not valid for this console)
    /// </summary>
    public abstract class StructuredOpnsClass : GeneralOpns, IOpnsStructuredClass
    {
        #region Properties

        /// <summary>
        /// List for all structured items
        /// </summary>
        public List<IOpnsClass> StructuredItems { get; set; }

        #endregion

        #region  Constructor

        /// <summary>
        /// Standard Constructor for StructuredOpnsClass.
        /// </summary>
        protected StructuredOpnsClass()
        {
            // The list starts empty, never null, so Export and Equals can iterate it on a freshly
            // built instance without a null check.
            StructuredItems = new List<IOpnsClass>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StructuredOpnsClass"/> class.
        /// </summary>
        /// <param name="structuredOpnsClass">
        /// The structured Opns Class.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Throws when parameter <paramref name="structuredOpnsClass"/> is null 
        /// Constructor which copies the data of the passed object
        /// </exception>
        protected StructuredOpnsClass(StructuredOpnsClass structuredOpnsClass)
            : base(structuredOpnsClass)
        {
            if (structuredOpnsClass == null)
            {
                throw new ArgumentNullException(nameof(structuredOpnsClass));
            }

            // Each item is cloned so the copy and the source never share item objects; a null
            // source list stays null here, unlike the default constructor.
            StructuredItems = structuredOpnsClass.StructuredItems?.Select(c=> (IOpnsClass)c.Clone()).ToList();
        }

        /// <summary>
        /// Imports all common items between structured classes.
        /// </summary>
        /// <param name="xmlReader">The source.</param>
        /// <param name="StructuredItems">The StructuredItems.</param>
        /// <param name="language">The programming language</param>
        /// <param name="uId">The identification number of the parent of the element.</param>
        /// <param name="extraParams">Optional extra parameters.</param>
        /// <returns>
        /// <c>true</c> is the compile unit was recognized; otherwise <c>false</c>
        /// </returns>
        internal static bool ImportCommonStructuredItems(XmlReader xmlReader, List<IOpnsClass> StructuredItems, ProgrammingLanguage language, string uId, object extraParams)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }
            if (StructuredItems == null)
            {
                throw new ArgumentNullException(nameof(StructuredItems));
            }
            // Stays false when the current element name matches no case; the reader is then left
            // untouched so the caller can handle or skip that element itself.
            bool arrivedAtEnd = false;

            switch (xmlReader.Name)
            {
                #region Import "NewLine" (7)

                case "NewLine":
                    {
                        // ReadSubtree confines the item constructor to this one element, so it
                        // cannot read past the element's end tag into the next sibling.
                        var subReader = xmlReader.ReadSubtree();
                        // A fresh subtree reader sits before its first node; MoveToContent
                        // positions it on the element so attributes can be read.
                        subReader.MoveToContent();
                        NewLineOpns newLineOpns = new NewLineOpns(subReader, language, uId, extraParams);
                        StructuredItems.Add(newLineOpns);
                        arrivedAtEnd = true;
                        // Skip runs after the subtree reader is done and moves the outer reader
                        // past the whole element, leaving it on the next sibling for the caller's
                        // loop.
                        xmlReader.Skip();
                        break;
                    }

                #endregion

                #region Import "Blank" (29)

                case "Blank":
                    {
                        var subReader = xmlReader.ReadSubtree();
                        subReader.MoveToContent();
                        BlankOpns blankOpns = new BlankOpns(subReader, language, uId, extraParams);
                        StructuredItems.Add(blankOpns);
                        arrivedAtEnd = true;
                        xmlReader.Skip();
                        break;
                    }

                #endregion

                #region Import "LineComment" (9)

                case "LineComment":
                    {
                        var subReader = xmlReader.ReadSubtree();
                        subReader.MoveToContent();
                        LineCommentOpns lineCommentOpns = new LineCommentOpns(subReader, language, uId, extraParams);
                        StructuredItems.Add(lineCommentOpns);
                        arrivedAtEnd = true;
                        xmlReader.Skip();
                        break;
                    }

                #endregion

                #region Import "Token" (15)

                case "Token":
                    {
                        var subReader = xmlReader.ReadSubtree();
                        subReader.MoveToContent();
                        TokenOpns tokenOpns = new TokenOpns(subReader, language, uId, extraParams);
                        StructuredItems.Add(tokenOpns);
                        arrivedAtEnd = true;
                        xmlReader.Skip();
                        break;
                    }

                #endregion

                #region Import "Access" (8)

                case "Access":
                    {
                        var subReader = xmlReader.ReadSubtree();
                        subReader.MoveToContent();
                        // AccessOpns takes uId before language, the reverse of the other item
                        // constructors.
                        AccessOpns accessOpns = new AccessOpns(subReader, uId, language, extraParams);
                        StructuredItems.Add(accessOpns);
                        arrivedAtEnd = true;
                        xmlReader.Skip();
                        break;
                    }   

                #endregion

                #region Import "Text" (17)

                case "Text":
                    {
                        var subReader = xmlReader.ReadSubtree();
                        subReader.MoveToContent();
                        TextOpns textOpns = new TextOpns(subReader, language, uId, extraParams);
                        StructuredItems.Add(textOpns);
                        arrivedAtEnd = true;
                        xmlReader.Skip();
                        break;
                    }

                    #endregion
            }
            return arrivedAtEnd;
        }

        /// <summary>
        /// Imports all common items between structured classes.
        /// </summary>
        /// <param name="sb">The StringBuilder object which gets filled with the imported string.</param>
        /// <param name="xmlReader">The source.</param>
        /// <param name="BRIVOBEXOpennessSupport">Strategy that handles the BRIVOBEX Import.</param>
        /// <param name="uId">The identification number of the parent of the element.</param>
        /// <returns>
        /// <c>true</c> is the compile unit was recognized; otherwise <c>false</c>
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="sb"/>,
        /// <paramref name="xmlReader"/>,
        /// <paramref name="BRIVOBEXOpennessSupport"/>
        /// </exception>
        internal static bool ImportCommonStructuredItemsBRIVOBEX(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, string uId)
        {
            if (sb == null)
            {
                throw new ArgumentNullException(nameof(sb));
            }
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }
            if (BRIVOBEXOpennessSupport == null)
            {
                throw new ArgumentNullException(nameof(BRIVOBEXOpennessSupport));
            }

            // Returns true only for a recognised element; in that case the outer reader has
            // already advanced past it.
            bool arrivedAtEnd = false;

            switch (xmlReader.Name)
            {
                #region Import "NewLine" (7)

                case "NewLine":
                    {
                        var subReader = xmlReader.ReadSubtree();
                        subReader.MoveToContent();
                        NewLineOpns.ImportBRIVOBEX(sb, subReader, BRIVOBEXOpennessSupport, uId);
                        arrivedAtEnd = true;
                        xmlReader.Skip();
                        break;
                    }

                #endregion

                #region Import "Blank" (29)

                case "Blank":
                    {
                        var subReader = xmlReader.ReadSubtree();
                        subReader.MoveToContent();
                        BlankOpns.ImportBRIVOBEX(sb, subReader, BRIVOBEXOpennessSupport, uId);
                        arrivedAtEnd = true;
                        xmlReader.Skip();
                        break;
                    }

                #endregion

                #region Import "LineComment" (9)

                case "LineComment":
                    {
                        var subReader = xmlReader.ReadSubtree();
                        subReader.MoveToContent();
                        LineCommentOpns.ImportBRIVOBEX(sb, subReader, BRIVOBEXOpennessSupport, uId);
                        arrivedAtEnd = true;
                        xmlReader.Skip();
                        break;
                    }

                #endregion

                #region Import "Comment" (5)

                // Comment is recognised only on the BRIVOBEX path; the non-BRIVOBEX import returns false for
                // it.
                case "Comment":
                    {
                        var subReader = xmlReader.ReadSubtree();
                        subReader.MoveToContent();
                        CommentOpns.ImportBRIVOBEX(sb, subReader, BRIVOBEXOpennessSupport, uId);
                        arrivedAtEnd = true;
                        xmlReader.Skip();
                        break;
                    }

                #endregion

                #region Import "Token" (15)

                case "Token":
                    {
                        var subReader = xmlReader.ReadSubtree();
                        subReader.MoveToContent();
                        TokenOpns.ImportBRIVOBEX(sb, subReader, BRIVOBEXOpennessSupport, uId);
                        arrivedAtEnd = true;
                        xmlReader.Skip();
                        break;
                    }

                #endregion

                #region Import "Access" (8)

                case "Access":
                    {
                        var subReader = xmlReader.ReadSubtree();
                        subReader.MoveToContent();
                        AccessOpns.ImportBRIVOBEX(sb, subReader, BRIVOBEXOpennessSupport, uId);
                        arrivedAtEnd = true;
                        xmlReader.Skip();
                        break;
                    }

                #endregion

                #region Import "Text" (17)

                case "Text":
                    {
                        var subReader = xmlReader.ReadSubtree();
                        subReader.MoveToContent();
                        // Text is the only BRIVOBEX item imported without the BRIVOBEX support strategy.
                        TextOpns.ImportBRIVOBEX(sb, subReader, uId);
                        arrivedAtEnd = true;
                        xmlReader.Skip();
                        break;
                    }

                #endregion
            }
            return arrivedAtEnd;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Exports the structured text.
        /// </summary>
        /// <param name="startElement">The start element.</param>
        /// <param name="nameSpace">The name space.</param>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="flags">The Compilation Flags</param>
        /// <param name="structuredText">The structured text.</param>
        public static void Export(string startElement, string nameSpace, XmlWriter xmlWriter, CompileUnitExportFlags flags, IOpnsStructuredClass structuredText)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            if (structuredText == null)
            {
                throw new ArgumentNullException(nameof(structuredText));
            }

            // Attributes are written right after the start element and before any child item,
            // because XmlWriter accepts attributes only before element content.
            xmlWriter.WriteStartElement(startElement, nameSpace);
            structuredText.Attributes.Export(xmlWriter, flags);       

            // Items are written in list order, which is the order the import added them, so the
            // sequence of tokens, blanks and line breaks survives a round trip.
            foreach (var item in structuredText.StructuredItems)
            {
                item.Export(xmlWriter, flags);
            }

            xmlWriter.WriteEndElement();
        }

        #endregion

        public override bool Equals(object obj, bool isImport)
        {
            // An object of another type yields null here, so the null check covers both a null
            // argument and a non-null object of a different type.
            var other = obj as StructuredOpnsClass;
            if (other == null)
            {
                return false;
            }
            // base.Equals compares Language and Attributes without the isImport flag; the next
            // check compares Attributes again with it.
            if (!base.Equals(other))
            {
                return false;
            }          

            if (!Attributes.Equals(other.Attributes, isImport))
            {
                return false;
            }

            var otherItems = other.StructuredItems;
            if (StructuredItems.Count != otherItems.Count)
            {
                return false;
            }

            // Order matters: the same items in a different order compare unequal.
            for (int i = 0; i < StructuredItems.Count; i++)
            {
                if (!StructuredItems[i].Equals(otherItems[i], isImport))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj, false);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
        public override int GetHashCode()
        {
            // The hash comes from the base, so two instances that are Equal can still hash
            // differently.
            return base.GetHashCode();
        }
    }
}

/*
 * Represents an STL or BRIVOBEX Token element. Its UId and text live in a TokenAttributesOpns, and
 * a BRIVOBEX token may also carry one nested IntegerAttribute named NumBLs. Every read goes
 * through the static Import, which lets TokenAttributesOpns read the element's attributes and then
 * scans the child elements: it keeps the first IntegerAttribute, skips later ones and rejects any
 * other tag. The instance Import stores the results on the object, while ImportBRIVOBEX requires a
 * UId and appends only the text to a StringBuilder. Create checks a token against a target
 * language, the Fill overloads build tokens, and Export writes the Token element with its
 * attributes.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Siemens.Automation.Opns.ObjectModel;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.OpennessConfigReader;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.DOLInternal;
using Siemens.Automation.Opns.ObjectModel.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Unb = Siemens.Automation.CommonServices.Workaround.UnitTestBreaker;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpennessInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// STL,BRIVOBEX token structure
    /// </summary>
    /// <remarks>
    /// BRIVOBEX "num_bls" number is encoded as token attribute. STL number is encoded as operand attribute.
    /// </remarks>
    public class TokenOpns : GeneralOpns, ICloneable
    {
        /// <summary>
        /// BRIVOBEX "num_bls" number is encoded as "IntegerAttribute"
        /// </summary>
        public AttributeTagHandlerOpns<int> NumBLsIntegerAttribute
        {
            // This is null after the default constructor and after the Fill overloads that get no
            // NumBLs; Clear sets an empty instance instead. Equals handles both cases.
            get;
            set;
        }

        /// <summary>
        /// Flag of "NumBLs" existence
        /// </summary>
        public bool IsNumBLsIntegerAttributeDefined
        {
            // Export and Create test this flag rather than whether NumBLsIntegerAttribute is null,
            // so the flag and the attribute must be kept consistent.
            get;
            set;
        }

        /// <summary>
        /// BRIVOBEX Opennes Support
        /// </summary>
        internal ISCLOpennessSupport BRIVOBEXOpennessSupport
        {
            // Import passes this to the attribute reader. None of the constructors set it and the
            // copy constructor does not copy it, so a token built from a reader passes null.
            get;
            set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TokenOpns()
        {
            // Attributes is set so that Export and Equals can use it; NumBLs stays null and its
            // flag false.
            this.Attributes = new TokenAttributesOpns();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public TokenOpns(TokenOpns opns)
            : base(opns)
        {
            // The attributes are cloned through ICloneable. NumBLs is cloned only when present;
            // otherwise the copy keeps null.
            this.Attributes = (TokenAttributesOpns)((TokenAttributesOpns)opns.Attributes as ICloneable).Clone();
            this.IsNumBLsIntegerAttributeDefined = opns.IsNumBLsIntegerAttributeDefined;
            if (opns.NumBLsIntegerAttribute != null)
            {
                this.NumBLsIntegerAttribute = (AttributeTagHandlerOpns<int>)opns.NumBLsIntegerAttribute.Clone();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TokenOpns(ProgrammingLanguage language, TokenAttributesOpns attributes,
            bool isNumBLsIntegerAttributeDefined, AttributeTagHandlerOpns<int> numBLsIntegerAttribute)
        {
            // The arguments are stored as given references, not copies.
            this.Language = language;
            this.Attributes = attributes;
            this.IsNumBLsIntegerAttributeDefined = isNumBLsIntegerAttributeDefined;
            this.NumBLsIntegerAttribute = numBLsIntegerAttribute;
        }

        /// <summary>
        /// Constructor based on xmlReader
        /// </summary>
        public TokenOpns(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams = null)
        {
            Import(xmlReader, language, parentUId, extraParams);
        }

        /// <summary>
        /// Method will clear this instance to initial state
        /// </summary>
        public override void Clear()
        {
            this.Attributes = new TokenAttributesOpns();
            this.Language = ProgrammingLanguage.NONE;
            this.IsNumBLsIntegerAttributeDefined = false;
            this.NumBLsIntegerAttribute = new AttributeTagHandlerOpns<int>();
        }

        /// <summary>
        /// Method reads STL/BRIVOBEX token from xmlReader
        /// </summary>
        /// <param name="xmlReader">Source xml reader</param>
        /// <param name="extraParams">Not supported, can be null</param>
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            // The results are collected in locals so that the fields are replaced only after the
            // static Import has finished without throwing.
            bool outIsUidDefined = false;
            int outUId = 0;
            string outText = string.Empty;
            bool outIsNumBLsIntegerAttributeDefined = false;
            // If the token has no IntegerAttribute child, this empty instance is what gets stored,
            // so NumBLsIntegerAttribute is non-null after Import unless the child's own import
            // returned null.
            AttributeTagHandlerOpns<int> outNumBLsIntegerAttribute = new AttributeTagHandlerOpns<int>();
            // The helper receives the language argument, which is stored in this.Language only
            // after it returns.
            Import(xmlReader, BRIVOBEXOpennessSupport, language, parentUId, ref outIsUidDefined, ref outUId, ref outText, ref outNumBLsIntegerAttribute, ref outIsNumBLsIntegerAttributeDefined);

            // A new attributes object replaces the old one, so no earlier UId or text survives a
            // re-import.
            Attributes = new TokenAttributesOpns();
            Attributes.IsUIdDefined = outIsUidDefined;
            Attributes.UId = outUId;

            // The text is assigned directly to TokenAttributesOpns, with no further check at this
            // point.
            this.Language = language;

            ((TokenAttributesOpns)Attributes).Text = outText;

            // The flag becomes true only when an IntegerAttribute named NumBLs was read.
            IsNumBLsIntegerAttributeDefined = outIsNumBLsIntegerAttributeDefined;
            NumBLsIntegerAttribute = outNumBLsIntegerAttribute;
        }

        /// <summary>
        /// Writes STL/BRIVOBEX token to xmlWriter
        /// </summary>
        /// <param name="xmlWriter">Destination xml writer</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            Export(xmlWriter, flags, this);
        }

        /// <summary>
        /// This wrapper returns only the token text, for callers that have no StringBuilder of
        /// their own.
        /// </summary>
        internal static string ImportBRIVOBEX(XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, string parentUId)
        {
            var sb = new StringBuilder();
            ImportBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, parentUId);
            return sb.ToString();
        }

        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport,
            string parentUId)
        {
            // Only the text is used here, but the NumBLs outputs are still parsed, so an
            // unsupported child tag still throws.
            bool outIsUidDefined = false; int outUId = 0; string outText = string.Empty; bool outIsNumBLsIntegerAttributeDefined = false;
            AttributeTagHandlerOpns<int> outNumBLsIntegerAttribute = new AttributeTagHandlerOpns<int>();
            // The language is fixed to BRIVOBEX, whatever language the caller uses.
            Import(xmlReader, BRIVOBEXOpennessSupport, ProgrammingLanguage.BRIVOBEX, parentUId, ref outIsUidDefined, ref outUId, ref outText,
                ref outNumBLsIntegerAttribute, ref outIsNumBLsIntegerAttributeDefined);

            // In BRIVOBEX a token must have a UId. Only a null parentUId selects the shorter
            // message; an empty string still takes the first branch.
            if (!outIsUidDefined)
            {
                if (parentUId != null)
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute",
                        new MultilingualText("UId"),
                        new MultilingualText("Token"),
                        parentUId
                        );
                }
                else
                {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_MissingAttribute",
                        new MultilingualText("UId"),
                        new MultilingualText("Token")
                        );
                }
            }

            // The text is appended only after the UId check has passed.
            sb.Append(outText);
        }

        internal static void Import(
            XmlReader xmlReader
            , ISCLOpennessSupport BRIVOBEXOpennessSupport
            , ProgrammingLanguage language
            , string parentUId
            , ref bool outIsUidDefined
            , ref int outUId
            , ref string outText
            , ref AttributeTagHandlerOpns<int> outNumBLsIntegerAttribute
            , ref bool outIsNumBLsIntegerAttributeDefined
            )
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            // The outputs are reset, so values the caller passed in never leak into the result.
            outIsUidDefined = false;
            outUId = 0;
            outText = string.Empty;
            // TokenAttributesOpns reads the UId and the text from the attributes of the current
            // element.
            TokenAttributesOpns.Import(xmlReader, BRIVOBEXOpennessSupport, language, parentUId, ref outIsUidDefined, ref outUId, ref outText);

            if (outIsUidDefined)
            {
                // From here on, feedback names this token's UId instead of the parent's.
                parentUId = outUId.ToString();
            }

            #region NumBLsIntegerAttribute

            outIsNumBLsIntegerAttributeDefined = false;

            // isIntegerAttribute marks that the first IntegerAttribute has been taken.
            // doSubBlockAlreadySkip records that Skip has already moved the reader on, so the loop
            // condition must not call Read again, or it would step over that next node.
            bool isIntegerAttribute = false;
            bool doSubBlockAlreadySkip = false;
            // Take <IntegerAttribute/><X/>: Read lands on IntegerAttribute, which is imported;
            // Skip then moves to X, so the next pass starts without a Read and rejects X. End tags
            // and text nodes do nothing, and the loop ends only when Read returns false.
            while (doSubBlockAlreadySkip || xmlReader.Read())
            {
                doSubBlockAlreadySkip = false;

                // IsStartElement first moves past whitespace and comments, then tests for a start
                // tag.
                if (xmlReader.IsStartElement())
                {
                    var name = xmlReader.Name;
                    if (name == "IntegerAttribute")
                    {
                        if (!isIntegerAttribute)
                        {
                            // ReadSubtree keeps the attribute import inside this one element;
                            // MoveToContent places the sub-reader on its start tag.
                            XmlReader subReader = xmlReader.ReadSubtree();
                            subReader.MoveToContent();
                            outNumBLsIntegerAttribute = AttributeTagHandlerOpns<int>.Import(subReader, parentUId);
                            if (outNumBLsIntegerAttribute != null)
                            {
                                // The child must be named NumBLs, or feedback naming this token's
                                // UId is raised.
                                outNumBLsIntegerAttribute.CheckNameAndThrowException("NumBLs", parentUId);
                                outIsNumBLsIntegerAttributeDefined = true;
                            }
                            doSubBlockAlreadySkip = true;
                            // Skip moves past the whole IntegerAttribute element to the node after
                            // it.
                            xmlReader.Skip();
                            isIntegerAttribute = true;
                        }
                        else
                        {
                            // A second or later IntegerAttribute is skipped without error, so only
                            // the first one is kept.
                            doSubBlockAlreadySkip = true;
                            xmlReader.Skip();
                        }
                    }

                    // Any start element other than IntegerAttribute raises the not-supported
                    // feedback with its tag name.
                    if (!doSubBlockAlreadySkip)
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr",
                            new MultilingualText(xmlReader.Name),
                            parentUId
                            );
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Checks whether the token is supported for the given language
        /// </summary>
        public static IIdent Create(TokenOpns token, ProgrammingLanguage language = ProgrammingLanguage.NONE, string parentUId = "")
        {
            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            // KOP and FUP networks accept no tokens at all, whatever their content.
            if (OpnsStaticHelper2.IsKopFup(language))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedToken", new MultilingualText(parentUId));
            }

            // An STL token must not carry a UId.
            if (token.Attributes.IsUIdDefined && language == ProgrammingLanguage.STL)
            {
                throw new UserException("FeedbackOpenness",
                    "Openness_FeedBack_NotSupportedTagOrAttribute", new List<MultilingualText>() {
                        new MultilingualText("UId"), new MultilingualText(parentUId) }.ToArray());
            }

            // In STL, NumBLs is accepted only when its attributes mark it as informative; a
            // non-informative NumBLs raises the not-supported feedback.
            if (language == ProgrammingLanguage.STL && token.IsNumBLsIntegerAttributeDefined)    // No NumBLs attr in STL
            {
                if (!token.NumBLsIntegerAttribute.Attributes.IsInformative)    // Can not set NumBLs for input block
                {
                    throw new UserException("FeedbackOpenness",
                        "Openness_FeedBack_NotSupportedTagOrAttribute", new List<MultilingualText>() {
                        new MultilingualText("NumBLs"), new MultilingualText(parentUId) }.ToArray());
                }
            }

            if (OpnsStaticHelper2.IsKopFup(language) && token.IsNumBLsIntegerAttributeDefined)    // No NumBLs attr in KOP/FUP networks
            {
                throw new UserException("FeedbackOpenness",
                    "Openness_FeedBack_NotSupportedIntegerAttribute", new List<MultilingualText>() {
                    new MultilingualText(parentUId) }.ToArray());
            }
            // null is returned on every path that passes the checks, so callers get only
            // validation from this method.
            return null;
        }

        /// <summary>
        /// A call with only text and uid binds to this overload, because the one below would need
        /// its default for numbls. NumBLs stays null and its flag false.
        /// </summary>
        public static TokenOpns Fill(string text, int uid)
        {
            var token = new TokenOpns();

            token.Attributes = TokenAttributesOpns.Fill(text, uid);

            return token;
        }

        /// <summary>
        /// Fill("x") with no other argument reaches this overload, since the NumBlCrIndex overload
        /// needs an index.
        /// </summary>
        public static TokenOpns Fill(string text, int uid = (int)0, int numbls = 0)
        {
            var token = new TokenOpns();

            token.Attributes = TokenAttributesOpns.Fill(text, uid);

            // The flag takes the value numbls != 0. For example, numbls 3 gives a flag of true and
            // an Integer attribute named NumBLs holding 3; numbls 0 gives a flag of false and a
            // null attribute.
            if (token.IsNumBLsIntegerAttributeDefined = (numbls != 0))
            {
                token.NumBLsIntegerAttribute = AttributeTagHandlerOpns<int>.Fill(AttributeTypeOpns.Integer, "NumBLs", numbls, true);
            }

            return token;
        }

        public static TokenOpns Fill(string text, NumBlCrIndex numBLindex, int uid = (int)0)
        {
            var token = new TokenOpns();

            token.Attributes = TokenAttributesOpns.Fill(text, uid);

            token.NumBLsIntegerAttribute = OpnsStaticHelper2.FillNumBLIntegerAttribute(numBLindex);
            // The flag is true exactly when the helper returns a non-null attribute for this
            // index.
            token.IsNumBLsIntegerAttributeDefined = OpnsStaticHelper2.FillNumBLIntegerAttribute(numBLindex) != null;

            return token;
        }

        /// <summary>
        /// Writes stl token to xmlWriter
        /// </summary>
        /// <param name="xmlWriter">Destination xml writer</param>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, TokenOpns tokenOpns)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }
            if (tokenOpns == null)
            {
                throw new ArgumentNullException(nameof(tokenOpns));
            }
            xmlWriter.WriteStartElement("Token");
            // The attributes are written before any child element, because XmlWriter accepts
            // attributes only right after the start tag.
            tokenOpns.Attributes.Export(xmlWriter, flags);

            // NumBLs is written only when WithReadOnly(flags) holds; otherwise it is left out even
            // if defined.
            if (tokenOpns.IsNumBLsIntegerAttributeDefined && OpnsStaticHelper2.WithReadOnly(flags))
            {
                AttributeTagHandlerOpns<int>.Export(xmlWriter, flags, tokenOpns.NumBLsIntegerAttribute);
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Determines whether this instance equals to another one
        /// </summary>
        /// <param name="obj">Another instance</param>
        /// <param name="isImport">isImport flag is for implicit conversion</param>
        /// <returns>True if instances are equal, False otherwise</returns>
        public override bool Equals(object obj, bool isImport)
        {
            // Null and objects of another type both reach the false branch.
            var token = obj as TokenOpns;
            if (token == null)
            {
                return false;
            }

            // Language is not part of the comparison; only the attributes, the flag and NumBLs
            // decide the result.
            bool result = Attributes.Equals(token.Attributes);
            result &= IsNumBLsIntegerAttributeDefined.Equals(token.IsNumBLsIntegerAttributeDefined);
            // If only the other token has NumBLs, the result is false. If this token has one, the
            // comparison is left to its Equals with isImport, which also handles a null on the
            // other side.
            if (this.NumBLsIntegerAttribute == null && token.NumBLsIntegerAttribute != null)
            {
                result = false;
            }
            if (this.NumBLsIntegerAttribute != null)
            {
                result &= this.NumBLsIntegerAttribute.Equals(token.NumBLsIntegerAttribute, isImport);
            }

            return result;
        }

        /// <summary>
        /// Determines whether this instance equals to another one
        /// </summary>
        /// <param name="other">Another instance</param>
        /// <returns>True if instances are equal, False otherwise</returns>
        public override bool Equals(object other)
        {
            return this.Equals(other, false);
        }

        /// <summary>
        /// Returns hash code for this instance
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The hash comes from the base class and ignores the fields compared in Equals.
            return base.GetHashCode();
        }

        /// <summary>
        /// Creates a deep copy of this instance
        /// </summary>
        /// <returns>Cloned instance of this class</returns>
        public override object Clone()
        {
            // The copy constructor clones the attributes and NumBLs.
            return new TokenOpns(this);
        }
    }
}

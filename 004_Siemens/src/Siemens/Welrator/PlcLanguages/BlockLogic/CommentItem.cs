/*
 * Holds one block or line comment token and converts it between XML and source text. The text sits
 * in Value, the dictionary id in RefNumber, and the leading blanks and line breaks in NumBLs and
 * NumCRs. ParseXML reads a "BC" or "LC" element's attributes and advances the reader past it.
 * GetXml writes the same attributes back, omitting default delimiters and zero counts, and
 * GetSyntacticalText renders the comment as program text. DeleteItems removes the comment's
 * dictionary entry from the compile unit by RefNumber.
 */
using System;
using System.Xml;

using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.ProDiagSv.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using System.Globalization;
using System.Text;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Helper;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Class for handling comment tokens.
    /// A comment token is for example "(*my comment*)".
    /// </summary>
    internal class CommentItem : TokenBase, ICommentItem
    {
        /// <summary>
        /// Stored only through the constructor and CommentPosition; no shown method reads it
        /// otherwise.
        /// </summary>
        int m_CommentPos;
        /// <summary>
        /// Becomes true only when ParseXML finds a DispName attribute; no shown code resets it.
        /// </summary>
        bool m_UpdateComment = false;
        /// <summary>
        /// Shared by BCStart and LC, so setting either one changes what the other returns. Null
        /// means each property falls back to its own default.
        /// </summary>
        string m_StartDelimiter;
        string m_EndDelimiter;

        /// <summary>
        /// The defaults are also compared in GetXml so that default delimiters are not written out.
        /// </summary>
        const string m_DefaultBCStart = "(*";
        const string m_DefaultBCEnd = "*)";
        const string m_DefaultLC = "//";

        /// <summary>
        /// ID for the comment dictionary
        /// </summary>
        public int DictID
        {
            get
            {
                return RefNumber;
            }
            set
            {
                RefNumber = value;
            }
        }

        /// <summary>
        /// Position of comment in program
        /// </summary>
        public int CommentPosition
        {
            get
            {
                return m_CommentPos;
            }
            set
            {
                m_CommentPos = value;
            }
        }

        /// <summary>
        /// Content of comment
        /// </summary>
        public string CommentString
        {
            get
            {
                return Value;
            }
            set
            {
                Value = value;
            }
        }

        /// <summary>
        /// Delimiter for starting a block comment
        /// </summary>
        public string BCStart
        {
            get
            {
                // A null start delimiter falls back to "(*" here, while LC reads the same null as
                // "//".
                if (m_StartDelimiter == null)
                    return m_DefaultBCStart;
                return m_StartDelimiter;
            }
            set
            {
                m_StartDelimiter = value;
            }
        }

        /// <summary>
        /// Delimiter for an end block comment
        /// </summary>
        public string BCEnd
        {
            get
            {
                if (m_EndDelimiter == null)
                    return m_DefaultBCEnd;
                return m_EndDelimiter;
            }
            set
            {
                m_EndDelimiter = value;
            }
        }

        /// <summary>
        /// Delimiter for a line comment
        /// </summary>
        public string LC
        {
            get
            {
                if (m_StartDelimiter == null)
                    return m_DefaultLC;
                return m_StartDelimiter;
            }
            set
            {
                m_StartDelimiter = value;
            }
        }

        /// <summary>
        /// Whether the comment text was read from the XML and should be updated
        /// </summary>
        public bool UpdateComment
        {
            get
            {
                return m_UpdateComment;
            }
        }

        /// <summary>
        /// Constructor of CommentItem
        /// </summary>
        /// <param name="dictID">ID for the comment dictionary</param>
        /// <param name="comment">Comment string</param>
        /// <param name="commentPos">Position of comment in the program</param>
        /// <param name="numBls">Number of blanks before start marker</param>
        /// <param name="numCrs">Number of line breaks (\n) before start marker</param>
        /// <param name="commentType">Type of comment token</param>
        /// <param name="uid">uId of token</param>
        public CommentItem(int dictID, string comment, int commentPos, int numBls, int numCrs,
                            TokenType commentType, int uid)
        {
            RefNumber = dictID;
            Value = comment;
            m_CommentPos = commentPos;
            NumCRs = numCrs;
            NumBLs = numBls;
            Type = commentType;
            UId = uid;

            // Token types other than Comment and LC get node type Unknown, which makes GetXml
            // throw.
            if ((commentType == TokenType.Comment) || (commentType == TokenType.LC))
            {
                TokenNodeType = commentType == TokenType.Comment ?
                    XmlTokenNodeType.Comment : XmlTokenNodeType.LC;
            }
            else
            {
                TokenNodeType = XmlTokenNodeType.Unknown;
            }
        }

        /// <summary>
        /// Constructor of CommentItem, needed for deserialization
        /// </summary>
        public CommentItem()
        {
        }

        /// <summary>
        /// DeleteItems
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <param name="unit">The unit.</param>
        internal override void DeleteItems(IIdentManager identManager, ICompileUnit unit)
        {
            // Only the comment's dictionary entry is deleted; the identManager argument is not
            // used.
            unit.DeleteElementComment(RefNumber);
        }

        #region XML Page Interface

        /// <summary>
        /// Constructs a CommentItem object from a given XML stream
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="mnemonic"></param>
        /// <returns>True on success</returns>
        internal override bool ParseXML(XmlReader reader, Mnemonic mnemonic)
        {
            // Missing attributes leave the current values. Non-numeric text makes Convert.ToInt32
            // throw a FormatException.
            if (reader["NumBLs"] != null)
            {
                NumBLs = Convert.ToInt32(reader["NumBLs"], CultureInfo.InvariantCulture);
            }
            if (reader["NumCRs"] != null)
            {
                NumCRs = Convert.ToInt32(reader["NumCRs"], CultureInfo.InvariantCulture);
            }
            if (reader["UId"] != null)
            {
                UId = Convert.ToInt32(reader["UId"], CultureInfo.InvariantCulture);
            }

            if (reader["TokenProperty"] != null)
                TokenProp = (TokenProperty) Enum.Parse(typeof(TokenProperty), reader["TokenProperty"], true);

            switch (reader.Name)
            {
                case "BC":
                case "LC":
                    // LC is read before BCStart, and both write the shared start field, so a
                    // BCStart attribute overrides an LC attribute on the same element.
                    if (reader["LC"] != null)
                        LC = reader["LC"];
                    if (reader["BCStart"] != null)
                        BCStart = reader["BCStart"];
                    if (reader["BCEnd"] != null)
                        BCEnd = reader["BCEnd"];

                    if (reader.Name =="BC")
                    {
                        TokenNodeType = XmlTokenNodeType.Comment;
                        Type = TokenType.Comment;
                    }
                    else
                    {
                        TokenNodeType = XmlTokenNodeType.LC;
                        Type = TokenType.LC;
                    }

                    // GetXml always writes DispName, so any element it produced sets UpdateComment
                    // when read back.
                    if (reader["DispName"] != null)
                    {
                        // update comments
                        m_UpdateComment = true;
                        Value = reader["DispName"];
                    }
                    if (reader["DictId"] != null)
                        RefNumber = Convert.ToInt32(reader["DictId"], CultureInfo.InvariantCulture);
                    // Moves the reader off this element to the next content node, so the caller
                    // continues with the following token.
                    reader.Read();
                    reader.MoveToContent();

                    break;

                default:
                    // Only "BC" and "LC" elements are comment tokens; any other element name
                    // aborts the parse.
                    throw new XmlException("Not a valid Token: " + reader.Name);
            }
            return true;
        }

        /// <summary>
        /// Returns comment in XML format.
        /// </summary>
        /// <param name="writer">XmlWriter to be used</param>
        /// <returns>True if success</returns>
        internal override bool GetXml(XmlWriter writer)
        {
            // Only Comment and LC node types can be written; a token constructed with another type
            // throws here.
            switch (TokenNodeType)
            {
                case XmlTokenNodeType.Comment:
                case XmlTokenNodeType.LC:
                    if (TokenNodeType == XmlTokenNodeType.Comment)
                    {
                        writer.WriteStartElement("BC");
                        if (BCStart != m_DefaultBCStart)
                        {
                            writer.WriteAttributeString("BCStart", BCStart);
                        }
                        if (BCEnd != m_DefaultBCEnd)
                        {
                            writer.WriteAttributeString("BCEnd", BCEnd);
                        }
                    }
                    else
                    {
                        writer.WriteStartElement("LC");
                        if (LC != m_DefaultLC)
                        {
                            writer.WriteAttributeString("LC", LC);
                        }
                    }
                    // Zero counts are omitted; ParseXML then leaves NumBLs and NumCRs at their
                    // defaults, so zero survives the round trip if the defaults are zero.
                    if (NumBLs > 0)
                    {
                        writer.WriteAttributeString("NumBLs", NumBLs.ToString(CultureInfo.InvariantCulture));
                    }
                    if (NumCRs > 0)
                    {
                        writer.WriteAttributeString("NumCRs", NumCRs.ToString(CultureInfo.InvariantCulture));
                    }

                    writer.WriteAttributeString("DispName", Value);

                    // A zero dictionary id and a zero UId are treated as absent and are not
                    // written.
                    if (RefNumber != 0)
                    {
                        writer.WriteAttributeString("DictId", RefNumber.ToString(CultureInfo.InvariantCulture));
                    }
                    if (UId != 0)
                    {
                        writer.WriteAttributeString("UId", UId.ToString(CultureInfo.InvariantCulture));
                    }

                    writer.WriteEndElement();
                    break;
                default:
                    throw new XmlException("Not a comment TokenNodeType!");
            }
            return true;
        }

        /// <summary>
        /// Appends the block command's syntax to the string builder.
        /// </summary>
        /// <param name="builder">StringBuilder where new symbols are appended.</param>
        internal void GetSyntacticalText(StringBuilder builder)
        {
            // Each line break counted before the comment is emitted first, as a "\n".
            for (int i = 0; i < NumCRs; i++)
            {
                builder.Append("\n");
            }

            string startMarker=null;
            string endMarker=null;

            if (TokenNodeType == XmlTokenNodeType.Comment)
            {
                startMarker = BCStart;
                endMarker = BCEnd;
            }
            else
            {
                startMarker = LC;
                // A line comment has no end marker; its text runs to the end of the line.
                endMarker = "";
            }

            // The format "{0,N}" right-aligns the start marker in a field NumBLs wide, so the
            // marker's length counts toward the blanks. With NumBLs 4 and "(*" the output is two
            // spaces then "(*". With NumBLs 0 or 1 no blank appears.
            builder.Append(string.Format(CultureInfo.InvariantCulture, "{0," + NumBLs + "}", startMarker));
            builder.Append(CommentString);
            builder.Append(endMarker);
        }

        #endregion
    }
}

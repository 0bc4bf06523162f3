/*
 * Holds one node of a tree of block-logic tokens and moves that tree between an XML form, a
 * source-text form and the cross-reference data of a compile unit. ParseXML reads the attributes
 * that every element shares, then switches on the element name to set the node kind and builds
 * child tokens recursively, with NewToken choosing CommentItem for comment elements. GetXml writes
 * the same tree back, and GetSyntacticalText renders it as text, resolving operand references
 * through an ident manager. DeleteItems walks the tree to remove cross-reference locations and
 * element comments. All node kinds share one child list that stays null for leaf kinds, and
 * ParseXML expects the reader to sit on the element's start tag and leaves it on the next content
 * node.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainModel.Access;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.IdentBaseTypes;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.IdentFromTypeFactory;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The debugger view shows the text, the token type and whether a child list exists, which
    /// tells leaf tokens apart from container nodes.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Value = {Value}, Type = {Type}, HasInnerElements = {m_ContainedElements!=null}")]
    public class TokenBase
    {
        #region Constants

        /// <summary>
        /// Attribute that carries RefNumber for OpdAccess and CallInfo elements; ParseXML reads it
        /// from every element, so any element that has it sets RefNumber.
        /// </summary>
        private const string c_XmlRefId = "RefId";
        #endregion

        #region Properties

		/// <summary>
		/// Count of leading spaces: GetSyntacticalText uses it to widen a right-aligned format, and
		/// GetXml writes it only when it is above zero, so zero is the same as the attribute being
		/// absent.
		/// </summary>
		internal int NumBLs { get; set; }

        /// <summary>
        /// Number of "\n" characters GetSyntacticalText emits before this token's text, whatever
        /// the node kind; it is serialized only when it is above zero.
        /// </summary>
        internal int NumCRs { get; set; }

		/// <summary>
		/// For Token elements this decides which attribute GetXml writes (Op, Kw, or Type plus
		/// DispName), and IsComment judges comment tokens by it alone.
		/// </summary>
		internal TokenType Type { get; set; }

		/// <summary>
		/// Set by ParseXML from the element name; it picks the element GetXml writes and the branch
		/// GetSyntacticalText renders.
		/// </summary>
		internal XmlTokenNodeType TokenNodeType { get; set; }


		/// <summary>
		/// Zero stands for "no UId": it is written only when nonzero, and DeleteItems touches
		/// cross-references only for nonzero values.
		/// </summary>
		internal int UId { get; set; }

		/// <summary>
		/// Starts as an empty string, although ParseXML can assign the raw result of an attribute
		/// lookup to it.
		/// </summary>
		string _value = "";
		internal string Value { get { return _value; } set { _value = value; } }

		/// <summary>
		/// EDITABLE is the default and is never written; any other value is written as its integer,
		/// which Enum.Parse reads back because it accepts numeric strings as well as names.
		/// </summary>
		TokenProperty _tokenProperty = TokenProperty.EDITABLE;
		internal TokenProperty TokenProp { get { return _tokenProperty; } set { _tokenProperty = value; } }

        /// <summary>
        /// Child tokens in document order; null means the node was parsed as a leaf, while several
        /// container cases create an empty list even for empty elements.
        /// </summary>
        List<TokenBase> m_ContainedElements;
        /// <summary>
        /// The getter hands out a new array from ToArray, so callers cannot add or remove children
        /// through it, and it returns null when there is no list.
        /// </summary>
        internal TokenBase[] InnerElements 
        { 
            get 
            {
                if (m_ContainedElements == null)
                {
                    return null; 
                }
                return m_ContainedElements.ToArray(); 
            }
			set
			{
                // The setter creates the list on first use and replaces its whole content; the
                // assigned array must not be null because List.AddRange rejects null.
                if (m_ContainedElements == null)
                {
                    m_ContainedElements = new List<TokenBase>();
                }
                m_ContainedElements.Clear();
                m_ContainedElements.AddRange(value);
			}
        }

        /// <summary>
        /// The meaning depends on the node kind: the ident reference (RefId) for OpdAccess and
        /// CallInfo, the DictId for BC/LC comments, FPNum for ParaExpression, and a fixed 1 for
        /// template parameters; zero means "no reference".
        /// </summary>
        internal int RefNumber { get; set; }

		/// <summary>
		/// Becomes true only when ParseXML finds comment tokens between a label's operand and its
		/// colon.
		/// </summary>
		internal bool ContainsComments { get; private set; }

        #endregion

        #region XML Elements of Templates

        /// <summary>
        /// The template fields are filled only from a TemplateParameter element, and which pair is
        /// set depends on Type (type, cardinality, operation or compiler).
        /// </summary>
        internal string TemplateCompiler { get; set; }

        internal ISplSwType TemplateTypeValue { get; set; }

        internal string TemplateTypeName { get; set; }

        /// <summary>
        /// Filled with byte.Parse, so a cardinality text outside 0..255 throws an OverflowException
        /// during parsing.
        /// </summary>
        internal byte TemplateCardinalityValue { get; set; }

        internal string TemplateCardinalityName { get; set; }

        internal string TemplateOperationName { get; set; }

        internal string TemplateOperationValue { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Removes this token's traces from the cross-reference data and the compile unit, then
        /// repeats the work for every child, so calling it on a statement clears the whole subtree.
        /// </summary>
        internal virtual void DeleteItems(IIdentManager identManager, ICompileUnit unit, bool keepComments)
        {
			if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }


            // Only operand accesses and call infos that carry a UId own a cross-reference
            // location; the location is keyed by the compile unit's RefID together with this UId.
            if (UId != 0 && (TokenNodeType == XmlTokenNodeType.OPDACCESS || TokenNodeType == XmlTokenNodeType.CALLINFO))
            {
                // A RefNumber of zero means no ident is referenced, so there is no location to
                // delete; comment tokens are excluded because their RefNumber is a comment
                // dictionary id.
                if (RefNumber != 0 && !IsComment())
                {
                    // delete the location information in XRef.

					CrossRefLocation refLocation = new CrossRefLocation();
                    refLocation.NetId = unit.RefID;
                    refLocation.UId = UId;
                    identManager.DeleteLocation(refLocation,RefNumber);
                }
            }

            // Comment tokens store their dictionary id in RefNumber, and the unit's comment entry
            // with that id is removed unless the caller asked to keep comments.
            if (keepComments == false && IsComment() && RefNumber > 0)
            {
                unit.DeleteElementComment(RefNumber);
            }

            // InnerElements builds a fresh array on each read, so the recursion runs over a copy
            // and is not disturbed if a child changes the list.
            if (InnerElements != null && InnerElements.Length > 0)
            {
                foreach (var innerElem in InnerElements)
                {
                    innerElem.DeleteItems(identManager, unit, keepComments);
                }
            }
        }

        /// <summary>
        /// The short form deletes comments as well, because keepComments is false.
        /// </summary>
        internal virtual void DeleteItems(IIdentManager identManager, ICompileUnit unit)
        {
            this.DeleteItems(identManager, unit, false);
        }

        /// <summary>
        /// Construction of new tokens while deserialization.
        /// </summary>
        /// <param name="name">Name that describes token type</param>
        /// <returns>New instance of token with special behaviour for the given type. In all other cases a default token</returns>
        internal TokenBase NewToken(string name)
        {
            // Only "BC" and "LC" produce a CommentItem; every other element name, known or not,
            // gets a plain TokenBase whose kind ParseXML then sets from the element.
            switch (name)
            {
                case "BC":
                case "LC":
                    return new CommentItem();
            }
            return new TokenBase();
        }

        /// <summary>
        /// Generates the serialized BlockLogic (XML based).
        /// </summary>
        /// <param name="writer">The XmlWriter.</param>
        internal virtual bool GetXml(XmlWriter writer)
        {
            // Node kinds without a case here, such as STATEMENT, BC and LC, write nothing in this
            // base version and still return true.
            switch (this.TokenNodeType)
            {
				case XmlTokenNodeType.USERTOKEN:
					// A user token always writes Type and DispName, because ParseXML needs both to
					// rebuild it.
					writer.WriteStartElement("UserToken");
					if (this.TokenProp != TokenProperty.EDITABLE) writer.WriteAttributeString("TokenProperty", ((int) this.TokenProp).ToString());
					if (NumBLs > 0) writer.WriteAttributeString("NumBLs", this.NumBLs.ToString());
                    if (NumCRs > 0) writer.WriteAttributeString("NumCRs", this.NumCRs.ToString());
					if (this.UId != 0) writer.WriteAttributeString("UId", this.UId.ToString());
					writer.WriteAttributeString("Type", this.Type.ToString());
					writer.WriteAttributeString("DispName", this.Value);
					writer.WriteEndElement();
					break;
                case XmlTokenNodeType.TOKEN:
                    writer.WriteStartElement("Token");
					if (this.TokenProp != TokenProperty.EDITABLE) writer.WriteAttributeString("TokenProperty", ((int) this.TokenProp).ToString());
					if (NumBLs > 0) writer.WriteAttributeString("NumBLs", this.NumBLs.ToString());
					if (NumCRs > 0) writer.WriteAttributeString("NumCRs", this.NumCRs.ToString());
					if (this.UId != 0) writer.WriteAttributeString("UId", this.UId.ToString());

					// Operations and keywords are stored in ISO spelling: an IEC mnemonic is
					// looked up and, if it is known, its ISO text is written into Value, so the
					// token keeps the ISO text after serialization; unknown text stays unchanged.
					if (Type == TokenType.OPERATION || Type == TokenType.KEYWORD)
					{
						AwlOperator operation = AwlTables.GetInstance(Mnemonic.IEC).MnemonicToEnum(this.Value);
						if (operation != AwlOperator.Invalid)
						{
							this.Value = AwlTables.GetInstance(Mnemonic.ISO).OperatorString(operation);
						}
					}

					// Op and Kw hold only the operator text; ParseXML also accepts an integer
					// there and turns it into text for the requested mnemonic.
					switch (this.Type)
					{
						case TokenType.OPERATION:
							writer.WriteAttributeString("Op", this.Value);
							break;
						case TokenType.KEYWORD:
							writer.WriteAttributeString("Kw", this.Value);
							break;
						default:
							writer.WriteAttributeString("Type", this.Type.ToString());
							writer.WriteAttributeString("DispName", this.Value);
							break;
					}
					writer.WriteEndElement();
                    break;
                case XmlTokenNodeType.OPDACCESS:
                    writer.WriteStartElement("OpdAccess"); 
    				if (this.TokenProp != TokenProperty.EDITABLE) writer.WriteAttributeString("TokenProperty", ((int) this.TokenProp).ToString());
					if (NumBLs > 0) writer.WriteAttributeString("NumBLs", this.NumBLs.ToString());
					if (NumCRs > 0) writer.WriteAttributeString("NumCRs", this.NumCRs.ToString());
					// RefId is always written, even as 0, and DispName only when RefId is 0, which
					// matches ParseXML keeping DispName only for unresolved operands.
					writer.WriteAttributeString(c_XmlRefId, this.RefNumber.ToString());
					if (RefNumber == 0) writer.WriteAttributeString("DispName", this.Value);  
                    if (this.UId != 0) writer.WriteAttributeString("UId", this.UId.ToString());
                    if (m_ContainedElements != null)
                    {
                        foreach (TokenBase token in m_ContainedElements)
                        {
                            // A false from any child stops the writing at once and is passed up to
                            // the caller.
                            if (token.GetXml(writer) == false)
                            {
                                return false;
                            }
                        }
                    }
                    writer.WriteEndElement();
                    break;
                // An IdentInformation element holds the ident's child tokens, and only UId is
                // written as its own attribute.
                case XmlTokenNodeType.IDENT_INFORMATION:
                    writer.WriteStartElement("IdentInformation");
                    if (this.UId != 0) writer.WriteAttributeString("UId", this.UId.ToString());
                    foreach (TokenBase token in m_ContainedElements)
                    {
                        if (token.GetXml(writer) == false)
                        {
                            return false;
                        }
                    }
                    writer.WriteEndElement();
                    break;
                case XmlTokenNodeType.LABEL:
                    // A label is written as its children in order: the operand, any comments and
                    // the colon token.
                    writer.WriteStartElement("Label");
					if (this.TokenProp != TokenProperty.EDITABLE) writer.WriteAttributeString("TokenProperty", ((int) this.TokenProp).ToString());
					if (this.UId != 0) writer.WriteAttributeString("UId", this.UId.ToString());
                    foreach (TokenBase token in m_ContainedElements)
                    {
                        token.GetXml(writer);
                    }
                    writer.WriteEndElement();
                    break;
                case XmlTokenNodeType.CALLINFO:
                    writer.WriteStartElement("CallInfo");
					if (this.TokenProp != TokenProperty.EDITABLE) writer.WriteAttributeString("TokenProperty", ((int) this.TokenProp).ToString());
					if (NumBLs > 0) writer.WriteAttributeString("NumBLs", this.NumBLs.ToString());
					if (NumCRs > 0) writer.WriteAttributeString("NumCRs", this.NumCRs.ToString());
                    if (this.UId != 0) writer.WriteAttributeString("UId", this.UId.ToString());
                    writer.WriteAttributeString(c_XmlRefId, this.RefNumber.ToString());
                    if (m_ContainedElements != null)
                    {
                        foreach (TokenBase token in m_ContainedElements)
                        {
                            if (token.GetXml(writer) == false)
                            {
                                return false;
                            }
                        }
                    }
                    writer.WriteEndElement();
                    break;
                case XmlTokenNodeType.PARAEXPR:
					writer.WriteStartElement("ParaExpression");
					if (this.TokenProp != TokenProperty.EDITABLE) writer.WriteAttributeString("TokenProperty", ((int) this.TokenProp).ToString());
                    // ParaExpression stores RefNumber under FPNum instead of RefId, and ParseXML
                    // reads it back with Int32.Parse, so the attribute is always written.
                    writer.WriteAttributeString("FPNum", this.RefNumber.ToString());
					if (this.UId != 0) writer.WriteAttributeString("UId", this.UId.ToString());
					if (!string.IsNullOrEmpty(Value))
					{
						writer.WriteAttributeString("DispName", this.Value);
					}
                    if (m_ContainedElements != null)
                    {
                        foreach (TokenBase token in m_ContainedElements)
                        {
                            token.GetXml(writer);
                        }
                    }
                    writer.WriteEndElement();
                    break;
                case XmlTokenNodeType.TEMPLET:
                    writer.WriteStartElement("TemplateParameter");
					if (this.TokenProp != TokenProperty.EDITABLE) writer.WriteAttributeString("TokenProperty", ((int) this.TokenProp).ToString());
                    // Type picks which stored pair is written as Name/Value; the compiler variant
                    // uses fixed Type and Name texts. A type template needs a non-null
                    // TemplateTypeValue, since its Name is read.
                    if (this.Type == TokenType.TEMPLET_TYPE)
                    {
                        writer.WriteAttributeString("Type", "Type");
                        writer.WriteAttributeString("Name", this.TemplateTypeName);
                        writer.WriteAttributeString("Value", this.TemplateTypeValue.Name);
                    }
                    else if (this.Type == TokenType.TEMPLET_CARDINALITY)
                    {
                        writer.WriteAttributeString("Type", "Cardinality");
                        writer.WriteAttributeString("Name", this.TemplateCardinalityName);
                        writer.WriteAttributeString("Value", this.TemplateCardinalityValue.ToString());
                    }
                    else if (this.Type == TokenType.TEMPLET_OPERATION)
                    {
                        writer.WriteAttributeString("Type", "Operation");
                        writer.WriteAttributeString("Name", this.TemplateOperationName);
                        writer.WriteAttributeString("Value", this.TemplateOperationValue);
                    }
                    else if (this.Type == TokenType.TEMPLET_COMPILER)
                    {
                        writer.WriteAttributeString("Type", "PRIVATE_COMPILER");
                        writer.WriteAttributeString("Name", "compiler_type");
                        writer.WriteAttributeString("Value", this.TemplateCompiler);
                    }
                    writer.WriteEndElement();
                    break;
            }
            return true;
        }

		/// <summary>
		/// Only user-defined tokens read in IEC mnemonic have their display name passed through the
		/// keyword conversion; all other names come back unchanged.
		/// </summary>
		static string CheckDisplayName(string name, TokenType Type, Mnemonic mnemonic)
        {
            if (Type == TokenType.USER_DEFINED && mnemonic == Mnemonic.IEC)
            {
				return ParserUtilities.ChangeMnemonicKeyword(Mnemonic.IEC, name);
            }
            return name;
        }

        /// <summary>
        /// This function parse the recieved XML file and forms the BlockLogic elements respectively.
        /// </summary>
        /// <param name="reader">The XmlReader</param>
        /// <param name="mnemonic">The mnemonic</param>
        internal virtual bool ParseXML(XmlReader reader, Mnemonic mnemonic)
        {
            #region Reader attributes

            // These attributes are read for every element before the switch; Convert.ToInt32
            // throws a FormatException for non-numeric text.
            if (reader["NumBLs"] != null)
            {
                this.NumBLs = Convert.ToInt32(reader["NumBLs"]);
            }
            if (reader["NumCRs"] != null)
            {
                this.NumCRs = Convert.ToInt32(reader["NumCRs"]);
            }
            if (reader["UId"] != null)
            {
                this.UId = Convert.ToInt32(reader["UId"]);
            }
			if (reader["TokenProperty"] != null)
            {
				this.TokenProp = (TokenProperty)Enum.Parse(typeof(TokenProperty), reader["TokenProperty"], true);
            }
            if (reader[c_XmlRefId] != null)
            {
                this.RefNumber = Convert.ToInt32(reader[c_XmlRefId]);
            }
            #endregion

            // The element name is saved because the cases move the reader; the final check uses it
            // to recognise and consume this element's own end tag.
            string nodeName = reader.Name;

            switch (reader.Name)
            {
				case "UserToken":
					this.TokenNodeType = XmlTokenNodeType.USERTOKEN;
					// Enum.Parse is case-insensitive here and throws if the Type attribute is
					// missing or does not name a TokenType.
					this.Type = (TokenType)Enum.Parse(typeof(TokenType), reader["Type"], true);
					this.Value = CheckDisplayName(reader["DispName"], this.Type, mnemonic);
					// Read followed by MoveToContent moves past the start tag and any whitespace,
					// so the reader ends on the next element or end tag.
					reader.Read();
					reader.MoveToContent();
					break;

                // A statement collects children until the first end tag, which is taken to be its
                // own; the common check at the end then consumes that tag.
                case "Statement":
                    this.TokenNodeType = XmlTokenNodeType.STATEMENT;
                    reader.Read();
                    reader.MoveToContent();
                    this.m_ContainedElements = new List<TokenBase>();
                    while (!reader.EOF)
                    {
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            break;
                        }
                        TokenBase innerElement = NewToken(reader.Name);
                        if (!innerElement.ParseXML(reader, mnemonic))
                        {
                            // A child that fails to parse turns into an XmlException whose message
                            // holds the outer XML of the node the reader is on at that moment.
                            throw new System.Xml.XmlException("Xml not in correct form: " + reader.ReadOuterXml());                            
                        }
                        this.m_ContainedElements.Add(innerElement);
                    }
                    break;
				case "Token":
					this.TokenNodeType = XmlTokenNodeType.TOKEN;
					// Kw is checked first, then Op, then DispName. A Kw or Op made only of digits
					// is cast to an AwlOperator and replaced by that operator's text in the
					// requested mnemonic, while other text is kept as it is.
					if (reader["Kw"] != null)  
					{
						this.Value = reader["Kw"];
						int operatorNumber;
						if (Int32.TryParse(this.Value, out operatorNumber))
						{
							this.Value = AwlTables.GetInstance(mnemonic).OperatorString((AwlOperator)operatorNumber);
						}
						this.Type = TokenType.KEYWORD;
                    }
					else if (reader["Op"] != null)
					{
						this.Value = reader["Op"];
						int operatorNumber;
						if (Int32.TryParse(this.Value, out operatorNumber))
						{
							this.Value = AwlTables.GetInstance(mnemonic).OperatorString((AwlOperator)operatorNumber);
						}
						this.Type = TokenType.OPERATION;
					}
                    else if (reader["DispName"] != null)
                    {
                        // The DispName form needs a Type attribute as well; a Token that has none
                        // of the three attributes keeps the default Type and an empty Value.
                        this.Type = (TokenType)Enum.Parse(typeof(TokenType), reader["Type"], true);
						this.Value = CheckDisplayName(reader["DispName"], this.Type, mnemonic);
                    }
                    reader.Read();
                    reader.MoveToContent();
                    break;
                case "OpdAccess":
                    this.TokenNodeType = XmlTokenNodeType.OPDACCESS;
					// RefNumber was already read from RefId above, so a display name is kept only
					// for operands that reference no ident, matching what GetXml writes.
					if (this.RefNumber == 0 && reader["DispName"] != null)
					{
						this.Value = reader["DispName"];
					}
                    reader.Read();
                    reader.MoveToContent();
					// An operand may hold one IdentInformation child; once it is parsed, the
					// reader must stand on an end tag (the operand's own), otherwise parsing
					// fails.
					if (reader.Name == "IdentInformation")
					{
						TokenBase innerElement = new TokenBase();
						if (!innerElement.ParseXML(reader, mnemonic))
						{
							return false;
						}
						this.m_ContainedElements = new List<TokenBase>();
						this.m_ContainedElements.Add(innerElement);
						if (reader.NodeType != XmlNodeType.EndElement)
						{
							return false;
						}
					}
                    break;

                case "IdentInformation":
                    this.TokenNodeType = XmlTokenNodeType.IDENT_INFORMATION;
                    // An empty IdentInformation still gets an empty list, so later code can
                    // enumerate it.
                    if (reader.IsEmptyElement)
                    {
                        this.m_ContainedElements = new List<TokenBase>();
                        reader.Read();
                        reader.MoveToContent();
                    }
                    else
                    {
                        reader.Read();
                        reader.MoveToContent();
						this.m_ContainedElements = new List<TokenBase>();
						// Children are read until the IdentInformation end tag; reaching the end
						// of the input first counts as malformed and returns false.
						while ((reader.Name != "IdentInformation" || reader.NodeType != XmlNodeType.EndElement) && !reader.EOF)
						{
							TokenBase innerElement = new TokenBase();
							if (!innerElement.ParseXML(reader, mnemonic))
							{
								return false;
							}
							this.m_ContainedElements.Add(innerElement);
						}
						if (reader.EOF)
						{
							return false;
						}
						if (reader.NodeType != XmlNodeType.EndElement)
						{
							return false;
						}
					}
					break;

                case "Label":
                    this.TokenNodeType = XmlTokenNodeType.LABEL;
                    reader.Read();
                    reader.MoveToContent();
                    // A label must start with an OpdAccess that holds the label name; anything
                    // else returns false.
                    if (reader.Name != "OpdAccess")
                    {
                        return false;
                    }
                    TokenBase label = new TokenBase();
                    label.ParseXML(reader, mnemonic);

                    if (m_ContainedElements == null)
                    {
                        m_ContainedElements = new List<TokenBase>();
                    }
                    m_ContainedElements.Add(label);

                    // Any number of comments may follow the operand: elements whose Type attribute
                    // is CommentBlock or LineComment become plain tokens, BC/LC elements become
                    // CommentItem, and the first other node ends the loop.
                    while (true)
                    {
						TokenBase tk = null;
                        if (reader["Type"] == "CommentBlock" || reader["Type"] == "LineComment")
                        {
                            tk = new TokenBase();
                        }
                        if (reader.Name == "BC" || reader.Name == "LC")
                        {
                            tk = new CommentItem();
                        }
                        if (tk == null)
                        {
                            break;
                        }
						ContainsComments = true;

                        tk.ParseXML(reader, mnemonic);
                        m_ContainedElements.Add(tk);
                    }

                    // The next token must be the colon, given either as a keyword or as a display
                    // name, and after it the reader must be on the Label end tag.
                    if (reader["Kw"] != ":" && reader["DispName"] != ":")
                    {
                        return false;
                    }
                    TokenBase point = new TokenBase();
                    point.ParseXML(reader, mnemonic);
                    m_ContainedElements.Add(point);

                    if (reader.NodeType != XmlNodeType.EndElement)
                    {
                        return false;
                    }
                    break;
                case "BC":
                case "LC":
                    // The element name decides both the node kind and Type, so IsComment is true
                    // for either comment form.
                    if (reader.Name == "BC")
                    {
                        this.TokenNodeType = XmlTokenNodeType.BC;
						this.Type = TokenType.COMMENTBLOCK;
                    }
                    else
                    {
                        this.TokenNodeType = XmlTokenNodeType.LC;
						this.Type = TokenType.COMMENTLINE;
                    }

                    this.Value = reader["DispName"];

                    int dictId;
                    // A missing or non-numeric DictId leaves dictId at 0 because TryParse sets its
                    // out value to zero on failure, so such a comment has no dictionary entry.
                    Int32.TryParse(reader["DictId"], out dictId);
                    RefNumber = dictId;

                    reader.Read();
                    reader.MoveToContent();
                    break;
                case "CallInfo":
                    this.TokenNodeType = XmlTokenNodeType.CALLINFO;
                    if (reader[c_XmlRefId] != null)
                    {
                        this.RefNumber = Convert.ToInt32(reader[c_XmlRefId]);
                    }

                    // An empty CallInfo keeps a null child list, which GetSyntacticalTextCallInfo
                    // and GetXml both accept.
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                        reader.MoveToContent();
                    }
                    else
                    {
                        reader.Read();
                        reader.MoveToContent();
                        this.m_ContainedElements = new List<TokenBase>();
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                break;
                            }
                            TokenBase innerElement = NewToken(reader.Name);
                            if (!innerElement.ParseXML(reader, mnemonic))
                            {
                                throw new System.Xml.XmlException("Xml not in correct form: " + reader.ReadOuterXml());
                            }
                            m_ContainedElements.Add(innerElement);
                        }
                        // This extra Read moves past the CallInfo end tag itself, so the common
                        // end-tag check below does not find it again.
                        reader.Read();
                        reader.MoveToContent();
                    }
                    break;
                case "ParaExpression":
                    this.TokenNodeType = XmlTokenNodeType.PARAEXPR;
					this.Type = TokenType.PARAEXPR_RESULT;
                    // FPNum is required; Int32.Parse throws if it is missing or not a number.
                    this.RefNumber = Int32.Parse(reader["FPNum"]);
                    this.Value = reader["DispName"];
                    this.m_ContainedElements = new List<TokenBase>();
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                        reader.MoveToContent();
                    }
                    else
                    {
                        reader.Read();
                        reader.MoveToContent();
                        while (!reader.EOF)
                        {
                            // The loop ends only at the ParaExpression end tag; any other node,
                            // including a stray end tag, is given to a new child token.
                            if (reader.Name == "ParaExpression" && reader.NodeType == XmlNodeType.EndElement)
                            {
                                break;
                            }
                            TokenBase innerElement = NewToken(reader.Name);
                            if (!innerElement.ParseXML(reader, mnemonic))
                            {
                                return false;
                            }
                            m_ContainedElements.Add(innerElement);
                        }
                        reader.Read();
                        reader.MoveToContent();
                    }
                    break;
                case "TemplateParameter":
                    this.TokenNodeType = XmlTokenNodeType.TEMPLET;
                    // Template parameters always get RefNumber 1, which is nonzero.
                    this.RefNumber = 1;

                    // An unrecognised Type text leaves this.Type unchanged, so none of the
                    // template fields below are filled.
                    string templetType = reader["Type"];
                    if (templetType == "Type")
                    {
                        this.Type = TokenType.TEMPLET_TYPE;
                    }
                    else if (templetType == "Cardinality")
                    {
                        this.Type = TokenType.TEMPLET_CARDINALITY;
                    }
                    else if (templetType == "Operation")
                    {
                        this.Type = TokenType.TEMPLET_OPERATION;
                    }
                    else if (templetType == "PRIVATE_COMPILER")
                    {
                        this.Type = TokenType.TEMPLET_COMPILER;
                    }

                    if (this.Type == TokenType.TEMPLET_TYPE)
                    {
                        this.TemplateTypeName = reader["Name"];
                        string value = reader["Value"];
                        // The parser's result is nullable; null is treated as INVALID, and an
                        // INVALID result for the text LTIME_OF_DAY, in any letter case, is mapped
                        // to TypeClass.LTIME_OF_DAY before the type object is built.
                        var operandType = OperandTypeParser.ParseOperandType(reader["Value"]);
                        if (operandType == null)
                        {
                            operandType = TypeClass.INVALID;
                        }
                        if(operandType == TypeClass.INVALID && value.ToUpperInvariant() == "LTIME_OF_DAY")
                        {
                            operandType = TypeClass.LTIME_OF_DAY;
                        }
                        // The compatibility factory builds the type from the resolved class, the
                        // number 0 and the raw attribute text.
                        this.TemplateTypeValue = SplTypes.GetCompatibilityWrapperFactory().CreateType(operandType.Value, 0,reader["Value"]);
                    }
                    else if (this.Type == TokenType.TEMPLET_CARDINALITY)
                    {
                        this.TemplateCardinalityName = reader["Name"];
                        this.TemplateCardinalityValue = byte.Parse(reader["Value"]);
                    }
                    else if (this.Type == TokenType.TEMPLET_OPERATION)
                    {
                        this.TemplateOperationName = reader["Name"];
                        this.TemplateOperationValue = reader["Value"];
                    }
                    else if (this.Type == TokenType.TEMPLET_COMPILER)
                    {
                        this.TemplateCompiler = reader["Value"];
                    }

                    reader.Read();
                    reader.MoveToContent();
                    break;

                // Unknown elements are only stepped into; their content is not read into this
                // token.
                default:
                    reader.Read();
                    reader.MoveToContent();
                    break;
            }

            // Check for end of the current element.
            if (nodeName == reader.Name && reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
                reader.MoveToContent();
            }
            return true;
        }


        #endregion

        #region Get Text respresentation of Token and its inner component

        /// <summary>
        /// Appends this token and its subtree as source text; the result is always true, and
        /// operands with a reference need identManager to resolve their names.
        /// </summary>
        internal bool GetSyntacticalText(StringBuilder builder, bool absoluteIdent, IIdentManager identManager, Mnemonic mnemonic)
        {
            for (int i = 0; i < NumCRs; i++)
            {
                builder.Append("\n");
            }
            switch (this.TokenNodeType)
            {
                case XmlTokenNodeType.STATEMENT:
                    if (m_ContainedElements != null)
                    {
                        foreach (TokenBase token in m_ContainedElements)
                        {
                            token.GetSyntacticalText(builder, absoluteIdent, identManager, mnemonic);
                        }
                    }
                    break;
                case XmlTokenNodeType.USERTOKEN:
					// "{0,N}" right-aligns Value in N characters, and with N = NumBLs +
					// Value.Length this adds exactly NumBLs spaces; for example NumBLs 3 and Value
					// "L" give "{0,4}", which renders "   L".
					builder.Append(String.Format("{0," + (NumBLs + Value.Length).ToString() + "}", Value));
					break;
				case XmlTokenNodeType.TOKEN:
					builder.Append(String.Format("{0," + (NumBLs + Value.Length).ToString() + "}", Value));
                    break;
                case XmlTokenNodeType.OPDACCESS:
                    // An operand with children (its IdentInformation) is rendered from those
                    // children, and the reference is used only when there are none.
                    if (m_ContainedElements != null)
                    {
                        foreach (TokenBase token in m_ContainedElements)
                        {
                            token.GetSyntacticalText(builder, absoluteIdent, identManager, mnemonic);
                        }
                    }
                    else
                    {
                        string identString;
                        // An operand with no children and a reference is rebuilt from its ident
                        // reference, using the spelling of the requested mnemonic, so a renamed
                        // ident shows its current name. Without a reference the stored name is used.
                        if (this.RefNumber == 0)
                        {
                            identString = this.Value;
                        }
                        else
                        {
                            // Without a match for RefNumber, what Get returns is passed on
                            // unchecked to the string utilities.
                            IIdent ident = identManager.Get(this.RefNumber);
                            identString = StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(ident);
                        }
						builder.Append(String.Format("{0," + (NumBLs + identString.Length).ToString() + "}", identString));
                    }
                    break;

                case XmlTokenNodeType.IDENT_INFORMATION:
                case XmlTokenNodeType.LABEL:

                    // Identifier information and labels are the plain concatenation of their
                    // children, so a label renders as operand, comments and colon in that order.
                    foreach (TokenBase token in m_ContainedElements)
                    {
                        token.GetSyntacticalText(builder, absoluteIdent, identManager, mnemonic);
                    }
                    break;

                case XmlTokenNodeType.BC:
                case XmlTokenNodeType.LC:
                    {
                        string prefix;
                        string suffix;
                        // A block comment becomes "(*text*)" and a line comment "//text", with
                        // NumBLs spaces before the prefix; for example NumBLs 1 and a block
                        // comment "x" give " (*x*)".
                        if (this.TokenNodeType == XmlTokenNodeType.BC)
                        {
                            prefix = "(*";
                            suffix = "*)";
                        }
                        else
                        {
                            prefix = "//";
                            suffix = "";
                        }
						builder.Append(String.Format("{0," + (NumBLs + prefix.Length).ToString() + "}", prefix));
                        builder.Append(this.Value);
                        builder.Append(suffix);                        
                        break;
                    }
                case XmlTokenNodeType.PARAEXPR:
                    foreach (TokenBase token in m_ContainedElements)
                    {
                        token.GetSyntacticalText(builder, absoluteIdent, identManager, mnemonic);
                    }
                    break;
                case XmlTokenNodeType.TEMPLET:
                    // StringBuilder.Append(object) uses the type object's ToString, and NumBLs is
                    // not applied here.
                    builder.Append(this.TemplateTypeValue);
                    break;
                case XmlTokenNodeType.CALLINFO:
                    // Call info builds its own parameter list and, unlike tokens, gets no NumBLs
                    // padding.
                    GetSyntacticalTextCallInfo(builder, identManager);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Renders a call's templates and parameters as "{Name:='Value', ...}(Formal:=actual, ...)"
        /// followed by any collected comments. For example, a type template T with value Int
        /// followed by a parameter IN whose operand displays as a gives "{T:='Int'}(IN:=a)".
        /// </summary>
        private void GetSyntacticalTextCallInfo(StringBuilder builder, IIdentManager identManager)
        {
            if (m_ContainedElements == null || m_ContainedElements.Count == 0)
            {
                return;
            }
            // firstParameter really records whether "(" has been written, and inParenthesis
            // whether a "{" is open.
            bool firstParameter = false;
            bool inParenthesis = false;
            // Comment texts from the parameters are gathered behind "//" and written at the end,
            // and only if some text was added.
            string appendix = "//";
            foreach (TokenBase currToken in m_ContainedElements)
            {
                // The templates are written in curly braces
                if (currToken.TokenNodeType == XmlTokenNodeType.TEMPLET)
                {
                    string templetString = null;
                    // A type pair is used before an operation pair; cardinality and compiler
                    // templates produce no text, and a set TemplateTypeName needs a non-null
                    // TemplateTypeValue.
                    if (currToken.TemplateTypeName != null && currToken.TemplateTypeValue.Name != null)
                    {
                        templetString = currToken.TemplateTypeName + ":=" + "'" + currToken.TemplateTypeValue.Name + "'";
                    }
                    else if (currToken.TemplateOperationName != null && currToken.TemplateOperationValue != null)
                    {
                        templetString = currToken.TemplateOperationName + ":=" + "'" + currToken.TemplateOperationValue + "'";
                    }
                    if (templetString != null)
                    {
                        if (!inParenthesis)
                        {
                            builder.Append("{");
                            inParenthesis = true;
                        }
                        else
                        {
                            builder.Append(", ");
                        }
                        builder.Append(templetString);
                    }
                }
                if (currToken.TokenNodeType == XmlTokenNodeType.PARAEXPR)
                {
                    // A parameter closes any open template brace first, so templates that appear
                    // between parameters open a new brace group.
                    if (inParenthesis)
                    {
                        builder.Append("}");
                        inParenthesis = false;
                    }
                    if (!firstParameter)
                    {
                        builder.Append("(");
                        firstParameter = true;
                    }
                    else
                    {
                        builder.Append(", ");
                    }
                    // The parameter's Value is its formal name, taken from DispName during
                    // parsing.
                    builder.Append(currToken.Value);
                    bool parameterProcessed = false;
                    // All comments inside the parameter are gathered, but only the first operand
                    // whose ident resolves is written as ":=actual"; operands that do not resolve
                    // are skipped.
                    foreach (TokenBase innerToken in currToken.m_ContainedElements)
                    {
                        if (innerToken is CommentItem)
                        {
                            appendix += (innerToken as CommentItem).CommentString;
                        }
                        else if (innerToken.TokenNodeType == XmlTokenNodeType.OPDACCESS && parameterProcessed == false)
                        {
                            IIdent ident = identManager.Get(innerToken.RefNumber);
                            if (ident != null)
                            {
                                builder.Append(":=");
                                builder.Append(ident.Display());
                                parameterProcessed = true;
                            }
                        }
                    }
                }
            }
            if (inParenthesis)
            {
                builder.Append("}");
            }
            if (firstParameter == true)
            {
                builder.Append(")");
            }

            // An unchanged appendix means there was no comment text, so nothing is added after the
            // call.
            if (appendix != "//")
            {
                builder.Append(appendix);
            }            
        }

        #endregion
        
        /// <summary>
        /// Comment status comes from Type alone, so a BC/LC token or any token parsed with Type
        /// COMMENTLINE or COMMENTBLOCK counts, whatever its node kind.
        /// </summary>
        internal virtual bool IsComment()
        {
			if (Type == TokenType.COMMENTLINE || Type == TokenType.COMMENTBLOCK)
			{
				return true;
			}
			return false;
        }
    }
}

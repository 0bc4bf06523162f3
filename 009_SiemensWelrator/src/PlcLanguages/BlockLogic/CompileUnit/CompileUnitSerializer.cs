/*
 * Converts a compile unit's network logic between three XML forms: an external form with nested
 * Ident and Dict elements, the internal form stored on the compile unit with RefId, UId and DictId
 * attributes, and a schema-validated exchange form handled per language (AWL, KOP/FUP, BRIVOBEX,
 * Graph). GetInternalXml and SetAndValidateExternalXml stream external XML through
 * External2InternalXml, which registers idents and element comments with the block's ident manager
 * and comment list. WriteExternalXml and GetExternalXml stream the other way through
 * Internal2ExternalXml and its per-language element writers. ExportXml and SetAndValidateEOMXml
 * hand the compile unit to language-specific exporters and importers, with the static
 * GeneralOpns.Block set while they run. All state is reached through the ICompileUnitForSerializer
 * given to the constructor; the serializer keeps no other field.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.IO;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOL;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Documents;
using Siemens.Welrator.Lang.Blocks.DOL.Openness;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.NamedValueTypes.DOL;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.LAD;
using Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling;
using Siemens.Welrator.PlcLanguages.CUReplicatorServices;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit
{
	/// <summary>
	/// This class is used to serialize the compile unit text. The format of the Xml is:
	/// 
	/// &lt;CompileUnit RefID="4" UId="1" Lang="KOP"&gt;
	///    &lt;Title&gt;
	///        &lt;Ident ...........&gt; -> this block contains the title of the ccompileunit
	///           &lt;Ident ........ /&gt; -> ident on the 1st part of the title text
	///       &lt;/Ident&gt;
	///    &lt;/Title&gt;
	/// &lt;/CompileUnit&gt; -> one compile unit
	/// 
	/// </summary>
	internal class CompileUnitSerializer
	{
		/// <summary>
		/// Every block, ident manager, comment and XML access goes through this object; it is
		/// checked for null once in the constructor, so the properties below never test it again.
		/// </summary>
		private readonly ICompileUnitForSerializer m_CompileUnitForSerializer;
		/// <summary>
		/// Element and attribute names shared by the import and export passes; changing one changes
		/// the format that both directions read and write.
		/// </summary>
		private const string s_XmlDictNode = "Dict";
		private const string s_XmlDictId = "DictId";
		private const string s_XmlDictionaryEntryNode = "DictionaryEntry";
		private const string s_XmlLanguage = "Language";
		private const string s_XmlDisplay = "DisplayName";
		private const string s_XmlIdentNode = "Ident";
		private const string s_XmlRefId = "RefId";
		private const string s_XmlUId = "UId";
		/// <summary>
		/// Dropped from every element during External2InternalXml, so it never reaches the internal
		/// XML.
		/// </summary>
		private const string s_XmlAdditionalCompileSymbol = "AddSId";
		/// <summary>
		/// Name of the namespace declaration attribute; WriteXmlNodeTypeElement skips it so only
		/// the writer emits namespace declarations, and CheckNameSpaceOpns names it in its
		/// missing-attribute message.
		/// </summary>
		private const string s_XmlNamespace = "xmlns";

		/// <summary>
		/// The serializer needs a reference to the compile unit that it is allowed to call certain functions.
		///</summary>
		public CompileUnitSerializer(ICompileUnitForSerializer compileUnitForSerializer)
		{
			if (compileUnitForSerializer == null)
			{
				throw new ArgumentNullException("compileUnitForSerializer");
			}

			this.m_CompileUnitForSerializer = compileUnitForSerializer;
		}

		#region Attributes

		/// <summary>
		/// The block of the compile unit
		/// </summary>
		private IBlock Parent
		{
			get
			{
				return this.CompileUnitForSerializer.Parent;
			}
		}


		/// <summary>
		/// Cast to the internal ident manager interface, which provides XmlExportImport, Get and
		/// Register used below; a parent whose ident manager does not implement it throws
		/// InvalidCastException at first use.
		/// </summary>
		private Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager IdentManager
		{
			get
			{
				return (Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager) this.Parent.IdentManager;
			}
		}


		private int RefID
		{
			get
			{
				return this.CompileUnitForSerializer.RefID;
			}
		}


		private ProgrammingLanguage ProgrammingLanguage
		{
			get
			{
				return this.CompileUnitForSerializer.ProgrammingLanguage;
			}
		}

		/// <summary>
		/// Reached through CoreObject, so it needs a compile unit with a core object; comment
		/// cultures are registered in this context.
		/// </summary>
		private ICoreContext CoreContext
		{
			get
			{
				return this.CoreObject.Context;
			}
		}

		private ICompileUnitForSerializer CompileUnitForSerializer
		{
			get
			{
				return m_CompileUnitForSerializer;
			}
		}

		#region ICompileUnitForSerializer mapping

		private bool IsEmpty
		{
			get
			{
				return this.CompileUnitForSerializer.IsEmpty;
			}
		}


		private ElementComments ElementComments
		{
			get
			{
				return CompileUnitForSerializer.ElementComments;
			}
		}


		private ICoreObject CoreObject
		{
			get
			{
				return this.CompileUnitForSerializer.CoreObject;
			}
		}


		private XmlReader XmlReader
		{
			get
			{
				return this.CompileUnitForSerializer.XmlReader;
			}
		}


		/// <summary>
		/// Write-only: setting it replaces the compile unit's stored internal XML, as
		/// SetAndValidateExternalXml does.
		/// </summary>
		private string Xml
		{
			set
			{
				this.CompileUnitForSerializer.Xml = value;
			}
		}

		#endregion


		#endregion

		#region Methods

		/// <summary>
		/// Convert the external XML to the internal XML.
		/// </summary>
		/// <param name="reader">the external XML</param>
		/// <param name="writer">the internal XML (to file or to string)</param>
		/// <param name="uIdOffset">the UId offset - to allow disjunct UId's</param>
		/// <param name="maxUId">the maximum uId found during the processing of the XML</param>
		/// <param name="updateInfos">List of the info for update the control system with the compile unit</param>
		/// <param name="flags">The ImportExportFlags</param>
		private void External2InternalXml(XmlReader reader, XmlWriter writer, int uIdOffset, out int maxUId, out IList<OperandUpdateInfo> updateInfos, ImportExportFlags flags)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// Resolves each Ident element into a RefId/UId pair for the current network
			// (this.RefID), applying the caller's UId offset.
			IIdentManagerExportImport identManagerXmlExportImport = IdentManager.XmlExportImport;

			// maxUId is taken from raw UId values, before the offset is added, and stays 0 when no
			// element carries a UId.
			maxUId = 0;
			updateInfos = new List<OperandUpdateInfo>();

			// Emptiness of the node read in the previous iteration; used only to decide whether an
			// STLBuiltIn closes the element that encloses it.
			bool lastNodeIsEmptyElement = false;
			// Operator mnemonics in "Op" attributes are mapped with the international mnemonic
			// table, whatever mnemonic the user has set.
			AwlTables awlTables = AwlTables.GetInstance(Mnemonic.International);

			// Version of the enclosing FlgNet, parsed from its Version attribute; once set it
			// stays for the rest of the stream, and null means the pre-14 migration below applies.
			Version version = null;
			while (reader.Read())
			{
				int uId;

				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						int refId;
						// An Ident element is not copied. Its subtree is consumed and replaced by
						// RefId and UId attributes on the element whose start tag is still open,
						// so an Ident must come before any text or child element of its parent, or
						// the writer rejects the attributes.
						if (reader.Name == s_XmlIdentNode)
						{
							XmlReader subReader = reader.ReadSubtree();
							identManagerXmlExportImport.GetIdentRefIdUidForXml(subReader, this.RefID, uIdOffset, out refId, out uId, out OperandUpdateInfo? updateInfo, flags);
							// An update info reported by several idents is collected once.
							if (updateInfo != null && (!updateInfos.Contains(updateInfo.Value)))
							{
								updateInfos.Add(updateInfo.Value);
							}

							// Closing the subtree reader leaves the outer reader on the Ident's
							// last node, so the next Read continues after the Ident and its end
							// tag is never written.
							subReader.Close();

							writer.WriteAttributeString(s_XmlRefId, refId.ToString());
							writer.WriteAttributeString(s_XmlUId, uId.ToString());

							// After resolution the RefId must name an existing ident; otherwise
							// the import stops with the compile unit title in the message.
							var ident = IdentManager.Get(refId);
							if (ident == null)
							{
								throw new BlockLogicException((this.GetTitle() ?? string.Empty) + ": No ident created");
							}

							// For an AWL multi-instance ident with a cross-reference operation,
							// the call location (network RefID, call UId) is also recorded on the
							// instance's data type ident, which is created when the interface
							// access has none yet.
							if (ProgrammingLanguage == ProgrammingLanguage.AWL && SyntaxCheck.IsIdentMultiInstance(ident))
							{
								var iop = (IInterfaceAccess)ident;

								CrossRefLocation? xrefLoc = Compiler.IdentInfo.GetXRefLocationFromIdent(iop, this.RefID, uId);
								if (xrefLoc != null && xrefLoc.Value.OperationId != 0)
								{
									int netId = this.RefID;
									int uidCall = uId;
									var xrefLocUid = Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.CallInfo.GetXRefLocation(uidCall, netId);


									if (iop.DataTypeReference == null)
									{
										string typeName = iop.Type.Name;

										// Strips one pair of surrounding quotes, e.g. "\"T\""
										// becomes "T"; a bare "\"\"" stays as it is because its
										// length is not above 2.
										if (typeName.StartsWith("\"") && typeName.EndsWith("\"") && typeName.Length > 2)
										{
											typeName = typeName.Substring(1, typeName.Length - 2);
										}

										var dtid = this.Parent.IdentManager.IdentFactory.CreateIdent(xrefLocUid, typeName);

										// A created ident that is not a type operand is not kept
										// as the reference, and the location just given to it is
										// removed again.
										var typeOperand = dtid as ITypeOperand;
										if (typeOperand != null)
										{
											iop.DataTypeReference = typeOperand;
										}
										else
										{
											dtid.DeleteLocation(xrefLocUid.NetId, xrefLocUid.UId);
										}
									}
									else
									{
										iop.DataTypeReference.AddLocation(xrefLocUid);
									}
								}
							}
						}
						else if (reader.Name == s_XmlDictNode)
						{
							// Steps from the Dict start tag to its first entry.
							// DeserializeElementComment reads all entries and leaves the reader on
							// the Dict end tag, which the next Read passes over unwritten; the new
							// comment's id becomes a DictId attribute on the enclosing element.
							reader.Read();
							reader.MoveToContent();
							int dictId;
							this.DeserializeElementComment(reader, out dictId);
							writer.WriteAttributeString(s_XmlDictId, dictId.ToString());
						}
						else
						{
							// Read here only for maxUId; the attribute loop below writes the value
							// with the offset added, e.g. UId="5" with offset 100 is written as
							// 105 while maxUId sees 5.
							if (reader[s_XmlUId] != null)
							{
								uId = int.Parse(reader[s_XmlUId]);
								if (uId > maxUId)
								{
									maxUId = uId;
								}
							}

							// For internal use with multiInstances only
							if (reader.Name != "STLBuiltIn")
							{
								// STLBuiltIn's own tag is never written, so its attributes merge
								// into the enclosing OpdAccess or CallInfo start tag; this undoes
								// the wrapping done by WriteXmlNodeTypeElementSTL.
								writer.WriteStartElement(reader.Name);
							}

							if (string.Equals(reader.Name, "FlgNet", StringComparison.InvariantCultureIgnoreCase))
							{
								string strVersion = reader["Version"];
								if (!string.IsNullOrEmpty(strVersion))
								{
									version = new Version(strVersion);
								}
							}

							// An empty OREF element in a network older than version 14, or in one
							// without a FlgNet version, gets RefId="0" before its own attributes
							// are copied.
							if (reader.IsEmptyElement)
							{
								// Migration from version 13 to 14
								if (version == null || version.Major < 14)
								{
									if (string.Equals(reader.Name, "OREF", StringComparison.InvariantCultureIgnoreCase))
									{
										writer.WriteAttributeString(s_XmlRefId, "0");
									}
								}
							}

							if (reader.HasAttributes)
							{
								// Set by Type="PartialKeyword" and consumed by the next DispName
								// attribute of the same element, so the mnemonic change happens
								// only when Type comes before DispName in attribute order.
								bool nextRight = false;
								while (reader.MoveToNextAttribute())
								{
									if (reader.Name == s_XmlUId)
									{
										uId = int.Parse(reader.Value);
										uId = uId + uIdOffset;
										writer.WriteAttributeString(reader.Name, uId.ToString());
									}
									else if (nextRight && reader.Name == "DispName")
									{
										writer.WriteAttributeString(reader.Name, ParserUtilities.ChangeMnemonicKeyword(Mnemonic.International, reader.Value));
										nextRight = false;
									}
									else if (reader.Name == s_XmlAdditionalCompileSymbol)
									{
										//ignore the additional symbol
									}
									else
									{
										if ((reader.Name == "Type") && (reader.Value == "PartialKeyword"))
										{
											nextRight = true;
										}
										if (reader.Name == "Op")
										{
											// Special handling for operators           
											AwlOperator direcOperator = awlTables.MnemonicToEnum(reader.Value);
											// An unknown mnemonic stays as an Op attribute; a
											// known one is replaced by its numeric keyword (Kw)
											// and the table's display string (DispName), so Op no
											// longer appears.
											if (direcOperator == AwlOperator.Unknown)
											{
												writer.WriteAttributeString(reader.Name, reader.Value);
											}
											else
											{
												writer.WriteAttributeString("Kw", ((int)direcOperator).ToString());
												writer.WriteAttributeString("DispName", awlTables.OperatorString(direcOperator));
											}
										}
										else
										{
											writer.WriteAttributeString(reader.Name, reader.Value);
										}
									}
								}

								// Returns from the attributes to the element, so Name and
								// IsEmptyElement below describe the element again.
								reader.MoveToElement();
							}

							// if it's an internal STLBuiltIn and the last node is empty, then we need an endelement to finish the "access" and "call"
							if ((reader.Name == "STLBuiltIn" && lastNodeIsEmptyElement)
								|| (reader.Name != "STLBuiltIn" && reader.IsEmptyElement))
							{
								writer.WriteEndElement();
							}
						}
						break;
					case XmlNodeType.Text:
						writer.WriteString(reader.Value);
						break;
					case XmlNodeType.CDATA:
						writer.WriteCData(reader.Value);
						break;
					case XmlNodeType.Comment:
						writer.WriteComment(reader.Value);
						break;
					case XmlNodeType.EntityReference:
						writer.WriteEntityRef(reader.Name);
						break;
					case XmlNodeType.EndElement:
						// Closes whatever the writer has open; the end tags of Ident and Dict
						// never arrive here because the reads above already stepped past them.
						writer.WriteEndElement();
						break;
					// Entity ends and the XML declaration are dropped; node types without a case,
					// such as whitespace and processing instructions, are not copied either.
					case XmlNodeType.EndEntity:
					case XmlNodeType.XmlDeclaration:
						break;
				}

				// Taken after the switch, so for an Ident or Dict it describes the node the reader
				// was left on, not the start tag.
				lastNodeIsEmptyElement = reader.IsEmptyElement;
			}
			// Runs once after the whole stream, cleaning the locations of every ident of this
			// network (see the comment on that method).
			DeleteEmptyXRefLocations(this.Parent, this.RefID, this.ProgrammingLanguage);
		}

		private void DeserializeElementComment(XmlReader reader, out int dictId)
		{
			// Stays 0 when AddCulture does not accept the first entry's culture.
			dictId = 0;
			// The first entry creates the comment with its text and each further entry adds a
			// translation to it; new CultureInfo throws for a Language value that is not a known
			// culture name.
			CultureInfo culture = CommentUtilities.AddCulture(this.CoreContext, new CultureInfo(reader[s_XmlLanguage]));
			if (culture != null)
			{
				// ReadElementContentAsString consumes the whole entry and moves to the next node,
				// so the loop below sees the next entry or the Dict end tag, which ends the loop.
				string displayValue = reader.ReadElementContentAsString() ?? string.Empty;
				dictId = this.AddElementComment(displayValue, culture, false);
			}
			while (reader.NodeType == XmlNodeType.Element)
			{
				culture = CommentUtilities.AddCulture(this.CoreContext, new CultureInfo(reader[s_XmlLanguage]));
				string displayValue = reader.ReadElementContentAsString();

				if (displayValue == null)
				{
					displayValue = string.Empty;
				}

				this.AddTranslationToComment(dictId, culture, displayValue);
			}
		}

		private void AddTranslationToComment(int dictId, CultureInfo culture, string translation)
		{
			ICoreText text = null;
			try
			{
				// dictId is 1-based, as returned by AddElementComment; e.g. id 3 is
				// ElementComments[2].
				text = this.ElementComments[dictId - 1];
				text[culture] = translation;
			}
			catch
			{
				if (text != null)
				{
					text.Delete();
				}
				throw;
			}
		}

		private void SerializeElementComment(XmlWriter writer, int dictId)
		{
			// An id past the end of the list, or an empty slot, writes nothing, so the element
			// carries no Dict in the output.
			if (dictId > this.ElementComments.Count) 
				return;

			var dictOut = this.ElementComments[dictId - 1];
			if (dictOut == null) 
				return;

			writer.WriteStartElement(s_XmlDictNode);
			// One DictionaryEntry per culture, with the culture name in Language and the
			// translation as element text; this is the shape DeserializeElementComment reads back.
			foreach (CultureInfo culture in dictOut.GetAllCultures())
			{
				writer.WriteStartElement(s_XmlDictionaryEntryNode);
				writer.WriteAttributeString(s_XmlLanguage, culture.Name);
				writer.WriteString(dictOut[culture]);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		// AWL/BRIVOBEX/Graph store an XRefLocation in every IIdent
		// The location is written as IdentHolder with the own LocationId for each location
		// To be able to get an update of an op in CompileUnitForSerializer.ReferencedIdentHasBeenUpdated,
		// the XRefLocation must be the last to be stored. That means, we store all ids first and write then the xml.
		// So we must cleanup the XRefLocation for the ids in the networks
		private static void DeleteEmptyXRefLocations(IBlock block, int refId, ProgrammingLanguage language)
		{
			// Each ident of the network is looked up again by RefId so that locations are cleaned
			// on the ident the manager holds; RefIds that no longer resolve are skipped.
			foreach (IIdent ident in block.IdentManager.GetIdentsOfNetwork(refId))
			{
				IIdent baseIdent = block.IdentManager.Get(ident.RefId);
				if (baseIdent != null)
				{
					baseIdent.CleanLocations();
					// For AWL, a block-interface ident also cleans its type operand, which the
					// multi-instance handling in External2InternalXml may have given locations.
					if (language == ProgrammingLanguage.AWL)
					{
						var blockInterfaceInfo = baseIdent as IBlockInterfaceInfo;
						if (blockInterfaceInfo != null && blockInterfaceInfo.TypeOperandRefId != 0)
						{
							IIdent typeOp = block.IdentManager.Get(blockInterfaceInfo.TypeOperandRefId);
							if (typeOp != null)
							{
								typeOp.CleanLocations();
							}
						}
					}
				}
			}
		}


		private string GetTitle()
		{
			return this.CompileUnitForSerializer.Title;
		}


		/// <summary>
		/// The returned id is 1-based (see AddTranslationToComment); trigger is passed through
		/// unchanged and every call in this class passes false.
		/// </summary>
		private int AddElementComment(string elementComment, CultureInfo culture, bool trigger)
		{
			return this.CompileUnitForSerializer.AddElementComment(
				elementComment,
				culture,
				trigger);
		}
		/// <summary>
		///Update the values of the RefId for the SymID for symbols in a BRIVOBEX source
		/// </summary>
		/// <param name="s">the internal xml as string</param>
		private string UpdateXmlRefIdForSymIdForBrivobex(string s)
		{
			// Works on the complete internal XML string after the streaming pass and returns it
			// re-serialized through OuterXml.
			XmlDocument internalXml = new SecureXmlDocument();
			Dictionary<string, string> tableSymIdRefId = new Dictionary<string, string>();

			// Load input XML
			internalXml.LoadXml(s);

			XmlElement root = internalXml.DocumentElement;
			if (root == null)
			{
				throw new InvalidOperationException("Root of XmlDocument could not be found in UpdateXmlRefIdForSymIdForBRIVOBEX");
			}
			XmlNamespaceManager ns = new XmlNamespaceManager(internalXml.NameTable);
			// XPath needs a prefix for the root's default namespace, so "ns" is bound to whatever
			// namespace the root carries.
			ns.AddNamespace("ns", internalXml.DocumentElement.NamespaceURI);

			XmlNode symbols = root.SelectSingleNode("/ns:BRIVOBEXSource/ns:Symbols", ns);

			// optimisation: nothing from input XML table
			if (symbols == null)
			{
				return s;
			}

			// Building the table also strips every IdentHolder element from the statements, so
			// none survive into the internal XML.
			XmlNode statements = root.SelectSingleNode("/ns:BRIVOBEXSource/ns:RootStatements", ns);
			GetTableSymIdRefId(statements, tableSymIdRefId);

			XmlNode xnodCurr = root.SelectSingleNode("/ns:BRIVOBEXSource/ns:Symbols", ns);
			XmlNodeList xnodList = xnodCurr.ChildNodes;

			// if the (nested) instruction's refId is absent
			// in the toSaveSymIdRefId dictionary then the instruction should be deleted
			List<XmlNode> nodeToDelete = new List<XmlNode>();
			// updating of refId           
			foreach (XmlNode xnod in xnodList)
			{
				XmlAttributeCollection xac = xnod.Attributes;
				if (xac != null)
				{
					if (xac["SId"] != null || xac["SymID"] != null)
					{
						// Only symbols with a non-negative RefId are rewritten; a negative one is
						// left untouched, and a RefId that is not an integer makes int.Parse
						// throw.
						if (xac[s_XmlRefId] != null && int.Parse(xac[s_XmlRefId].Value) >= 0)
						{
							// For the table lookup SId takes precedence over SymID.
							string symId = (xac["SId"] == null)? xac["SymID"].Value : xac["SId"].Value;
							string refId;

							if (tableSymIdRefId.TryGetValue(symId, out refId))
							{
								xac[s_XmlRefId].Value = refId;
							}
							else
							{
								// A symbol whose id never appeared as a SyId in the statements is
								// removed; removal is deferred because changing ChildNodes while
								// enumerating it would break the loop.
								nodeToDelete.Add(xnod);
							}
						}
					}
				}
			}

			// delete nested instructions if required
			for (int i = 0; i < nodeToDelete.Count; i++)
			{
				// Reads SymID, or SId when the node carries no SymID.
				string symId = (nodeToDelete[i].Attributes["SymID"] ?? nodeToDelete[i].Attributes["SId"]).Value;
				nodeToDelete[i].ParentNode.RemoveChild(nodeToDelete[i]);

				// Removing an Instruction also removes the sibling symbols whose ParentSymID names
				// it, one level deep; e.g. symbol 4 (an Instruction) and symbol 9 with
				// ParentSymID="4" both disappear.
				if (nodeToDelete[i].Name == "Instruction")
				{
					Func<XmlNode, bool> predicate = n => n.Attributes["ParentSymID"] != null &&
															n.Attributes["ParentSymID"].Value == symId;
					foreach (XmlNode childOfDelNode in symbols.ChildNodes.Cast<XmlNode>().Where(predicate).ToList())
					{
						childOfDelNode.ParentNode.RemoveChild(childOfDelNode);
					}
				}
			}
			return internalXml.OuterXml;
		}

		/// <summary>
		/// It returns the symIdRefIds table containing the symId-refId pair
		/// symid possibly symid of the instructions, elements, or nested ones present in BRIVOBEX source
		/// </summary>
		/// <param name="xnod"> xml node instance</param>
		/// <param name="table">table</param>
		private static void GetTableSymIdRefId(XmlNode xnod, Dictionary<string, string> table)
		{
			// Walks the subtree depth-first; the first RefId seen for a SyId is kept and later
			// duplicates are ignored.
			if (xnod.Attributes["SyId"] != null && xnod.Attributes[s_XmlRefId] != null)
			{
				string symId = xnod.Attributes["SyId"].Value;
				string refId = xnod.Attributes[s_XmlRefId].Value;

				if (!table.ContainsKey(symId))
				{
					table.Add(symId, refId);
				}
			}

			if (xnod.HasChildNodes)
			{
				XmlNode currChild = xnod.FirstChild;
				while (currChild != null)
				{
					GetTableSymIdRefId(currChild, table);
					XmlNode toDel = currChild;
					// The next sibling is taken before the current child may be removed, so
					// removing an IdentHolder does not end the walk; its descendants were already
					// visited by the recursive call.
					currChild = currChild.NextSibling;

					if (toDel.Name == "IdentHolder")
					{
						if (toDel.ParentNode != null)
						{
							toDel.ParentNode.RemoveChild(toDel);
						}
					}
				}
			}
		}

		/// <summary>
		/// Convert the internal XML to the external XML
		/// </summary>
		/// <param name="reader">the internal XML</param>
		/// <param name="writer">the external XML</param>
		private void Internal2ExternalXml(XmlReader reader, XmlWriter writer)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// The ident manager stays in converting mode for the whole conversion and leaves it
			// when the using block is disposed, also on an exception.
			using (this.IdentManager.Register(IdentManagerRegisterMode.Converting))
			{
				// Both tables live for one conversion and are filled by BRIVOBEX elements in
				// document order, so an element can only resolve symbols defined by elements read
				// before it.
				Dictionary<int, int> tableSymIdRefId = new Dictionary<int, int>();
				Dictionary<int, List<int>> tableSymIdRefSymId = new Dictionary<int, List<int>>();
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							{
								// The language is fixed per compile unit, so every element of one
								// document goes through the same writer.
								if (ProgrammingLanguage == ProgrammingLanguage.BRIVOBEX)
								{
									WriteXmlNodeTypeElementBrivobex(reader, writer, tableSymIdRefId, tableSymIdRefSymId);
								}

								else if (ProgrammingLanguage == ProgrammingLanguage.AWL)
								{
									WriteXmlNodeTypeElementSTL(reader, writer);
								}

								else
								{
									WriteXmlNodeTypeElement(reader, writer);
								}
								break;
							}
						case XmlNodeType.Text:
							writer.WriteValue(reader.Value);
							break;
						case XmlNodeType.CDATA:
							writer.WriteCData(reader.Value);
							break;
						case XmlNodeType.ProcessingInstruction:
							// Processing instructions, the XML declaration and a document type are
							// not written to the output, only echoed on the standard error stream;
							// node types without a case, such as whitespace, are dropped.
							Console.Error.Write("<?{0} {1}?>", reader.Name, reader.Value);
							break;
						case XmlNodeType.Comment:
							writer.WriteComment(reader.Value);
							break;
						case XmlNodeType.XmlDeclaration:
							Console.Error.Write("<?xml version='1.0'?>");
							break;
						case XmlNodeType.DocumentType:
							Console.Error.Write("<!DOCTYPE {0} [{1}]", reader.Name, reader.Value);
							break;
						case XmlNodeType.EntityReference:
							writer.WriteEntityRef(reader.Name);
							break;
						case XmlNodeType.EndElement:
							writer.WriteEndElement();
							break;
					}
				}
			}
		}

		/// <summary>
		/// BRIVOBEX element writer. It records symbol-to-RefId and symbol-to-referenced-symbol links
		/// and, where an element carries a SyId, appends IdentHolder elements for every ident that
		/// can be reached from it.
		/// </summary>
		private void WriteXmlNodeTypeElementBrivobex(XmlReader reader, XmlWriter writer, Dictionary<int, int> tableSymIdRefId, Dictionary<int, List<int>> tableSymIdRefSymId)
		{
			// The start tag is written for every element, also one without attributes; such an
			// element keeps uId at 0 and so gets no IdentHolder.
			writer.WriteStartElement(reader.Name);
			int symId = 0;
			int refId = 0;
			int refSymId = 0;
			int dictId = 0;
			int uId = 0;

			if (reader.HasAttributes)
			{
				// The element's own symbol id comes from SId, or from SymID when SId is missing.
				string strSymId = reader.GetAttribute("SId");

				if (strSymId == null)
				{
					strSymId = reader.GetAttribute("SymID");
				}
				string strRefId = reader.GetAttribute(s_XmlRefId);
				string strRefSymId = reader.GetAttribute("SyId");
				string strTypeSymId = reader.GetAttribute("TypeSymID");
				string strInterfaceSymId = reader.GetAttribute("InterfaceSymID");
				//SymID for call instruction parameter with custum datatype in OvSId attribute
				string strOvSymId = reader.GetAttribute("OvSId");
				if (String.IsNullOrEmpty(strInterfaceSymId))
				{
					strInterfaceSymId = reader.GetAttribute("BlockInterfaceSymID");
				}
				string strDiscSymId = reader.GetAttribute("DSId");


				List<int> lstRefIds = null;
				// Only a positive RefId is recorded; Dictionary.Add throws ArgumentException when
				// a second element carries the same symbol id with a RefId.
				if (strSymId != null && strRefId != null)
				{
					symId = int.Parse(strSymId);
					refId = int.Parse(strRefId);
					if (refId > 0)
					{
						tableSymIdRefId.Add(symId, refId);
					}
				}

				// TypeSymID, InterfaceSymID (or BlockInterfaceSymID), OvSId and DSId are each
				// appended to one list of symbols referenced by this element; the list is
				// registered under the element's symbol id on the first hit, so a symbol id seen
				// on two such elements makes Add throw.
				if (strSymId != null && strTypeSymId != null)
				{
					if (symId == 0)
					{
						symId = int.Parse(strSymId);
					}

					int refSymIdOfType = int.Parse(strTypeSymId);

					if (lstRefIds == null)
					{
						lstRefIds = new List<int>();
						lstRefIds.Add(refSymIdOfType);
						tableSymIdRefSymId.Add(symId, lstRefIds);
					}
					else
					{
						lstRefIds.Add(refSymIdOfType);
					}
				}

				if (strSymId != null && strInterfaceSymId != null)
				{
					if (symId == 0)
					{
						symId = int.Parse(strSymId);
					}

					int refSymIdOfInterface = int.Parse(strInterfaceSymId);

					if (lstRefIds == null)
					{
						lstRefIds = new List<int>();
						lstRefIds.Add(refSymIdOfInterface);
						tableSymIdRefSymId.Add(symId, lstRefIds);
					}
					else
					{
						lstRefIds.Add(refSymIdOfInterface);
					}
				}

				if (strSymId != null && strOvSymId != null)
				{
					if (symId == 0)
					{
						symId = int.Parse(strSymId);
					}
					int refSymIdOfOverlayAccess = int.Parse(strOvSymId);
					if (lstRefIds == null)
					{
						lstRefIds = new List<int>();
						lstRefIds.Add(refSymIdOfOverlayAccess);
						tableSymIdRefSymId.Add(symId, lstRefIds);
					}
					else
					{
						lstRefIds.Add(refSymIdOfOverlayAccess);
					}
				}

				if (strSymId != null && strDiscSymId != null)
				{
					if (symId == 0)
					{
						symId = int.Parse(strSymId);
					}

					int refSymIdOfDiscriminator = int.Parse(strDiscSymId);

					if (lstRefIds == null)
					{
						lstRefIds = new List<int>();
						lstRefIds.Add(refSymIdOfDiscriminator);
						tableSymIdRefSymId.Add(symId, lstRefIds);
					}
					else
					{
						lstRefIds.Add(refSymIdOfDiscriminator);
					}
				}

				if (strRefSymId != null)
				{
					refSymId = int.Parse(strRefSymId);
				}

				// An element without its own RefId borrows the RefId of the symbol named by its
				// SyId, provided that symbol was recorded earlier; an unknown SyId leaves refId at
				// 0.
				if (refId == 0 && refSymId != 0)
				{
					tableSymIdRefId.TryGetValue(refSymId, out refId);
				}

				while (reader.MoveToNextAttribute())
				{
					if (reader.Name == s_XmlUId)
					{
						uId = int.Parse(reader.Value);
						if (refId == 0)
						{
							writer.WriteAttributeString(reader.Name, uId.ToString());
						}
						//else: Do not write Id of instruction, the UId will be stored in Ident
					}
					else if (reader.Name == s_XmlDictId)
					{
						// DictId is not copied; it becomes a Dict child below.
						dictId = int.Parse(reader.Value);
					}
					else
					{
						writer.WriteAttributeString(reader.Name, reader.Value);
					}
				}

				reader.MoveToElement();

				if (dictId != 0)
				{
					this.SerializeElementComment(writer, dictId);
				}

				if (refId != 0)
				{
					// The ident XML needs the element's UId, so an element with a RefId but no UId
					// gets neither a UId attribute nor an Ident.
					if (reader.GetAttribute(s_XmlUId) != null)
					{
						IdentManager.XmlExportImport.GetXmlForIdent(writer, refId, this.RefID, uId, ImportExportFlags.None);
					}
				}
			}

			if (reader.IsEmptyElement)
			{
				writer.WriteEndElement();
			}

			// For an empty element the end tag is already written, so its IdentHolder elements
			// become following siblings; for an element with content they become its first
			// children.
			if (uId != 0 && refSymId != 0)
			{
				Dictionary<int, int> dicToSave = new Dictionary<int, int>();

				// The walk starts from the symbol named by SyId, not from the element's own
				// symbol.
				BrivobexIdentHolderWriter(refSymId, tableSymIdRefId, tableSymIdRefSymId, dicToSave);

				foreach (KeyValuePair<int, int> symInterfaceRefPair in dicToSave)
				{
					writer.WriteStartElement("IdentHolder");

					writer.WriteAttributeString("SyId", symInterfaceRefPair.Key.ToString());
					// Every holder's ident is exported with this element's UId and the network
					// RefID.
					IdentManager.XmlExportImport.GetXmlForIdent(writer, symInterfaceRefPair.Value, this.RefID, uId, ImportExportFlags.None);

					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Updates symbol-refId(of inner instruction/variable) pair collection.
		/// This function will be called recursively and update symbol-refId pair collection for nested instructions.
		/// </summary>
		/// <param name="identSyId">SymId of ident such as element/Instruction (BRIVOBEX)</param>
		/// <param name="tableSymIdRefId">Contains symId-refIs pair</param>
		/// <param name="tableSymIdRefSymId">Each symId of element/Instruction has mapping to refsymId(s) present in its child node</param>
		/// <param name="toSaveSymIdRefId">SymId-refId(refSymId) pair collection of all valid idents to be stored in xml</param>
		private static void BrivobexIdentHolderWriter(int identSyId, Dictionary<int, int> tableSymIdRefId, Dictionary<int, List<int>> tableSymIdRefSymId, Dictionary<int, int> toSaveSymIdRefId)
		{
			// Depth-first walk over referenced symbols; a symbol is kept and followed only when it
			// has a recorded RefId. Example: SyId 7 refers to [8, 9]; 8 has RefId 30 and refers to
			// [10], which has RefId 31; 9 has none. The result is {8: 30, 10: 31}, and symbols
			// reachable only through 9 are never visited.
			List<int> refSymIdLstOfLastInstr;
			if (tableSymIdRefSymId.TryGetValue(identSyId, out refSymIdLstOfLastInstr))
			{
				foreach (int refSymIdInLstOfLastInstr in refSymIdLstOfLastInstr)
				{
					int valueRefIdOrZero;
					if (tableSymIdRefId.TryGetValue(refSymIdInLstOfLastInstr, out valueRefIdOrZero))
					{
						// The ContainsKey check also stops the recursion on cyclic references.
						if (!toSaveSymIdRefId.ContainsKey(refSymIdInLstOfLastInstr))
						{
							toSaveSymIdRefId.Add(refSymIdInLstOfLastInstr, valueRefIdOrZero);
							BrivobexIdentHolderWriter(refSymIdInLstOfLastInstr, tableSymIdRefId, tableSymIdRefSymId, toSaveSymIdRefId);
						}
					}
				}
			}
		}

		/// <summary>
		/// Writing the xml node content to external XML
		/// </summary>
		/// <param name="reader">the internal XML</param>
		/// <param name="writer">the external XML</param>
		private void WriteXmlNodeTypeElementSTL(XmlReader reader, XmlWriter writer)
		{
			// An OpdAccess or CallInfo with RefId "0" and a non-empty DispName has no ident: it is
			// written without attributes, and all its attributes, RefId and UId included, move
			// onto an STLBuiltIn child, which External2InternalXml merges back.
			if ((reader.Name == "OpdAccess") || (reader.Name == "CallInfo"))
			{
				string strRefId = reader.GetAttribute(s_XmlRefId);
				string strDispName = reader.GetAttribute("DispName");

				if ((strRefId == "0") && (!String.IsNullOrEmpty(strDispName)))
				{
					writer.WriteStartElement(reader.Name);

					writer.WriteStartElement("STLBuiltIn");

					while (reader.MoveToNextAttribute())
					{
						writer.WriteAttributeString(reader.Name, reader.Value);
					}

					writer.WriteEndElement();

					reader.MoveToElement();
					// For an empty source element the wrapper is closed here; otherwise its
					// children follow the STLBuiltIn and the source end tag closes it.
					if (reader.IsEmptyElement)
					{
						writer.WriteEndElement();
					}
					return;
				}
			}

			WriteXmlNodeTypeElement(reader, writer);
		}

		// Common node type element writing
		private void WriteXmlNodeTypeElement(XmlReader reader, XmlWriter writer)
		{
			// RefId is never copied as an attribute; when non-zero it becomes a nested Ident from
			// the ident manager, and the UId then appears only inside that Ident.
			writer.WriteStartElement(reader.Name);

			string strName = reader.Name;

			if (reader.HasAttributes)
			{
				int refId = 0;
				int dictId = 0;
				int uId = 0;

				// RefId is read before the attribute loop because the UId decision depends on it,
				// whatever the attribute order.
				string strRefId = reader.GetAttribute(s_XmlRefId);

				if (strRefId != null)
				{
					refId = int.Parse(strRefId);
				}

				while (reader.MoveToNextAttribute())
				{
					if (reader.Name == s_XmlUId)
					{
						uId = int.Parse(reader.Value);
					}
					//remove attributes xmlns=""
					if (reader.Name != s_XmlRefId)
					{
						if (reader.Name == s_XmlUId)
						{
							uId = int.Parse(reader.Value);
							if (refId == 0)
							{
								writer.WriteAttributeString(reader.Name, uId.ToString());
							}
							//else: Do not write Id of instruction, the UId will be stored in Ident
						}
						else if (reader.Name == s_XmlDictId)
						{
							dictId = int.Parse(reader.Value);
						}
						else if (reader.Name != s_XmlNamespace)
						{
							writer.WriteAttributeString(reader.Name, reader.Value);
						}
					}
				}

				reader.MoveToElement();

				// Children are emitted in this order: Dict, then Ident, then for Graph AddInfos
				// the text list data, then the element's own content.
				if (dictId != 0)
				{
					this.SerializeElementComment(writer, dictId);
				}

				if (refId != 0)
				{
					this.IdentManager.XmlExportImport.GetXmlForIdent(writer, refId, this.RefID, uId, ImportExportFlags.None);
				}
			}

			// Only AddInfos elements of a SIMATICGRAPH unit get the text list data; the cast
			// requires the parent block to be an ICodeBlock.
			if (strName == "AddInfos" && ProgrammingLanguage == ProgrammingLanguage.SIMATICGRAPH)
			{
				GraphUtilities.GetGraphTextListManager((ICodeBlock)Parent).WriteAdditionalTextlistDataToAddInfosExternalXml(writer);
			}

			if (reader.IsEmptyElement)
			{
				writer.WriteEndElement();
			}
		}

		#region Export OPNS XML

		/// <summary>
		/// Replaces the special characters by XML entities, or the XML entities by the characters on import.
		/// </summary>
		/// <param name="lastComment"></param>
		private static string ReplaceXmlEntities(string lastComment, bool doImport)
		{
			// Order matters in both directions. Export escapes & first, so the entities it
			// produces are not escaped again: "a<b&c" becomes "a&lt;b&amp;c". Import decodes &amp;
			// last, so "&amp;lt;" becomes "&lt;" and not "<".
			StringBuilder result = new StringBuilder(lastComment);
			if(doImport)
			{
				result.Replace(@"&quot;", "\"");
				result.Replace(@"&lt;", "<");
				result.Replace(@"&gt;", ">");
				result.Replace(@"&apos;", "'");
				result.Replace(@"&amp;", "&");
			}
			else
			{
				result.Replace("&", @"&amp;");
				result.Replace("\"", @"&quot;");
				result.Replace("<", @"&lt;");
				result.Replace(">", @"&gt;");
				result.Replace("'", @"&apos;");
			}
			return result.ToString();
		}

		#endregion Export OPNS XML

		#region Export Opns XML

		private string CheckNameSpaceOpns(string rootNodeName, string xmlNameSpace)
		{
			// Maps the root namespace to the resource name of the matching embedded schema by
			// language family and version; an empty namespace, a language outside AWL, BRIVOBEX,
			// KOP/FUP and Graph, or a namespace not listed for the language each raise a
			// UserException, so a returned name is never empty.
			string schemaName = string.Empty;
			if (String.IsNullOrEmpty(xmlNameSpace))
			{
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", new MultilingualText[] { s_XmlNamespace, rootNodeName, string.Empty });
			}

			bool isFound = false;
			// Each language accepts only its own namespace versions, so a document written for
			// another language is rejected here with the namespace error.
			if (ProgrammingLanguage == ProgrammingLanguage.AWL)
			{
				if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/StatementList/v1")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.STL.xsd";
					isFound = true;
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/StatementList/v2")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.STL_v2.xsd";
					isFound = true;
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/StatementList/v3")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.STL_v3.xsd";
					isFound = true;
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/StatementList/v4")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.STL_v4.xsd";
					isFound = true;
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/StatementList/v5")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.STL_v5.xsd";
					isFound = true;
				}
			}
			else if (ProgrammingLanguage == ProgrammingLanguage.BRIVOBEX)
			{
				if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/StructuredText/v1")
				{
					isFound = true;
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.BRIVOBEX.xsd";
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/StructuredText/v2")
				{
					isFound = true;
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.BRIVOBEX_v2.xsd";
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/StructuredText/v3")
				{
					isFound = true;
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.BRIVOBEX_v3.xsd";
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/StructuredText/v4")
				{
					isFound = true;
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.BRIVOBEX_v4.xsd";
				}
			}
			else if (OpnsStaticHelper2.IsKopFup(ProgrammingLanguage))
			{
				if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/FlgNet/v1")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.LADFBD.xsd";
					isFound = true;
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/FlgNet/v2")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.LADFBD_v2.xsd";
					isFound = true;
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/FlgNet/v3")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.LADFBD_v3.xsd";
					isFound = true;
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/FlgNet/v4")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.LADFBD_v4.xsd";
					isFound = true;
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/FlgNet/v5")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.LADFBD_v5.xsd";
					isFound = true;
				}
			}
			// S7TF
			else if (OpnsStaticHelper2.IsGraph(ProgrammingLanguage))
			{
				if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/Graph/v1")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.Graph.xsd";
					isFound = true;
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/Graph/v2")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.Graph_v2.xsd";
					isFound = true;
				}
				else  if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/Graph/v3")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.Graph_v3.xsd";
					isFound = true;
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/Graph/v4")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.Graph_v4.xsd";
					isFound = true;
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/Graph/v5")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.Graph_v5.xsd";
					isFound = true;
				}
				else if (xmlNameSpace == @"http://www.siemens.com/automation/Openness/SW/NetworkSource/Graph/v6")
				{
					schemaName = @"Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.Graph_v6.xsd";
					isFound = true;
				}
			}
			else
			{

				throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedProgrammingLanguage", new MultilingualText[] { OpnsStaticHelper.GetOpnsLanguageName(ProgrammingLanguage) });
			}
			if (isFound == false)
			{
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_NamespaceError", new MultilingualText[] { (MultilingualText)xmlNameSpace });
			}
			return schemaName;
		}

		/// <summary>
		/// Handle the schema validation.
		/// </summary>
		/// <param name="sender">sender </param>
		/// <param name="e">eventargs</param>
		private static void SchemaValidation(object sender, ValidationEventArgs e)
		{
			// Each event the validator reports, of any severity, ends the import with a
			// UserException carrying the validator's message and exception.
			throw new UserException("FeedbackOpenness", "Openness_FeedBack_SchemaValidationError", new MultilingualText[] { (MultilingualText)e.Message }, e.Exception);
		}

		private void OpnsExportStl(XmlWriter writer, CompileUnitExportFlags exportFlags)
		{
			// The dependency object supplies the ident data factory used to build the statement
			// list; a null list means the compile unit cannot be exported consistently.
			CreateDependency opnsDependencyObject = GetNewDependencyObjectOPNS(CompileUnitForSerializer.CompileUnit);
			IStatementDataListEOM statementDataList = this.GetStlEOMCompilerFactory().GetStatementDataListForExport(CompileUnitForSerializer.CompileUnit, opnsDependencyObject.FactoryForIdentData);
			if (statementDataList == null)
			{
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_ExportingNotConsistent");
			}

			StatementListOpns fillStatementListOpns = StatementListOpns.Fill(statementDataList, opnsDependencyObject);
			fillStatementListOpns.Export(writer, exportFlags);
		}

		private void OpnsExportGraph(XmlWriter writer, CompileUnitExportFlags exportFlags)
		{
			// A parent that is not an ICodeBlock writes nothing and raises no error.
			if (Parent is ICodeBlock block)
			{
				var graphDomainModel = DlcLocater().LoadDlc<IGraphDomainModelService>("Siemens.Simatic.PlcLanguages.GraphBlockLogic.GraphDomainModelService").CreateGraphDomainModel(block);
				GraphOpns graphOpns = GraphOpns.Fill(graphDomainModel, Parent.Language);
				GraphOpns.Export(writer, exportFlags, graphOpns, Parent.Language);
			}
		}




		private void OpnsExportLadBfd(XmlWriter writer, CompileUnitExportFlags exportFlags)
		{
			// The compile unit is first read into the FlgNet object model, which is then written
			// as XML.
			FlgNetOpnsImpl flgNetOpnsImple = new FlgNetOpnsImpl();
			flgNetOpnsImple.ImportFromCompileUnit(CompileUnitForSerializer.CompileUnit);
			flgNetOpnsImple.ExportToOpnsXml(writer, exportFlags, CompileUnitForSerializer.CompileUnit.ProgrammingLanguage, true);
		}


		private void OpnsExportBrivobex(XmlWriter writer, CompileUnitExportFlags exportFlags)
		{
			ISCLOpennessSupport support = DlcLocater().LoadDlc<ISCLOpennessSupport>("Siemens.Simatic.PlcLanguages.BrivobexPLL.BRIVOBEXOpenness.BRIVOBEXOpennessSupport");

			//read BRIVOBEX properties and create objects to take to STRUCTUREDTEXT OBJECT
			support.LoadCompileUnit(CompileUnitForSerializer.CompileUnit);
			// The compile unit must be loaded before the tree is built, and Fill reads the tree's
			// root; a new UIdProvider is created for each export.
			support.CreateOpennessTree();
			UIdProvider uIdProvider = new UIdProvider();
			StructuredTextOpns structuredTextOpns = new StructuredTextOpns();
			StructuredTextOpns.Fill(structuredTextOpns, support.Root, uIdProvider);

			// Nothing is written when the BRIVOBEX tree produced no structured items.
			if (structuredTextOpns.StructuredItems != null)
			{
				StructuredTextOpns.Export(writer, exportFlags, structuredTextOpns);
			}
			//only to release object from brivobex compiler
			support.ReleaseCompileUnit();
		}



		#endregion Export Opns XML

		#endregion

		// <summary>
		// Decodes entities in external xml
		// </summary>
		// <param name="external xml as string</param>
		internal static string DecodeXml(string externalXml)
		{
			// Only a string whose first character is & is treated as entity-encoded, and then it
			// is decoded as a whole. The caller must pass a non-empty string. &amp; is decoded
			// last, so "&amp;lt;" becomes "&lt;".
			if (externalXml[0] != '&')
				return externalXml;
			StringBuilder builder = new StringBuilder(externalXml);
			builder.Replace("&lt;", "<");
			builder.Replace("&gt;", ">");
			builder.Replace("&quot;", "\"");;
			builder.Replace("&apos;", "'");
			builder.Replace("&amp;", "&");
			return builder.ToString();
		}

		public string GetInternalXml(string externalXml, int uIdOffset, ImportExportFlags flags)
		{
			// Null or empty input returns an empty string without touching the ident manager.
			if (string.IsNullOrEmpty(externalXml))
			{
				return string.Empty;
			}

			// Set reader settings based on the default of a XmlTextWriter class.
			XmlReaderSettings readerSettings = SecureXmlExtensions.CreateStandardXmlReaderSettings();

			// Convert external XML into internal XML
			externalXml = DecodeXml(externalXml);
			XmlReader reader = XmlReader.Create(new StringReader(externalXml), readerSettings);
			PEStringBuilder sb = new PEStringBuilder(800);
			XmlTextWriter writer = new XmlTextWriter(new PEStringBuilderWriter(sb));
			// No formatting keeps the internal XML free of inserted whitespace.
			writer.Formatting = Formatting.None;
			int maxUId;
			IList<OperandUpdateInfo> updateInfos;
			// maxUId and updateInfos are not used by this method.
			this.External2InternalXml(reader, writer, uIdOffset, out maxUId, out updateInfos, flags);
			// Reader and writer are closed before the builder is read, so everything the writer
			// buffered is in sb.
			reader.Close();
			writer.Close();
			string str = sb.ToString();
			// BRIVOBEX needs the symbol RefId pass after the streaming conversion, because that pass
			// works on the whole document.
			if (this.ProgrammingLanguage == ProgrammingLanguage.BRIVOBEX)
			{
				str = UpdateXmlRefIdForSymIdForBrivobex(str);
			}
			return str;
		}

		/// <summary>
		/// Write the XML of the compile unit as external XML to an external XmlWriter.
		/// </summary>
		/// <param name="writer">The external XmlWriter object to output XML data.</param>
		public void WriteExternalXml(XmlWriter writer)
		{
			if (this.IsEmpty)
			{
				// There's no XML in the element so there's nothing to write out.
				return;
			}

			// Read the internal XML from the compile unit's Xml element.
			XmlReader reader = this.XmlReader;

			// Convert the internal XML into external XML and write the result to the specified writer.
			// First, check whether the writer is an XmlTextWriter, as we need extra processing here.
			XmlTextWriter textWriter = writer as XmlTextWriter;
			Formatting oldTextWriterFormatting = Formatting.None;

			if (textWriter != null)
			{
				// Remember the current formatting so we can restore it later.
				oldTextWriterFormatting = textWriter.Formatting;
				// Turn off any formatting so that no additional white space will be inserted.
				textWriter.Formatting = Formatting.None;
			}

			// Convert the XML, which will write elements, attributes, text etc. to the writer.
			this.Internal2ExternalXml(reader, writer);

			// When the old formatting was None the writer is already in that state, so only other
			// values need restoring; an exception during conversion leaves the formatting at None.
			if (textWriter != null && oldTextWriterFormatting != Formatting.None)
			{
				// Restore the original formatting before returning.
				textWriter.Formatting = oldTextWriterFormatting;
			}
		}

		public void ExportXml(XmlWriter writer, CompileUnitExportFlags exportFlags)
		{
			// GeneralOpns.Block is static state read by the exporters; it is set for this export
			// and cleared afterwards.
			GeneralOpns.Block = Parent;

			using (this.IdentManager.Register(IdentManagerRegisterMode.Exporting))
			{
				if (this.ProgrammingLanguage == ProgrammingLanguage.AWL)
				{
					this.OpnsExportStl(writer, exportFlags);
				}
				else if(OpnsStaticHelper2.IsKopFup(this.ProgrammingLanguage))
				{
					this.OpnsExportLadBfd(writer, exportFlags);
				}
				else if (this.ProgrammingLanguage == ProgrammingLanguage.BRIVOBEX)
				{
					this.OpnsExportBrivobex(writer, exportFlags);
				}

				else if (OpnsStaticHelper2.IsGraph(Parent.Language))
				{
					OpnsExportGraph(writer, exportFlags);
				}

				else
				{
					// Cleared before throwing, because the reset after the using block is not
					// reached on this path.
					GeneralOpns.Block = null;
					throw new NotImplementedException();
				}
			}
			GeneralOpns.Block = null;
		}

		/// <summary>
		/// This function must be called after an external XML was set
		/// and before any other function requests the internal XML.
		/// Converts external XML to internal XML.
		/// </summary>
		public bool SetAndValidateExternalXml(string xml)
		{
			// Returns true in every case; empty input leaves the stored XML unchanged, otherwise
			// it is replaced by the converted form with no UId offset and with TriggerCompilation.
			if (string.IsNullOrEmpty(xml))
			{
				return true;
			}

			this.Xml = this.GetInternalXml(xml, 0, ImportExportFlags.TriggerCompilation);
			return true;
		}

		#region IElementCommentBase

		public string GetXmlOfCommentElement(int dictionaryId)
		{
			// Returns DictionaryEntry elements with no enclosing element, one per culture;
			// Language holds the culture's display name, unlike SerializeElementComment, which
			// writes its Name.
			StringBuilder sb = new StringBuilder(80);

			// dictionaryId is 1-based; an id beyond the list, or an empty slot, gives "".
			if (dictionaryId > this.ElementComments.Count)
			{
				return "";
			}

			ICoreText dictOut = this.ElementComments[dictionaryId - 1];
			if (dictOut == null)
			{
				return "";
			}

			foreach (CultureInfo culture in dictOut.GetAllCultures())
			{
				sb.Append(@"<DictionaryEntry ");
				sb.Append(@"Language=""" + culture.DisplayName + @""" ");
				string value = ReplaceXmlEntities(dictOut[culture],false);
				sb.Append(@"DisplayName=""" + value + @"""");
				sb.Append(@"/>");
			}

			return sb.ToString();
		}

		public int SetXmlOfCommentElement(string xmlComment)
		{
			string language = null;
			string comment = null;
			// Token list from ParserUtilities: a Language token is followed by its value, a
			// DisplayName token by a quoted value whose first and last characters are cut off.
			var parts = ParserUtilities.GetIdentSkzParts(xmlComment);
			var count = parts.Count;

			// -1 is returned when no complete Language/DisplayName pair is found.
			int dictId = -1;
			bool isDirty = false;

			for (int i = 0; i < count; i++)
			{
				if (parts[i].Value == s_XmlLanguage)
				{
					i++;
					language = parts[i].Value;
				}

				if (parts[i].Value == s_XmlDisplay)
				{
					i++;

					comment = parts[i].Value.Substring(1);
					comment = comment.Substring(0, comment.Length - 1);
				}

				if (comment != null && language != null)
				{
					comment = ReplaceXmlEntities(comment, true);
					// Only the first complete pair creates a comment, stored under the invariant
					// culture; later pairs are parsed and then discarded.
					if (dictId == -1)
					{
						dictId = this.AddElementComment(comment, CultureInfo.InvariantCulture, false);
						isDirty = true;
					}

					language = null;
					comment = null;
				}
			}

			if (isDirty)
			{
				// The interface-modify timestamp is set only when a comment was created.
				Parent.TimeStamps.Set(TimestampType.InterfaceModify, new DateTime());
			}

			return dictId;
		}

		#endregion

		#region Openness
		/// <summary>
		/// Interface method for "AdditionalCompileInterface" interface.
		/// This method gets the external xml - no offset variable is provided.  
		/// </summary>
		/// <param name="internalXml">Internal xml.</param>
		public string GetExternalXml(XmlReader internalXml)
		{
			// The reader passed in is closed by this method, so callers must not read from it
			// afterwards.
			PEStringBuilder sb = new PEStringBuilder(800);
			using (PEStringBuilderWriter peBuilderWriter = new PEStringBuilderWriter(sb))
			{
				using (XmlTextWriter writer = new XmlTextWriter(peBuilderWriter))
				{
					writer.Formatting = Formatting.None;
					this.Internal2ExternalXml(internalXml, writer);
					internalXml.Close();
					writer.Close();
					return sb.ToString();
				}
			}
		}

		public bool SetAndValidateEOMXml(string xml)
		{
			// Importing mode and an ident manager transaction cover the whole import;
			// GeneralOpns.Block is cleared in finally because the inner method sets it and may
			// throw before clearing it.
			using (this.IdentManager.Register(IdentManagerRegisterMode.Importing))
			{
				using (this.IdentManager.OpenTransaction())
				{
					try
					{
						return this.SetAndValidateEOMXml_Internal(xml);
					}
					finally
					{
						GeneralOpns.Block = null;
					}
				}
			}
		}

		private bool SetAndValidateEOMXml_Internal(string xml)
		{
			if (this.CoreObject == null)
			{
				throw new InvalidOperationException("CoreObject is null.");
			}

			// Check if ProgrammingLanguage is supported
			if (!OpnsUtilities.IsSupportedImportLanguage(ProgrammingLanguage, BlockClass.Module, this.Parent.PLC))
			{
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedProgrammingLanguage", new MultilingualText[] { OpnsStaticHelper.GetOpnsLanguageName(ProgrammingLanguage) });
			}

			// Check if fail safe exists
			if (OpnsUtilities.IsFailSafeLanguage(ProgrammingLanguage) && OpnsUtilities.IsFailSafeLanguage(this.Parent.Language) && !OpnsUtilities.IsFailSafeInstalled(this.Parent.PLC))
			{
				throw new UserException("FeedbackOpenness", "Openness_Fbk_SafetyNotInstalled");
			}

			// Check languages
			if (!OpnsUtilities.IsCompileUnitLanguageSupported(this.Parent.Language, ProgrammingLanguage))
			{
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongNetWorkLanguage", new MultilingualText[] { OpnsStaticHelper.GetOpnsLanguageName(ProgrammingLanguage), OpnsStaticHelper.GetOpnsLanguageName(this.Parent.Language) });
			}

			// Whitespace-only XML, a deleted core object or a simulation target skip the import
			// entirely and still return true.
			if (!string.IsNullOrWhiteSpace(xml) && CoreObject.IsDeleted == false && this.Parent.PLC.Environment != TargetEnvironment.Simulation)
			{
				// Check if namespace is correct
				SecureXmlDocument doc = new SecureXmlDocument();
				try
				{
					doc.LoadXml(xml);
				}
				catch (XmlException)
				{
					throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidXML", (MultilingualText[])null);
				}

				// The root's namespace selects one schema, and the document is validated against
				// it plus whatever the resolver supplies for its includes.
				string namespaceOfXmlDocument = doc.DocumentElement.NamespaceURI;
				string schemaName = this.CheckNameSpaceOpns(doc.DocumentElement.Name, namespaceOfXmlDocument);

				// Store all schemata for validation here
				// Because SecureXmlReader only uses the standard schemata for W3C
				OpnsSchemaResolver opnsSchemaResolver = new OpnsSchemaResolver("Siemens.Simatic.PlcLanguages.BlockLogic._Resource");
				doc.Schemas.XmlResolver = opnsSchemaResolver;

				using (Stream xsdFile = opnsSchemaResolver.BlockLogicAssembly.GetManifestResourceStream(schemaName))
				{
					// When the resource is not found, no schema is added for the namespace before
					// Compile and Validate run.
					if (xsdFile != null)
					{
						// Read schema from embedded resource
						doc.Schemas.Add(namespaceOfXmlDocument, SecureXmlReader.Create(xsdFile));
					}
				}

				doc.Schemas.Compile();
				// Validate the xml document
				doc.Validate(SchemaValidation, doc.DocumentElement);

				XmlReaderSettings settings = SecureXmlReaderSettings.CreateXmlReaderSettings();
				settings.IgnoreComments = true;
				// Whitespace is kept only for BRIVOBEX.
				if (ProgrammingLanguage != ProgrammingLanguage.BRIVOBEX)
				{
					settings.IgnoreWhitespace = true;
				}
				XmlReader xmlReader = SecureXmlReader.Create(new StringReader(xml), settings);
				bool needToSkip = false;
				GeneralOpns.Block = this.Parent;
				// After a handled element is skipped, the reader already stands on the next node,
				// so needToSkip suppresses one Read to avoid passing over that node; the checks
				// below are separate ifs, so a later check in the same pass sees the node that
				// follows a Skip.
				while (needToSkip || xmlReader.Read())
				{
					needToSkip = false;
					xmlReader.MoveToContent();
					if (xmlReader.NodeType == XmlNodeType.Element)
					{
						// STL
						if (xmlReader.Name == "StatementList")
						{
							if (ProgrammingLanguage != ProgrammingLanguage.AWL)
							{
								throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongLanguage", new MultilingualText[] { OpnsStaticHelper.GetOpnsLanguageName(ProgrammingLanguage), string.Empty });
							}
							this.OpennessImportForSTL(xmlReader);

							xmlReader.Skip();
							needToSkip = true;
						}

						//BRIVOBEX
						if (xmlReader.Name == "StructuredText")
						{
							if (ProgrammingLanguage != ProgrammingLanguage.BRIVOBEX)
							{
								throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongLanguage", new MultilingualText[] { OpnsStaticHelper.GetOpnsLanguageName(ProgrammingLanguage), string.Empty });
							}

							this.OpennessImportForBRIVOBEX(xmlReader);
							xmlReader.Skip();
							needToSkip = true;
						}

						// FlgNet
						if (xmlReader.Name == "FlgNet")
						{
							// UId checking is switched on only while a FlgNet is imported, and off
							// again also when the import throws.
							GeneralAttributesOpns.IsUidCheckEnabled = true;
							try
							{
								if (!OpnsStaticHelper2.IsKopFupImport(ProgrammingLanguage))
								{
									throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongLanguage", new MultilingualText[] { OpnsStaticHelper.GetOpnsLanguageName(ProgrammingLanguage), string.Empty });
								}
								FlgNetOpnsImpl flgNetOpnsImpl = new FlgNetOpnsImpl();
								flgNetOpnsImpl.ImportFromOpnsXml(xmlReader, String.Empty, ProgrammingLanguage);
								flgNetOpnsImpl.ExportToCompileUnit((ICompileUnit)this.CompileUnitForSerializer.CompileUnit);
							}
							finally
							{
								GeneralAttributesOpns.IsUidCheckEnabled = false;
							}
						}

						// S7TF
						if (xmlReader.Name == "Graph")
						{
							if(ProgrammingLanguage != ProgrammingLanguage.GRAPH && ProgrammingLanguage != ProgrammingLanguage.SIMATICGRAPH)
							{
								throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongLanguage", new MultilingualText[]{OpnsStaticHelper.GetOpnsLanguageName(ProgrammingLanguage), String.Empty});
							}

							// The Graph subtree gets its own reader so GraphOpns.Import reads only
							// the Graph element; Skip then moves the outer reader past it.
							var xr = xmlReader.ReadSubtree();
							xr.MoveToContent();
							var graphOpnsObject = GraphOpns.Import(xr);
							if (Parent is ICodeBlock block && graphOpnsObject != null)
							{
								var graphDomainModel = DlcLocater().LoadDlc<IGraphDomainModelService>("Siemens.Simatic.PlcLanguages.GraphBlockLogic.GraphDomainModelService").CreateGraphDomainModel(block, true);
								var language = OpnsUtilities.GetLanguageInNetworks(block);
								GraphOpns.Create(graphDomainModel, graphOpnsObject, CompileUnitForSerializer.CompileUnit, language);
								graphDomainModel.Flush();
							}
							xmlReader.Skip();
							needToSkip = true;
						}
					}
				}
			
				xmlReader.Close();
				xmlReader = null;

				// Runs after the whole document was imported, so the check sees the final state of
				// the compile unit.
				this.CheckConsistencyOfImportedXMLUsingEditorBL();
			}
			GeneralOpns.Block = null;

			return true;
		}

		private void CheckConsistencyOfImportedXMLUsingEditorBL()
		{
			// Consitency check will only be done for AWL and FUP/KOP compileunits. Because GUI check for BRIVOBEX and MCH is not availabe in editors
			if (ProgrammingLanguage == ProgrammingLanguage.AWL || (OpnsStaticHelper2.IsKopFupImport(ProgrammingLanguage) && !OpnsStaticHelper2.IsFKopFup(ProgrammingLanguage)))
			{
				// Import of block title is possible without CommandProcessor being available
				var commandProcessor = DlcLocater().WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
				// Without a command processor the check is skipped and the import is accepted.
				if (commandProcessor == null)
				{
					return;
				}

				// Consistency check in editor logic layer
				var command = commandProcessor.CreateCommand("IECPL.NetworkEditorFrame.OpennessCheck");
				command.CommandObjects = new IBlock[] { this.Parent };
				command.Arguments["CompileUnitCoreObject"] = this.CoreObject;
				command = commandProcessor.Execute(command);
				// An error code or a return value other than true fails the import with the
				// compile unit title in the message.
				if (command.CommandResult.ReturnCode != CommandReturnCodes.NoError || (bool)command.CommandResult.ReturnValue != true)
				{
					throw new UserException("FeedbackOpenness", "Openness_FeedBack_ImportFailedByCheck", new MultilingualText[] { this.CompileUnitForSerializer.Title });
				}
			}
		}

		private DlcLocater DlcLocater()
		{
			return Parent.DlcLocater();
		}

		private void OpennessImportForBRIVOBEX(XmlReader xmlReader)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			ISCLOpennessSupport support = DlcLocater().LoadDlc<ISCLOpennessSupport>("Siemens.Simatic.PlcLanguages.BrivobexPLL.BRIVOBEXOpenness.BRIVOBEXOpennessSupport");
			support.LoadCompileUnit(CompileUnitForSerializer.CompileUnit);
			try
			{
				// The StructuredText subtree is turned into source text in builder and imported as
				// a whole; for any other element name an empty text is imported. The compile unit
				// is released in finally, also on failure.
				StringBuilder builder = new StringBuilder();

				if (xmlReader.Name == "StructuredText")
				{
					StructuredTextOpns.ImportBRIVOBEX(builder, xmlReader, support, string.Empty);
				}

				support.Import(builder.ToString());
			}
			finally
			{
				support.ReleaseCompileUnit();
			}
		}


		private void OpennessImportForSTL(XmlReader xmlReader)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			// As with FlgNet, the UId check flag is switched off again also when the STL import throws.
			GeneralAttributesOpns.IsUidCheckEnabled = true;
			try
			{
				ISTLEOMCompilerFactory STLEOMCompilerFactory = this.GetStlEOMCompilerFactory();

				IStatementDataListEOM statementDataList = STLEOMCompilerFactory.CreateStatementDataList();

				if (xmlReader.Name == "StatementList")
				{
					StatementListOpns statemtListOpn = new StatementListOpns(xmlReader, ProgrammingLanguage.AWL);
					ICompileUnit currentCu = this.CompileUnitForSerializer.CompileUnit;
					CreateDependency opnsDependencyObject = GetNewDependencyObjectOPNS(currentCu);

					// Each parsed statement gets a new statement record in order; whether a
					// library element was found for it is passed to Create.
					foreach (StlStatementOpns stlStatementOpn in statemtListOpn.OpnsStatements)
					{
						IStatementDataEOM stmData = statementDataList.AppendNewStatement();
						VelvoTroLibElementInstanciateInfo plcLibraryInfo = GetPlcLibraryInfo(currentCu, stlStatementOpn);
						StlStatementOpns.Create(opnsDependencyObject, stlStatementOpn, stmData, plcLibraryInfo != null);
					}
					// The generator writes all statements to the compile unit in one step; any
					// logged errors are mapped back to the parsed statements and thrown.
					HandleSTLImportError(STLEOMCompilerFactory.CreateStatementGenerator(this.CompileUnitForSerializer.CompileUnit).WriteXmlToCompileUnit(statementDataList), statemtListOpn.OpnsStatements);
				}
				else
				{
					throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[] {xmlReader.Name, String.Empty});
				}
			}
			finally
			{
				GeneralAttributesOpns.IsUidCheckEnabled = false;
			}
		}

		private VelvoTroLibElementInstanciateInfo GetPlcLibraryInfo(ICompileUnit compileUnit, StlStatementOpns statement)
		{
			// The null-conditional chain yields no name for a statement without access,
			// instruction or attributes, and the method then returns null, as it does for missing
			// target info or a failed library lookup; attributes of another type make the cast
			// throw InvalidCastException.
			string plcLibElementInstanceInfoName = ((InstructionAttributesOpns)statement.Access?.Instruction?.Attributes)?.Name;
			VELVOTROInfo targetInfo = IecplUtilities.GetTargetInfo(compileUnit.CoreObject.GetTarget());
			VelvoTroLibElementInstanciateInfo plcLibElementInstanceInfo = null;

			if (plcLibElementInstanceInfoName != null)
			{
				if (targetInfo == null)
				{
					return null;
				}

				VelvoTroLibElement plcLibElementDefinitionInfo = targetInfo.PlcLibrary.LookupInLibrary(new LookupByTypeName(plcLibElementInstanceInfoName));
				if (plcLibElementDefinitionInfo == null)
				{
					return null;
				}

				plcLibElementInstanceInfo = plcLibElementDefinitionInfo.InstanceInfo;
			}

			return plcLibElementInstanceInfo;
		}

		private ISTLEOMCompilerFactory GetStlEOMCompilerFactory()
		{
			return DlcLocater().LoadDlc<ISTLEOMCompilerFactory>(Utilities.DlcIds.Iecpl.BlockLogic.STLEOMCompilerFactory);
		}

		private static void HandleSTLImportError(IImportResultEOM result, IList<StlStatementOpns> opnsStatements)
		{
			if (result.Error)
			{
				STLErrorOpns.ThrowExceptionForStlImportErrors(result.GetLoggedErrors(), opnsStatements);
			}
		}

		private CreateDependency GetNewDependencyObjectOPNS(ICompileUnit compileUnit)
		{
			// CompileUnit comes from the serializer and the other three values from the argument;
			// every caller passes the serializer's own compile unit.
			return new CreateDependency
			{
				CompileUnit = this.CompileUnitForSerializer.CompileUnit,
				IdentManager = CreateDependency.GetIdentManager(compileUnit),
				WorkingContext = CreateDependency.GetWorkingContext(compileUnit),
				FactoryForIdentData = CreateDependency.GetFactoryForIdentData(compileUnit)
			};
		}
		#endregion

		#region CopyById

		/// <summary>
		/// Renumber UIds so that no UId is jumped in numbering.
		/// </summary>
		/// <param name="externalXml">The external XML, as string.</param>
		/// <param name="context">The context.</param>
		public string RenumberUIds(string externalXml, RenumberUIdsContext context)
		{
			// Comments and whitespace are dropped, so the final else branch copies only text
			// nodes.
			XmlReaderSettings settings = SecureXmlReaderSettings.CreateXmlReaderSettings();
			settings.IgnoreComments = true;
			settings.IgnoreWhitespace = true;

			XmlReader reader = XmlReader.Create(new StringReader(externalXml), settings);
			StringBuilder sb = new StringBuilder(800);
			XmlTextWriter writer = new XmlTextWriter(new StringWriter(sb));
			writer.Formatting = Formatting.None;

			while (reader.Read())
			{
				int uId;

				// Translate UId.
				if (reader[s_XmlUId] != null)
				{
					// New UIds are handed out in first-seen document order and shared through
					// context, so numbering continues across calls; e.g. with NextNewUId 1, UIds
					// 21, 23, 21 map to 1, 2, 1 and NextNewUId ends at 3.
					uId = int.Parse(reader[s_XmlUId]);
					if (!context.OldToNewUIds.ContainsKey(uId))
					{
						context.OldToNewUIds.Add(uId, context.NextNewUId);
						context.NextNewUId++;
					}
				}

				// Write node.
				if (reader.IsStartElement())
				{
					// Since HasAttributes is managed in the class MoveTo*, we need to save IsEmptyElement.
					string name = reader.Name;
					bool isEmptyElement = reader.IsEmptyElement;
					writer.WriteStartElement(name);

					if (reader.HasAttributes)
					{
						while (reader.MoveToNextAttribute())
						{
							if (reader.Name == s_XmlUId)
							{
								uId = int.Parse(reader[s_XmlUId]);
								// Every UId of this element was added to the map above, so the
								// lookup always finds it.
								writer.WriteAttributeString(reader.Name, context.OldToNewUIds[uId].ToString());
							}
							else
							{
								writer.WriteAttributeString(reader.Name, reader.Value);
							}
						}
					}

					if (isEmptyElement)
					{
						writer.WriteEndElement();
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					writer.WriteEndElement();
				}
				else
				{
					// White space...
					writer.WriteString(reader.Value);
				}
			}

			reader.Close();
			writer.Close();
			return sb.ToString();
		}

		#endregion  CopyById
	}
}

using static Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.CommonServices.Library.Core;
using Siemens.Automation.DomainServices.Online.Int.BL;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.Openness.Mapper.ObjectIdentifier;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Blocks.DOL.Support;
using Siemens.Welrator.Lang.Blocks.Documents.DOL;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.Documents;
using Siemens.Welrator.Lang.Documents.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using DataBlockKind = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using Value = Siemens.Automation.OMSPlus.Managed.Value;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Plus data block, DB.
	/// </summary>
	internal sealed class PlusDataBlock: DataBlockBase, IPlusDataBlock, IPropertyDirectAccess, IPropertyContainerExtender, IPropertyContainerForwarder, IServiceProvider, IBrowsable
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="core">Corresponding CoreObject of object frame.</param>
		/// <param name="serviceCookie">Service cookie of the service instance that is in use while this object is created.</param>
		internal PlusDataBlock(ICoreObject core, int serviceCookie)
			: base(core, serviceCookie, /* isClassicDB */ false)
		{
			// Deliberately empty.
		}

		#endregion Constructors

		private PlusLoadableBinary m_PlusLoadableBinary;

		/// <summary>
		/// Dispose the object.
		/// </summary>
		/// <param name="disposing">Flag indicating whether the object has to be disposed.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_PlusLoadableBinary = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Add block attribute of Plus data block.
		/// </summary>
		protected override ExpandoAttributeSet InitExpandInformation()
		{
			var expandoAttributeSet = base.InitExpandInformation();

			// DB specific attributes
			expandoAttributeSet.AddAttribute(BlockAttribute.Unlinked);
			expandoAttributeSet.AddAttribute(BlockAttribute.ForceSystemProtection);
			expandoAttributeSet.AddAttribute(BlockAttribute.ForceImplicitGenCreation);
			expandoAttributeSet.AddAttribute(BlockAttribute.ForceVariableShadowing);
			// Registered by string with a bool type and true as its third argument, unlike the
			// other attributes, which are registered by enum.
			expandoAttributeSet.AddAttribute(InternalUtilities.AsString(BlockAttribute.OnlyStoredInLoadMemory), typeof(bool), true);
			expandoAttributeSet.AddAttribute(BlockAttribute.HasPlcOpennessAttribute);
			expandoAttributeSet.AddAttribute(BlockAttribute.make_block);
			expandoAttributeSet.AddAttribute(BlockAttribute.IsWriteProtectedInAs);
			expandoAttributeSet.AddAttribute(BlockAttribute.ToFBOrToIDBFlag);
			expandoAttributeSet.AddAttribute(BlockAttribute.BlockLanguage);

			return expandoAttributeSet;
		}

		public override void SetBlockAttribute(BlockAttribute attribute, bool newValue)
		{
			base.SetBlockAttribute(attribute, newValue);

			// Changing the load-memory-only flag resets the make-block state so the block can be
			// edited and compiled again.
			if (BlockAttribute.OnlyStoredInLoadMemory == attribute)
			{
				SetMakeBlock(false);
			}
		}

		public bool DBAccessibleFromOPCUA
		{
			// The getter defaults to true when nothing is stored, so an unset value reads as
			// accessible.
			get { return CoreObject.GetIECPLExpandoData<bool>("DBAccessibleFromOPCUA", true); }
			set
			{
				// When the controller lacks the OPC UA feature, null is stored instead of the
				// value, so the getter falls back to its true default and ExportHeader writes no
				// attribute.
				bool? expandoValue = InternalFeatureSet.IsLanguageFeatureSupported(LanguageFeature.OpcUaAccess) ? value : (bool?)null;
				CoreObject.SetIECPLExpandoData("DBAccessibleFromOPCUA", expandoValue);
			}
		}

		public bool DBAccessibleFromWebserver
		{
			get { return CoreObject.GetIECPLExpandoData<bool>("DBAccessibleFromWebserver", true); }
			set
			{
				// When the web server feature is unsupported, null is stored; the getter then
				// returns its true default and export skips the attribute.
				bool? expandoValue = InternalFeatureSet.IsLanguageFeatureSupported(LanguageFeature.WebAccessForDBs) ? value : (bool?)null;
				CoreObject.SetIECPLExpandoData("DBAccessibleFromWebserver", expandoValue);
			}
		}

		bool IPlusDataBlock.OnlySymbolicAccess
		{
			get
			{ return OnlySymbolicAccess; }
			set
			{ this.GeneralBlockSourceData.OnlySymbolicAccess = value; }
		}

		#region Overrides

		/// <summary>
		/// Gets the loadable binary of this block.
		/// </summary>
		public override IBaseLoadableBinary LoadableBinary
		{
			get
			{
				return m_PlusLoadableBinary ?? (m_PlusLoadableBinary = PlusLoadableBinary.GetExistingLoadableBinary(this));
			}
		}

		/// <summary>
		/// Create new LoadableBinary without canceling if the validation failed
		/// </summary>
		/// <returns>Returns new PlusLoadableBinary instance that belongs to this block</returns>
		public override IBaseLoadableBinary GetOrCreateLoadableBinary()
		{
			if (m_PlusLoadableBinary == null || !m_PlusLoadableBinary.IsValid)
			{
				m_PlusLoadableBinary = PlusLoadableBinary.GetOrCreateLoadableBinary(this, true);
			}
			return m_PlusLoadableBinary;
		}

		/// <summary>
		/// Returns the service implementation object, if available. Otherwise null.
		/// </summary>
		/// <param name="serviceName">FullName of service interface to query.</param>
		/// <returns>Service object or null.</returns>
		public override object GetLanguageService(string serviceName)
		{
			if (serviceName == typeof(ISyntaxCheck).FullName)
			{
				return new SyntaxCheck() { IdentManager = this.IdentManager, FeedbackContext = this.FeedbackContext };
			}

			return base.GetLanguageService(serviceName);
		}

		void IPropertyDirectAccess.SetValueWithoutCommand(string attribute, object value)
		{
			// Null values are dropped silently for every attribute, including Number.
			if (value == null)
			{
				return;
			}

			switch (attribute)
			{
				case "Number":
					// Use setter with number conflict check.
					SetNumberByProperty(value);

					// Only an int number marks the structure root attribute invalid; other value
					// types are passed to the setter without that step.
					if (value is int)
					{
						BlockUtil.SetStructureRootAttributeIsValid(CoreObject, false);
					}

					return;
				case ("ForceSystemProtection"):
					// The value must be a SecureString; any other non-null type makes the cast
					// throw.
					EnableKnowHowProtection(Automation.ObjectFrame.ProtectionMode.SecurityCardAFcryptionCommand, (SecureString)value);
					return;

				case ("IsWriteProtectedInAS"):
					bool isWriteProtected;
					if (!Block.EvalToBool(value, out isWriteProtected))
					{
						return;
					}

					CoreObject.InvalidateFingerprint(PlcLanguages.Fingerprints.FingerprintId.General);
					SetBlockAttribute(BlockAttribute.IsWriteProtectedInAs, isWriteProtected);
					// After setting IsWriteProtectedInAs we must call SetMakeBlock to be able to continue editing!
					SetMakeBlock(false);
					return;

				// An unparsable value breaks out of the switch and is ignored. It is not forwarded
				// to the default handler.
				case ("ToFB_IDB"):
					bool isToIdb;
					if (!Block.EvalToBool(value, out isToIdb))
					{
						break;
					}

					SetBlockAttribute(BlockAttribute.ToFBOrToIDBFlag, isToIdb);
					return;

				// Workaround for importing project from STEP 7.
				case ("BitAttribute"):
					if (!(value is byte))
					{
						break;
					}
					byte bitValue = (byte)value;
					// Only the two bits tested here are mapped; a cleared bit never resets an
					// attribute that is already set.
					if ((bitValue & 0x01) == 1)
					{
						SetBlockAttribute(BlockAttribute.Unlinked, true);
					}
					if ((bitValue & 0x20) == 0x20)
					{
						SetBlockAttribute(BlockAttribute.OnlyStoredInLoadMemory, true);
					}
					return;

				case ("DBAccessibleFromOPCUA"):
					bool opcUaAccess;
					if (!Block.EvalToBool(value, out opcUaAccess))
					{
						return;
					}

					this.DBAccessibleFromOPCUA = opcUaAccess;
					this.TriggerTimestamp(TimestampType.OM);
					// Invalidate fingerprints of block in program interface 
					// to clear all fingerprints and cross reference information for code blocks.
					CoreObject.InvalidateFingerprint(PlcLanguages.Fingerprints.FingerprintId.General);
					return;

				case ("DBAccessibleFromWebserver"):
					bool webserverAccess;
					if (!Block.EvalToBool(value, out webserverAccess))
					{
						return;
					}

					this.DBAccessibleFromWebserver = webserverAccess;
					this.TriggerTimestamp(TimestampType.OM);
					// Invalidate fingerprints of block in program interface
					// to clear all fingerprints and cross reference information for code blocks.
					CoreObject.InvalidateFingerprint(PlcLanguages.Fingerprints.FingerprintId.General);
					return;

				case ("OnlySymbolicAccess"):
					base.SetValueWithoutCommand(attribute, value);
					return;

				case ("Retentivity"):
					// When the retentivity feature is off, the value is dropped.
					if (!BlockUtil.IsRetentivityFeatureEnabled())
					{
						break;
					}
					SetExpandoBlockAttribute(attribute, value);
					return;

				default:
					// Calls the class's own non-interface SetValueWithoutCommand, not this
					// explicit interface method, so it does not recurse.
					SetValueWithoutCommand(attribute, value);
					break;
			}
		}


		/// <summary>
		/// Depending on the flags read block from stream or restore from tsm.
		/// Version has to be "V2" or "" (instruction from MM)
		/// </summary>
		/// <param name="reader">Xml reader.</param>
		/// <param name="flags">Indication whether object load is from tsm or from XmlReader</param>
		/// <param name="version">version of xml block should be "V2" or ""</param>
		/// <param name="schemaValid">true, if xml data is valid against schema
		///                           false, if xml data was patched or no schema available.</param>
		/// <param name="log">Log for informations about load result</param>
		protected override void ImportXML(XmlReader reader, ImportFlags flags, string version, bool schemaValid, VELVOTROLibraryCreationLog log)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			// The import context covers the whole read, including the environment reset of
			// TargetGroup at the end.
			using (new ImportContext(this))
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name == "S7DATABLOCK" || reader.Name == "S7TODATABLOCK")
					{
						// HasNamespace attribute of root is currently just present in startup NS namespace
						// Therefore if loaded from elsewhere default value of hasNamespace is false
						bool hasNamespace = false;
						if (reader.MoveToAttribute("HasNamespace"))
						{
							// Boolean.Parse throws on anything but true or false,
							// case-insensitive, so a bad HasNamespace aborts the import.
							hasNamespace = Boolean.Parse(reader.Value);
						}
						if (reader.MoveToAttribute("Name"))
						{
							ImportSetName(reader.Value, flags, hasNamespace);
						}
						if (reader.MoveToAttribute("Modified"))
						{
							TimestampData.Modified = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
						}
						if (reader.MoveToAttribute("Comment"))
						{
							Header.Comment = reader.Value;
						}
						if (reader.MoveToAttribute("Title"))
						{
							Header.Title = reader.Value;
						}

						if (reader.MoveToAttribute("TargetContext"))
						{
							this.GeneralBlockSourceData.TargetGroup = TargetContextUtilities.TargetContextToTargetGroup(reader.Value);
						}
						if (reader.MoveToAttribute("OpnsCustomer"))
						{
							SetCoreExpandoBlockAttribute("OpnsCustomer", reader.Value);
						}

						// Moves past the root element's attributes so the base import starts on
						// the first child.
						reader.Read();

						if (this.InternalFeatureSet != null)
						{
							// Stamps the current language and functionality levels on imported
							// blocks, replacing any level that was stored before.
							var target = CoreObject.GetIECPLExpandoData();
							target.SetAttribute("BlockLanguageLevel", 2L);
							target.SetAttribute("TargetFamily", this.ControllerTargetFamily);
							target.SetAttribute("ESFunctionalityLevel", (long)this.InternalFeatureSet.GetESFunctionalityLevel().Major);
							target.SetAttribute("ESLanguageLevel", (long)this.InternalFeatureSet.GetESLanguageLevel().Major);
						}

						BaseImportXML(reader, flags, version, schemaValid, log);

						// Brackets are read only for technology-object types and only if the base
						// import left the reader on a TOBrackets element.
						if (CoreObject.IsTypeOf(TechnologicalFeatureData.FullName))
						{
							// possible bracket configuration can follow
							// bracket configuration is optional but must occur after <Section>
							if (reader.Name == "TOBrackets" && reader.NodeType == XmlNodeType.Element)
							{
								ImportBrackets(reader);
							}
						}
					}
				}


				//To keep the 8.1 behavior set the TargetGroup type back to General
				if (CoreObject.Context.EnvironmentType == EnvironmentType.NonIXRORIO7SiControl)
				{
					this.GeneralBlockSourceData.TargetGroup = TargetGroup.General;
				}
			}
		}

		/// <summary>
		/// Export DataBlock to writer. Block must ONLY be written to self defined namespaced tags.
		/// Depending on the flags write block as TSM or as XML.
		/// </summary>
		/// <param name="xw">Xml writer with startup namespace</param>
		/// <param name="flags">Indication whether object is exported to tsm or to XmlWriter.</param>
		protected override void ExportXML(XmlWriter xw, ExportFlags flags)
		{
			if (xw == null)
			{
				throw new ArgumentNullException("xw");
			}
			using (IdentManager.Register(IdentManagerRegisterMode.RegisterOnOpen))
			{
				bool isTechnologicalObject = CoreObject.IsTypeOf(TechnologicalFeatureData.FullName);

				// The root tag must match the names ImportXML accepts, or a round trip would skip
				// the element.
				string tagName = isTechnologicalObject ? "S7TODATABLOCK" : "S7DATABLOCK";

				xw.WriteStartElement(tagName);

				xw.WriteAttributeString("TargetContext", TargetContext);
				xw.WriteAttributeString("Name", Name);
				ExportNamespaceUsageData(xw);
				ISwUnitCodeElement srcData = this.UnitCodeElement;

				if (srcData != null)
				{
					xw.WriteAttributeString("Unit", srcData.Unit.Name);
					xw.WriteAttributeString("Access", srcData.AccessQualifier.ToString());
				}

				xw.WriteAttributeString("Modified", XmlConvert.ToString(TimestampData.Modified, XmlDateTimeSerializationMode.Utc));
				// Author is always written empty.
				xw.WriteAttributeString("Author", "");
				// Title and comment are exported only for the Properties flag, while import reads
				// them whenever present.
				if (flags == ExportFlags.Properties)
				{
					xw.WriteAttributeString("Title", this.Header.Title);
					xw.WriteAttributeString("Comment", this.Header.Comment);
				}
				object customerNameAttribute = this.CoreExpandoAttributes.GetAttribute("OpnsCustomer");
				if ((customerNameAttribute) != null)
				{
					xw.WriteAttributeString("OpnsCustomer", customerNameAttribute.ToString());
				}

				BaseExportXML(xw, flags);

				if (isTechnologicalObject)
				{
					ExportBrackets(xw);
				}

				xw.WriteEndElement();
			}
		}

		private void ExportBrackets(XmlWriter writer)
		{
			// Only groups that have child blocks are written; when no group has children, an empty
			// TOBrackets element is still written.
			ICoreObjectCollection brackets = this.CoreObject.GetLinkedObjects(BracketGroupForSWObjectsBase.InRelations.BracketOwnerToBracketGroupForSWObjects);

			if (brackets.Count > 0)
			{
				writer.WriteStartElement("TOBrackets");

				foreach (ICoreObject groupObj in brackets)
				{
					// Get the child blocks of the bracket group:
					ICoreObjectCollection childBlocks = groupObj.GetLinkedObjects(BracketGroupForSWObjectsBase.BracketGroupForSWObjectsToBracketChildren);
					if (childBlocks.Count <= 0)
					{
						continue;
					}

					writer.WriteStartElement("BracketGroup");

					// The OriginatorId is the key that ImportBrackets reads back as the group
					// name.
					writer.WriteAttribute("OriginatorId", groupObj.GetAttributeSet<IBracketGroupConfigurationData>().OriginatorId);

					foreach (ICoreObject child in childBlocks)
					{
						writer.WriteStartElement("Block");
						writer.WriteString(child.GetAttributeSet<ICoreAttributes>().Name);
						writer.WriteEndElement();
					}

					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		private void ImportBrackets(XmlReader reader)
		{
			//  <TOBrackets>
			//    <BracketGroup OriginatorId="TO Bracket group 1">
			//      <Block>DB1</Block>
			//      <Block>DB2 [1]</Block>
			//      <Block>DB2 [2]</Block>
			//      <Block>DB3 [0...1]</Block>
			//    </BracketGroup>
			//    <BracketGroup OriginatorId="TO Bracket group 2">
			//      <Block>DB4 [1]</Block>
			//      <Block>DB5</Block>
			//      <Block>DB6 [0...1]</Block>
			//    </BracketGroup>
			//  </TOBrackets>
			PEDictionary<string, List<string>> importBrackets = new PEDictionary<string, List<string>>();

			// Stays null until a BracketGroup element starts; a Block before any group would make
			// the Add below throw NullReferenceException.
			List<string> importBlocksPerGroup = null;
			string groupName = string.Empty;
			// Reads to the end of the reader, not just to the end of TOBrackets, so it consumes
			// the rest of the stream.
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case "BracketGroup":
							groupName = reader.GetStringAttribute("OriginatorId");
							importBlocksPerGroup = new List<string>();
							break;
						case "Block":
							// Steps onto the text node. An empty Block element gives the value of
							// whatever node comes next.
							reader.Read();
							importBlocksPerGroup.Add(reader.Value);
							break;
					}
				}
				else
				{
					// Any non-element node named BracketGroup, in practice the end tag, closes the
					// group. A duplicate OriginatorId would make the dictionary Add fail.
					if (reader.Name == "BracketGroup")
					{
						importBrackets.Add(groupName, importBlocksPerGroup);
					}
				}
			}

			if (importBrackets.Count > 0)
			{
				int counter = 0;
				StringBuilder infoString = new StringBuilder();
				foreach (KeyValuePair<string, List<string>> groups in importBrackets)
				{
					// Packed format: group key, then a quote character before each block name,
					// with groups separated by newline and no trailing newline. For example,
					// groups A(DB1, DB2) and B(DB5) give A"DB1"DB2\nB"DB5.
					infoString.Append(groups.Key);
					foreach (string blockName in groups.Value)
					{
						infoString.Append('\"');
						infoString.Append(blockName);
					}
					if (counter < importBrackets.Count - 1)
					{
						infoString.Append('\n');
					}
					counter = counter + 1;
				}
				SetExpandoBlockAttribute("BracketGroupInstanceInfo", infoString.ToString());
			}
		}

		protected override void ExportAdditionalData(XmlWriter writer, ExportFlags flags)
		{
			base.ExportAdditionalData(writer, flags);
			object compatibilityMode = GetExpandoBlockAttribute("BlockLanguageLevel");
			if (compatibilityMode != null)
			{
				// Don't write the default value
				if (compatibilityMode.ToString() != long.MaxValue.ToString())
				{
					writer.WriteAttributeString("BlockLanguageLevel", compatibilityMode.ToString());
				}
			}
		}


		/// <summary>
		/// Export all attributes of the block to tsm or xml
		/// </summary>
		/// <param name="writer">Xml writer</param>
		protected override void ExportHeader(XmlWriter writer)
		{
			base.ExportHeader(writer);
			writer.WriteAttributeString("OnlySymbolicAccess", this.OnlySymbolicAccess.ToString());
			writer.WriteAttributeString("NonRetain", this.GetBlockAttribute(BlockAttribute.OnlyStoredInLoadMemory).ToString());
			writer.WriteAttributeString("ToFB_IDB", this.GetBlockAttribute(BlockAttribute.ToFBOrToIDBFlag).ToString());
			// Unlinked and write protection are exported only for unknown types or type 0x103,
			// which is the same type that gets non-retain by default in SetDefaultRetentivity.
			if (DatablockType.Type == DataBlockKind.TypeUnknown || (int)DatablockType.Type == 0x103)
			{
				writer.WriteAttributeString("Unlinked", this.GetBlockAttribute(BlockAttribute.Unlinked).ToString());
				writer.WriteAttributeString("IsWriteProtectedInAS", this.GetBlockAttribute(BlockAttribute.IsWriteProtectedInAs).ToString());
			}
			// Null means the value was never stored, for example when the feature is unsupported,
			// so the attribute is omitted.
			bool? dbAllowedToBeUsedInOPCUA = CoreObject.GetIECPLExpandoData<bool?>("DBAccessibleFromOPCUA");
			if (dbAllowedToBeUsedInOPCUA != null)
			{
				writer.WriteAttributeString("DBAccessibleFromOPCUA", dbAllowedToBeUsedInOPCUA.Value.ToString());
			}
			bool? dbAllowedToBeUsedInWebServer = CoreObject.GetIECPLExpandoData<bool?>("DBAccessibleFromWebserver");
			if (dbAllowedToBeUsedInWebServer != null)
			{
				writer.WriteAttributeString("DBAccessibleFromWebserver", dbAllowedToBeUsedInWebServer.Value.ToString());
			}
		}

		/// <summary>
		/// Import of block specific attributes for tsm or xml.
		/// </summary>
		/// <param name="reader">Xml reader</param>
		/// <param name="flags">Indication whether this object is restored from tsm or xml stream</param>
		protected override void ImportAdditionalData(XmlReader reader, ImportFlags flags)
		{
			if (reader.Name == "AdditionalData")
			{
				base.ImportAdditionalData(reader, flags);
				long numericValue;
				if ((reader["BlockLanguageLevel"] != null) && long.TryParse(reader["BlockLanguageLevel"], out numericValue))
				{
					SetExpandoBlockAttribute("BlockLanguageLevel", numericValue);
				}
			}
		}

		/// <summary>
		/// Read all attributes .
		/// </summary>
		/// <param name="reader">Xml reader</param>
		/// <param name="flags">Indication whether this object is restored from tsm or xml stream</param>
		protected override void ImportHeader(XmlReader reader, ImportFlags flags)
		{
			//Restore of block specific data
			base.ImportHeader(reader, flags);
			bool boolValue;
			if (reader.MoveToAttribute("OnlySymbolicAccess"))
			{
				if (Boolean.TryParse(reader.Value, out boolValue))
				{
					((IPlusDataBlock)this).OnlySymbolicAccess = boolValue;
				}
				else
				{
					// The message names KnowHowProtectOnly rather than OnlySymbolicAccess.
					throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.KnowHowProtectOnly.ToString());
				}
			}
			else
			{
				((IPlusDataBlock)this).OnlySymbolicAccess = false;
			}
			if (reader.MoveToAttribute("NonRetain"))
			{
				if (Boolean.TryParse(reader.Value, out boolValue))
				{
					SetBlockAttribute(BlockAttribute.OnlyStoredInLoadMemory, boolValue);
				}
				else
				{
					throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.OnlyStoredInLoadMemory.ToString());
				}
			}
			if (reader.MoveToAttribute("ToFB_IDB"))
			{
				if (Boolean.TryParse(reader.Value, out boolValue))
				{
					SetBlockAttribute(BlockAttribute.ToFBOrToIDBFlag, boolValue);
				}
				else
				{
					throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.ToFBOrToIDBFlag.ToString());
				}
			}
			if (reader.MoveToAttribute("Unlinked"))
			{
				if (Boolean.TryParse(reader.Value, out boolValue))
				{
					SetBlockAttribute(BlockAttribute.Unlinked, boolValue);
				}
				else
				{
					throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.Unlinked.ToString());
				}
			}
			if (reader.MoveToAttribute("IsWriteProtectedInAS"))
			{
				if (Boolean.TryParse(reader.Value, out boolValue))
				{
					SetBlockAttribute(BlockAttribute.IsWriteProtectedInAs, boolValue);
				}
				else
				{
					throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.IsWriteProtectedInAs.ToString());
				}
			}
			var attributeSet = CoreObject.GetIECPLExpandoData();
			if (reader.MoveToAttribute("DBAccessibleFromOPCUA"))
			{
				// Try to set the block attribute "DBAccessibleFromOPCUA" from attribute in the xml
				if (Boolean.TryParse(reader.Value, out boolValue))
				{
					attributeSet.SetAttribute("DBAccessibleFromOPCUA", boolValue);
				}
				else
				{
					throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute DBAccessibleFromOPCUA");
				}
			}
			else if (FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>().IsLanguageFeatureSupported(LanguageFeature.OpcUaAccess))
			{
				// Set the default value if the attribute isn't set in the xml
				attributeSet.SetAttribute("DBAccessibleFromOPCUA", true);
			}
			if (reader.MoveToAttribute("DBAccessibleFromWebserver"))
			{
				if (Boolean.TryParse(reader.Value, out boolValue))
				{
					attributeSet.SetAttribute("DBAccessibleFromWebserver", boolValue);
				}
				else
				{
					throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute DBAccessibleFromWebserver");
				}
			}
			else if (FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>().IsLanguageFeatureSupported(LanguageFeature.WebAccessForDBs))
			{
				attributeSet.SetAttribute("DBAccessibleFromWebserver", true);
			}
		}

		/// <summary>
		/// Return length of work memory used in bytes.
		/// To ensure correct values when reading from MMC, online only means loadable binary must exist.
		/// </summary>
		/// <returns>-1 if not online, else memory in bytes.</returns>
		public override long GetWorkMemoryLength()
		{
			// The flag is set only while the IMemoryValues hook runs; a hook that calls back in
			// here would otherwise recurse without end.
			if (m_CallClientMemoryValues)
			{
				throw new BlockLogicException("Re-entrance error: Don't call GetLoadMemoryLength in your IMemoryValues implementation");
			}
			// In ool state this core object can not be accessed or has been deleted:
			if (!ObjectState.IsSupported)
			{
				return -1;
			}

			// Memory sizes exist only for compiled blocks; any other change state returns -1, the
			// same as offline.
			if (CurrentChangeState != ChangeState.Compiled)
			{
				return -1;
			}
			long length;
			if (this.GetBlockAttribute(BlockAttribute.Unlinked))
			{
				// An unlinked block has no loadable data, so it only counts the header size, and
				// only on a Major2 scope PLC; any other PLC reports 0.
				if (ControllerTarget == null || PLC.VersionInfo.PlcScope != PlcScope.Major2)
				{
					return 0;
				}
				else
				{
					length = GetBlockHeaderSize();
				}
			}
			else
			{
				// Reading the property fills m_PlusLoadableBinary as a side effect when it is
				// still null; the null check below depends on that.
				_ = LoadableBinary;
				if (m_PlusLoadableBinary == null)
				{
					return -1;
				}
				else
				{
					length = m_PlusLoadableBinary.WorkMemoryRequired;
				}
			}

			IMemoryValues clientHook = this.GetLanguageService<IMemoryValues>();
			if (clientHook != null)
			{
				// The flag has to bracket the hook call so re-entry is caught. It is not reset if
				// the hook throws, so every later call would throw the re-entrance error.
				m_CallClientMemoryValues = true;
				length = clientHook.GetWorkMemory((IIECPLObject)this, length);
				m_CallClientMemoryValues = false;
			}

			return length;
		}

		/// <summary>
		/// Return length of load memory used in bytes.
		/// To ensure correct values when reading from MMC, online only means loadable binary must exist.
		/// </summary>
		/// <returns>-1 if not online, else memory in bytes.</returns>
		public override long GetLoadMemoryLength()
		{
			if (m_CallClientMemoryValues)
			{
				throw new BlockLogicException("Re-entrance error: Don't call GetLoadMemoryLength in your IMemoryValues implementation");
			}
			// In ool state this core object can not be accessed or has been deleted:
			if (!ObjectState.IsSupported)
			{
				return -1;
			}

			if (CurrentChangeState != ChangeState.Compiled)
			{
				return -1;
			}

			// Caches the binary in the field; null here means no loadable binary exists yet, which
			// is reported as -1 (not online).
			m_PlusLoadableBinary = (PlusLoadableBinary)LoadableBinary;
			if (m_PlusLoadableBinary == null)
			{
				return -1;
			}
			long length = m_PlusLoadableBinary.LoadMemoryRequired;

			// Block size hook
			IMemoryValues clientHook = GetLanguageService(typeof(IMemoryValues)) as IMemoryValues;
			if (clientHook != null)
			{
				m_CallClientMemoryValues = true;
				length = clientHook.GetLoadMemory((IIECPLObject)this, length);
				m_CallClientMemoryValues = false;
			}

			return length;
		}

		/// <summary>
		/// Data blocks can always be opened.
		/// </summary>
		/// <param name="readOnly">Whether the block is opened read-only.</param>
		/// <returns>Always null.</returns>
		public override IMessageCell CanOpen(bool readOnly)
		{
			return null;
		}

		/// <summary>
		/// Check validation of our online object.
		/// Validation checks name, attributes etc.
		/// </summary>
		/// <param name="feedback">feedback messages</param>
		/// <param name="plusCodeBlockReduced">false:   BRIVOBEX only</param>
		protected override bool ValidateOnCompile(IFeedbackContext feedback, bool plusCodeBlockReduced)
		{
			bool didCompileBlocks = base.ValidateOnCompile(feedback, plusCodeBlockReduced);
			// Attribute checks run when the base validated, or when feedback is given so messages
			// are collected; a false result stays false because of the &=.
			if (didCompileBlocks || feedback != null)
			{
				didCompileBlocks &= BlockAttributeValidationSupport.ValidateDBAccessibleFromOPCUA(this, feedback) == null;
				didCompileBlocks &= BlockAttributeValidationSupport.ValidateDBAccessibleFromWebserver(this, feedback) == null;
			}
			return didCompileBlocks;
		}

		protected override void ResetLoadableBinary()
		{
			m_PlusLoadableBinary = null;
		}

		/// <summary>
		/// Refreshes the stored value of work memory length.
		/// </summary>
		public override void RefreshWorkMemoryLength()
		{
			if (m_PlusLoadableBinary != null)
			{
				long workMemoryLength = CalculateWorkMemoryLength();
				m_PlusLoadableBinary.WorkMemoryRequired = workMemoryLength;
			}
		}

		/// <summary>
		/// Calculates the needed work memory length of this instance.
		/// </summary>
		/// <returns>The needed work memory length.</returns>
		public override long CalculateWorkMemoryLength()
		{
			IPlusLoadableBinary binary = (IPlusLoadableBinary)LoadableBinary;
			if (binary == null)
			{
				return -1;
			}
			long workMemoryLength = binary.WorkMemoryLength;
			IPlusLoadableDataBlockBinary db = binary as IPlusLoadableDataBlockBinary;
			if (db != null)
			{
				// Work memory is the binary's own length plus all three initial buffers, plus the
				// header size only when a controller target is set.
				workMemoryLength += db.InitialRetainBuffer.Length;
				workMemoryLength += db.InitialClassicBuffer.Length;
				workMemoryLength += db.InitialVolatileBuffer.Length;
				if (ControllerTarget != null)
				{
					workMemoryLength += GetBlockHeaderSize();
				}
			}
			else
			{
				// Fallback for a binary that is not a data block binary: the interface is compiled
				// to get the blob sizes.
				workMemoryLength += GetLoadMemoryLengthFromInterface();
			}
			return workMemoryLength;
		}

		private int GetBlockHeaderSize()
		{
			IMDDPlusServiceDownload plusDownload = PLC.MDD.DownloadAttributes as IMDDPlusServiceDownload;
			return (plusDownload != null) ? plusDownload.BlockHeaderSize : 0;
		}

		/// <summary>
		/// Calculates the needed load memory length of this instance.
		/// </summary>
		/// <returns>The needed load memory length.</returns>
		public override long CalculateLoadMemoryLength()
		{
			IPlusLoadableBinary binary = (IPlusLoadableBinary)LoadableBinary;
			if (binary != null)
			{
				IFRManager ifrManager = IFRManager.Create(BlockWorkingContext);
				long allExist = 0;
				allExist += binary.LoadMemoryLength;
				IPlusLoadableDataBlockBinary db = binary as IPlusLoadableDataBlockBinary;
				if (db != null)
				{
					byte[] RB = db.InitialRetainBuffer;
					byte[] CDB = db.InitialClassicBuffer;
					byte[] VDB = db.InitialVolatileBuffer;
					// The three initial buffers are all counted. When the binary is not a data
					// block binary, the sizes come from compiling the interface instead.
					allExist += CDB.Length + RB.Length + VDB.Length;
				}
				else
				{
					allExist += GetLoadMemoryLengthFromInterface();
				}

				if (!String.IsNullOrEmpty(Name))
				{
					// Name bytes are counted as UTF-16, two bytes per char; for example, "DB1"
					// adds 6.
					allExist += Encoding.Unicode.GetByteCount(Name);
				}

				// Fixed overhead added to every block's load memory estimate on top of the
				// variable parts below.
				allExist += 166;

				using (Value titleIfr = ifrManager.GetIfrForBlockTitle(this, ScalarValueType.Variant))
				{
					allExist += titleIfr.SparseArrayGetSize();
				}

				using (Value commentIfr = ifrManager.GetIfrForBlockComment(this, ScalarValueType.Variant))
				{
					allExist += commentIfr.SparseArrayGetSize();
				}

				using (Value xRefIfr = ifrManager.GetIfrForXrefInfo(this, ScalarValueType.Variant))
				{
					allExist += xRefIfr.SparseArrayGetSize();
				}

				allExist += ifrManager.GetIFRForInterfaceDescription(this).Length;

				using (Value LcommentIfr = ifrManager.GetIfrForLineComments(this, ScalarValueType.Variant))
				{
					allExist += LcommentIfr.SparseArrayGetSize();
				}

				using (Value bodyDescription = ifrManager.GetIfrForBodyDescription(this, ScalarValueType.Variant, null))
				{
					allExist += bodyDescription.SparseArrayGetSize();
				}

				byte[] identES = OmsPlusBlockUtilities2.GetIdentES(this, CoreObject);
				if (identES != null)
				{
					allExist += ifrManager.CompressByteArray(DictTypes.OMS_DICT_SERVERING, identES).Length;
				}

				return allExist;
			}
			return -1;
		}

		private long GetLoadMemoryLengthFromInterface()
		{
			long length = 0;
			// Compile errors make the fallback count zero instead of failing the size computation.
			CompileResult result = BlockInterface.Compile(false);
			if (!result.HasErrors)
			{
				length += GetLength(result.ClassicDataBlob);
				length += GetLength(result.RetainDataBlob);
				length += GetLength(result.VolatileDataBlob);
			}

			return length;
		}

		private static int GetLength(CoreBlob blob)
		{
			// A missing blob counts as 0; the long length is narrowed to int.
			return (int)(blob?.Length ?? 0);
		}

		#endregion Overrides

		#region IServiceProvider Members

		object IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType == typeof(ICommonObjectIdSupport) || serviceType == typeof(IStrongCommonObjectIdSupport))
			{
				return ((IServiceProvider)CoreObject).GetService(serviceType);
			}
			if (serviceType == typeof(IStructureItemFeature))
			{
				return this;
			}
			if (serviceType == typeof(IEngineeringObjectIdentifier))
			{
				return new SoftwareBlockObjectIdentifier(this);
			}

			if (serviceType == typeof(IDocumentProvider))
			{
				return new DataBlockDocumentProvider(this.CoreObject);
			}

			return Base_GetService(serviceType);
		}

		#endregion IServiceProvider Members

		#region IPropertyContainerExtender Members

		/// <summary>
		/// Object changed event.
		/// </summary>
		event EventHandler IPropertyContainerExtender.ObjectChanged
		{
			add
			{
				if (value != null)
				{
					var handler = ExtenderObjectChangedHandler;
					// The same delegate is added at most once, so a repeated subscription does not
					// fire twice.
					if ((handler == null) || (Array.IndexOf(handler.GetInvocationList(), value) < 0))
					{ // avoid adding the same event twice
						ExtenderObjectChangedHandler = (EventHandler)Delegate.Combine(handler, value);
					}
				}
			}
			remove
			{
				if (value != null)
				{
					ExtenderObjectChangedHandler = (EventHandler)Delegate.Remove(ExtenderObjectChangedHandler, value);
				}
			}
		}

		/// <summary>
		/// Gets list of all property names.
		/// </summary>
		/// <value>List with all available property names.</value>
		IList<string> IPropertyContainerExtender.Properties
		{ get { return IecplPropertyContainer.Properties; } }

		/// <summary>
		/// Return a property adapter for the specified property.
		/// </summary>
		/// <param name="name">Name of the property.</param>
		/// <returns>The property adapter for this property.</returns>
		IPropertyAdapter IPropertyContainerExtender.this[string name]
		{
			get
			{
				InitializePropertyAdapterDictionaryIfRequired();

				IPropertyAdapter result = IecplPropertyContainer[name];
				return result;
			}
		}

		#endregion IPropertyContainerExtender Members

		#region IPropertyContainerForwarder Members

		/// <summary>
		/// Object changed event.
		/// </summary>
		event EventHandler IPropertyContainerForwarder.ObjectChanged
		{
			add
			{
				if (value != null)
				{
					var handler = ForwarderObjectChangedHandler;
					if ((handler == null) || (Array.IndexOf(handler.GetInvocationList(), value) < 0))
					{ // avoid adding the same event twice
						ForwarderObjectChangedHandler = (EventHandler)Delegate.Combine(handler, value);
					}
				}
			}
			remove
			{
				if (value != null)
				{
					ForwarderObjectChangedHandler = (EventHandler)Delegate.Remove(ForwarderObjectChangedHandler, value);
				}
			}
		}

		/// <summary>
		/// Gets list of all property names.
		/// </summary>
		/// <value>List with all available property names.</value>
		IList<string> IPropertyContainerForwarder.Properties
		{ get { return ((IPropertyContainerExtender)this).Properties; } }

		/// <summary>
		/// Return a property adapter for the specified property.
		/// </summary>
		/// <param name="name">Name of the property.</param>
		/// <returns>The property adapter for this property, null if the property does not exist.</returns>
		IPropertyAdapter IPropertyContainerForwarder.this[string name]
		{
			// do must be the same as PropertyContainerExtender accessor
			get { return ((IPropertyContainerExtender)this)[name]; }
		}

		#endregion IPropertyContainerForwarder Members

		#region IBrowsable Members

		/// <summary>
		/// Gets the DOM type info of this instance.
		/// </summary>
		public IBrowsableTypeInfo GetBrowsableType()
		{
			return new DataBlockBrowsableTypeInfo(CoreObject);
		}

		/// <summary>
		/// Gets the related objects.
		/// </summary>
		/// <param name="relationNames">The names of the relations to walk or null to walk any relation.</param>
		/// <param name="filter">The filter conditions to apply or null.</param>
		/// <param name="sorter">The sort order definitions to apply or null.</param>
		/// <param name="preloadAttributes">Names of preload attributes or null to not preload anything.</param>
		/// <param name="collectionBehavior">The behavior of the browsable collection.</param>
		/// <returns>Collection containing the related object. May be empty if there are no related objects.
		/// Never null.</returns>
		public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
		{
			return CoreObject.GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
		}

		/// <summary>
		/// Gets a value indicating whether this object is deleted.
		/// </summary>
		/// <value><c>true</c> if this object is deleted; otherwise, <c>false</c>.</value>
		public bool IsDeleted
		{
			get
			{
				return (CoreObject == null) || CoreObject.IsDeleted;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a link.
		/// </summary>
		/// <value><c>true</c> if this instance is a link; otherwise, <c>false</c>.</value>
		public bool IsLink
		{
			get
			{
				return CoreObject.IsLink;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance my be multi relation queried
		/// using IBrowsable.GetRelatedObjects(collectionOfRelations).
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance may using multi relation queried; otherwise, <c>false</c>.
		/// </value>
		public bool SupportsMultiRelationQuery
		{
			get
			{
				return CoreObject.SupportsMultiRelationQuery;
			}
		}
		#endregion IBrowsable Members

		/// <summary>
		/// Initializes the PropertyAdapterDictionary if it was not already initialized.
		/// </summary>
		protected override void InitializePropertyAdapterDictionaryIfRequired()
		{
			if (PropertyAdapterDictionary == null)
			{
				PropertyAdapterDictionary = new PropertyAdapterDictionaryPlusDataBlock(this);
			}
		}

		/// <summary>
		/// Fires the write notification if an attribute from the block's expando attribute set has changed and by writing.
		/// </summary>
		/// <param name="attributeChange">The attribute change information.</param>
		protected override void FireWriteNotification(IAttributeChange attributeChange)
		{
			// Modification is the default timestamp for every handled attribute; only the
			// IsWriteProtectedInAS and Unlinked branch overrides it.
			TimestampType timestampType = TimestampType.Modification; // required by wf fingerprint recognition
			if (attributeChange == null)
			{
				throw new ArgumentNullException("attributeChange");
			}

			switch (attributeChange.AttributeName)
			{
				case "OMSpTypeModified":
					//if not protected a new block must be compiled
					if (BlockLogicExtension.IsKnowHowProtectionActive(this, false) == false)
					{
						this.CurrentChangeState = ChangeState.Dirty;
					}
					// Falls through to the common notification with the Modification timestamp
					// still set, because only the IsWriteProtectedInAS and Unlinked cases switch
					// it to CR.
					goto case "DBAccessibleFromOPCUA";
				case "IsWriteProtectedInAS":
				case "Unlinked":
					//Throw CRTimestamps to force restart and full download of projects with UserIECplus components after an export action
					timestampType = TimestampType.CR;
					this.BlockInterface.NotifyUnlinkedStateChanged(false);
					goto case "DBAccessibleFromOPCUA";
				case "OnlySymbolicAccess":
					this.BlockInterface.NotifySymbolicAccessChanged();
					goto case "DBAccessibleFromOPCUA";
				case "DBAccessibleFromOPCUA":
				case "DBAccessibleFromWebserver":
					FireWriteNotification(attributeChange, timestampType);
					break;
				default:
					base.FireWriteNotification(attributeChange);
					break;
			}
		}

		protected override void FireUpdateBLNotification(IAttributeChange attributeChange)
		{
			if (attributeChange == null)
			{
				throw new ArgumentNullException("attributeChange");
			}

			switch (attributeChange.AttributeName)
			{
				case "Unlinked":
					this.BlockInterface.NotifyUnlinkedStateChanged(true);
					goto case "DBAccessibleFromOPCUA";
				case "DBAccessibleFromOPCUA":
					this.FirePropertyChangedEvent(attributeChange.AttributeSetInfo.FullName, attributeChange.AttributeName);
					break;
				default:
					base.FireUpdateBLNotification(attributeChange);
					break;
			}
		}

		protected override TimestampType OnBlockNameChangedWrite()
		{
			this.SetBlockNameModified();
			// Notify change the DB's block interface so that instance member names are updated
			this.NotifyBlockInterfaceNameRelevantChange();
			return TimestampType.OM;
		}

		/// <summary>
		/// Gets the related objects of a particular relation.
		/// This currently just returns an empty collection child collection 
		/// because this workaround has been introduced since actually there currently
		/// is no relation between datablocks and blockfiles.
		/// </summary>
		/// <param name="relationName">Name of the relation.</param>
		/// <param name="filter">The filter conditions to apply or null.</param>
		/// <param name="sorter">The sort order definitions to apply or null.</param>
		/// <param name="preloadAttributes">Names of preload attributes or null to not preload anything.</param>
		/// <param name="collectionBehavior">The behavior of the browsable collection.</param>
		/// <returns>Empty BrowsableCollection</returns>
		public override IBrowsableCollection GetRelatedObjects(string relationName, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
		{
			return new BrowsableCollection(collectionBehavior);
		}

		protected override void OnCreate(object customInitializer)
		{
			base.OnCreate(customInitializer);
			// The "as" cast gives null for a non-core initializer, so the extension method is
			// called with null; only a code block source copies ToFB_IDB and OnlySymbolicAccess,
			// and it is passed on to the retentivity default below.
			ICodeBlock sourceBlock = (customInitializer as ICoreObject).GetIECPLObject() as ICodeBlock; // For Optimized IDB assignment
			if (sourceBlock != null)
			{
				bool toFBOrToIDBFlag = sourceBlock.GetBlockAttribute(BlockAttribute.ToFBOrToIDBFlag);
				this.SetBlockAttribute(BlockAttribute.ToFBOrToIDBFlag, toFBOrToIDBFlag);

				bool onlySymbolicAccess = sourceBlock.OnlySymbolicAccess;
				(this as IPlusDataBlock).OnlySymbolicAccess = onlySymbolicAccess;
			}

			this.LoadObject.LoadType = "PLUSBLOCK";
			// Persisted before the access defaults so that those defaults see only attributes that
			// were really set.
			this.ExpandoInformation.PersistDefaultValues();

			IGenericAttributeSet expandoAttributes = CoreObject.GetIECPLExpandoData();
			this.SetDefaultForDBAccessibleFromOPCUA(expandoAttributes);
			this.SetDefaultForDBAccessibleFromWebserver(expandoAttributes);

			if (BlockUtil.IsRetentivityFeatureEnabled())
			{
				this.SetDefaultRetentivity(expandoAttributes, sourceBlock);
			}
		}

		public override void OnInitialize(ICoreObject obj, IInitializeParams initParams)
		{
			// In an unknown creation context no initialization is done at all.
			if (GlobalContext.CurrentContext == OperationContext.Unknown)
			{
				return;
			}
			// Base class handles initialization from specified custom initializer object.
			this.InitializeObjectFromInitializer(obj, initParams);

			Block.CheckAutonumberAndNumberForOpennessImport(obj, initParams);
		}

		private void SetDefaultForDBAccessibleFromOPCUA(IGenericAttributeSet expandoAttributes)
		{
			// Any stored value, whether true or false, is kept; only an empty slot receives a
			// default.
			if (expandoAttributes.GetAttribute<object>("DBAccessibleFromOPCUA", null) != null)
			{
				return; // The attribute was already set with a valid value
			}

			// In openness mode, or when the setting is true, nothing is stored, and the getter
			// then reports its true default.
			if (!OpnsStaticHelper.IsOpennessModeActive(this.BlockWorkingContext)
				&& InternalFeatureSet.IsLanguageFeatureSupported(LanguageFeature.OpcUaAccess)
				&& SettingsService.GetValue<bool>("Simatic/Lang/Frame/NewBlockDefaults/SetDBAccessibleFromOPCUA") == false)
			{
				expandoAttributes.SetAttribute("DBAccessibleFromOPCUA", false);
			}
		}

		private void SetDefaultForDBAccessibleFromWebserver(IGenericAttributeSet expandoAttributes)
		{
			if (expandoAttributes.GetAttribute<object>("DBAccessibleFromWebserver", null) != null)
			{
				return; // The attribute was already set with a valid value
			}

			if (!OpnsStaticHelper.IsOpennessModeActive(this.BlockWorkingContext)
				&& InternalFeatureSet.IsLanguageFeatureSupported(LanguageFeature.WebAccessForDBs)
				&& SettingsService.GetValue<bool>("Simatic/Lang/Frame/NewBlockDefaults/SetDBAccessibleFromWebserver") == false)
			{
				expandoAttributes.SetAttribute("DBAccessibleFromWebserver", false);
			}
		}

		private void SetDefaultRetentivity(IGenericAttributeSet expandoAttributes, ICodeBlock sourceBlock)
		{
			if (expandoAttributes.GetAttribute<string>("Retentivity", null) != null)
			{
				return;
			}

			if (!OpnsStaticHelper.IsOpennessModeActive(this.BlockWorkingContext))
			{
				DataBlockKind dataBlockType = DatablockType.Type;
				// An IDB copies the retentivity of its source only when it was created from a code
				// block; without one it falls to the later branches.
				if (dataBlockType == DataBlockKind.TypeGlobalIDB && sourceBlock != null)
				{
					// Optimized IDBs shall have the retentive setting of their original DBs
					SetRetentivityForIDB(expandoAttributes, sourceBlock);
				}
				else if ((int)dataBlockType == 0x103)
				{
					// For std. DBs we set non-retain to have a behaviour like in V16 and earlier.
					expandoAttributes.SetAttribute("Retentivity", Block.GetRetentivityString(1));
				}
				else
				{
					// For other DBs we set the default defined in global settings.
					SetRetentivityFromGlobalSettings(expandoAttributes);
				}
			}
		}

		private static void SetRetentivityForIDB(IGenericAttributeSet expandoAttributes, ICodeBlock codeBlock)
		{
			//If OptimizedBlockAccess is off the IDB is non-retain 
			if (codeBlock.OnlySymbolicAccess)
			{
				object retentivityOriginalDB = ((IExpandoAttributeAccess)codeBlock).GetExpandoBlockAttribute("Retentivity");
				if (retentivityOriginalDB != null)
				{
					expandoAttributes.SetAttribute("Retentivity", retentivityOriginalDB);
				}
			}
			else
			{
				expandoAttributes.SetAttribute("Retentivity", Block.GetRetentivityString(1));
			}
		}
	}
}

/*
 * Reads exported ident XML back into an ident manager, and counts or rewrites such XML.
 * GetIdentRefIdUidForXml drives the import: it seeks the Ident element and reads its Version
 * attribute. CheckAndCorrectXml then upgrades older XML step by step, a reader is chosen for the
 * version, and cross-reference net ids and UIds are patched. Subclasses build the idents through
 * CreateAccessFromXml and CreateEmbeddedIdentFromXml. Every XmlReader created here uses the one
 * XmlReaderSettings built in the constructor. IdentContainerUpdate works separately on a whole XML
 * string with LINQ to XML, setting to Read those cross-references of an ident definition that also
 * belong to idents holding its index copies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Instruction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
	/// <summary>
	/// Base for ident XML import; subclasses must supply CreateEmbeddedIdentFromXml and may
	/// override CreateAccessFromXml, which returns null here.
	/// </summary>
	internal abstract class GeneralIdentManagerXml
	{
		/// <summary>
		/// Ident manager passed to the constructor; used for the read-only check, the working
		/// context, ident lookup by RefId and the extraction interface handed to the version
		/// readers.
		/// </summary>
		public BaseIdentManager ParentBaseIdentManager
		{
			get;
		}

		/// <summary>
		/// Shared by every XmlReader this class creates, so the Name-based loops here are not
		/// stopped by whitespace or comment nodes.
		/// </summary>
		protected XmlReaderSettings XmlReaderSetting
		{
			get;
			set;
		}

		/// <summary>
		/// Serializer factory of the type system for the parent's working context, set once in the
		/// constructor.
		/// </summary>
		protected ISplTypeSerializerFactory TypeSerializerFactory
		{
			get;
			set;
		}

		/// <summary>
		/// Type factory of the parent manager, passed to each version-specific ident reader.
		/// </summary>
		protected IImTypeFactory TypeFactory
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the IDENT XML version.
		/// </summary>
		/// <value>The version.</value>
		public Version XmlVersion
		{
			get;
			private set;
		}

		internal GeneralIdentManagerXml(BaseIdentManager parentIdentManager)
		{
			ParentBaseIdentManager = parentIdentManager;
			TypeSerializerFactory = SplTypes.GetTypeSystem(parentIdentManager.WorkingContext).GetSerializerFactory();
			// The cast throws InvalidCastException if the parent does not implement
			// IBaseIdentManagerPrivate.
			TypeFactory = ((IBaseIdentManagerPrivate)parentIdentManager).ImTypeFactory;
			// Starts from the secure reader settings and only relaxes comment and whitespace
			// handling.
			XmlReaderSetting = SecureXmlReaderSettings.CreateXmlReaderSettings();
			XmlReaderSetting.IgnoreComments = true;
			XmlReaderSetting.IgnoreWhitespace = true;
			// Fixed value reported by GetXmlVersion; it is not taken from any imported XML.
			XmlVersion = new Version(15, 0, 0, 1);
		}


		/// <summary>
		/// Imports one Ident from reader. The XML is upgraded, parsed by the reader for its
		/// original version, and its locations shifted by uIdOffset with compileUnitRefId as
		/// default net id. refId is the RefId written in the XML unless CreateAccessFromXml returns
		/// an ident, whose RefId then wins; updateInfo stays null when there is no Access part.
		/// </summary>
		public void GetIdentRefIdUidForXml(XmlReader reader, int compileUnitRefId, int uIdOffset, out int refId, out int uId, out OperandUpdateInfo? updateInfo, ImportExportFlags flags)
		{
			// The read-only check runs before anything is read from the XML.
			ParentBaseIdentManager.EnsureNotInReadOnlyMode();
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}


			// Skips forward to the Ident element; if there is none the loop stops at EOF and the
			// version read below falls back to 0.0.0.
			while (reader.Name != "Ident" && !reader.EOF)
			{
				reader.Read();
			}

			Version identXmlVersion = ReadIdentVersion(reader);

			// The original reader is consumed by ReadOuterXml and replaced by one over the
			// upgraded XML; passing null leaves RefId 0 values unchanged.
			reader = CheckAndCorrectXml(reader, null, identXmlVersion);

			bool insideCreateSyslib = LibraryHelper.WorkingWithinCreateSysLib(this.ParentBaseIdentManager.WorkingContext);
			// The reader is chosen by the version read before the upgrade, not by the upgraded
			// one.
			IdentXmlType identData = GetVersionSpecificIdentXmlReader(identXmlVersion, insideCreateSyslib).ReadIdentData(reader);
			// Only the reader over the upgraded XML is closed here.
			reader.Close();

			uId = 0;
			PatchXRefLocations(identData, compileUnitRefId, uIdOffset);
			if (identData.XRefLocations != null && identData.XRefLocations.Count > 0)
			{
				// With locations present, uId is the patched UId of the first one; otherwise it
				// stays 0.
				uId = identData.XRefLocations[0].UId;
			}

			refId = identData.RefId;
			IIdent accessIdent = null;
			updateInfo = null;
			if (identData.Access != null)
			{
				accessIdent = CreateAccessFromXml(out updateInfo, flags, identData);
			}

			if (accessIdent != null)
			{
				refId = accessIdent.RefId;
			}
		}

		/// <summary>
		/// Reads the Version attribute of the current element; a missing or empty value becomes
		/// 0.0.0, which sends the XML through every upgrade step, and a malformed value makes the
		/// Version constructor throw.
		/// </summary>
		protected Version ReadIdentVersion(XmlReader reader)
		{
			string identVersionString = reader["Version"];
			if (string.IsNullOrEmpty(identVersionString))
			{
				identVersionString = "0.0.0";
			}

			Version identXmlVersion = new Version(identVersionString);
			return identXmlVersion;
		}

		/// <summary>
		/// For each IdentContainer it finds the next following Ident and then that Ident's
		/// siblings; ReadToNextSibling skips children, so Idents nested inside an Ident are not
		/// counted. Example: one container holding three sibling Idents, each with an index Ident
		/// inside, gives 3.
		/// </summary>
		public int GetNumberofIdentsForXml(string externalXml)
		{
			if (externalXml == null)
			{
				throw new ArgumentNullException("externalXml");
			}

			int identCount = 0;
			var reader = XmlReader.Create(new StringReader(externalXml), XmlReaderSetting);
			while (reader.ReadToFollowing("IdentContainer"))
			{
				if (reader.ReadToFollowing("Ident"))
				{
					identCount++;
					while (reader.ReadToNextSibling("Ident"))
					{
						identCount++;
					}
				}
			}

			reader.Close();
			return identCount;
		}

		/// <summary>
		/// Rebuilds the cross-reference list: each UId is shifted by uIdOffset, a NetId of 0
		/// becomes compileUnitRefId and a null name becomes the default name. Example: UId 5, NetId
		/// 0, offset 100 and compile unit 7 give UId 105 and NetId 7. Instruction usages are
		/// re-keyed first, even when there are no locations.
		/// </summary>
		protected void PatchXRefLocations(IdentXmlType identData, int compileUnitRefId, int uIdOffset)
		{
			PatchNetIdOfIdentData(identData, compileUnitRefId);
			if (identData.XRefLocations == null || identData.XRefLocations.Count == 0)
			{
				return;
			}

			// New CrossRefLocation objects replace the list instead of the read ones being changed
			// in place.
			var patchedLocations = new List<CrossRefLocation>();
			foreach (var xRefLocation in identData.XRefLocations)
			{
				int uId = xRefLocation.UId + uIdOffset;
				int netId = ((xRefLocation.NetId == 0) ? compileUnitRefId : xRefLocation.NetId);
				var location = new CrossRefLocation(xRefLocation.AccessKind, xRefLocation.LineNo, xRefLocation.Name ?? Normalized.IIdentXRefLocation_DefaultName, netId, xRefLocation.OperationId, uId, xRefLocation.Hidden);
				patchedLocations.Add(location);
			}

			identData.XRefLocations = patchedLocations;
		}

		/// <summary>
		/// Only an Access part holding an instruction has usages keyed by net id; other access
		/// kinds pass through unchanged.
		/// </summary>
		private void PatchNetIdOfIdentData(IdentXmlType identData, int compileUnitRefId)
		{
			if (identData.Access != null && identData.Access.ItemBL == IdentXmlTypes.Instruction)
			{
				PatchNetIdOfInstructionXml((InstructionXmlType)identData.Access.Item, compileUnitRefId);
			}
		}

		/// <summary>
		/// Re-keys every instruction usage to compileUnitRefId while keeping its UId and value. A
		/// fresh dictionary is built because the keys themselves change.
		/// </summary>
		private void PatchNetIdOfInstructionXml(InstructionXmlType instructionXml, int compileUnitRefId)
		{
			IDictionary<InstructionUsageKey, InstructionUsageValue> dictionary = new Dictionary<InstructionUsageKey, InstructionUsageValue>();
			foreach (KeyValuePair<InstructionUsageKey, InstructionUsageValue> identUsage in instructionXml.IdentUsages)
			{
				InstructionUsageKey instructionUsageKey = new InstructionUsageKey();
				instructionUsageKey.NetId = compileUnitRefId;
				instructionUsageKey.UId = identUsage.Key.UId;
				dictionary.Add(instructionUsageKey, identUsage.Value);
			}

			instructionXml.IdentUsages = dictionary;
		}


		/// <summary>
		/// Upgrades the current element's outer XML in a chain: below 1.0 via the V1.05-to-V11
		/// converter, below 12 to 12, 12 with build 0 to 12.0.1, below 13 to 13, and 13 with build
		/// 0 to 13.0.1. Each step updates the working version so the next condition sees the
		/// converted level. Example: 0.0.0 runs all five converters, 12.0.1 the last two, 14 none.
		/// </summary>
		protected XmlReader CheckAndCorrectXml(XmlReader reader, List<int> xmlRefIds, Version identXmlVersion)
		{
			string incomingXml = reader.ReadOuterXml();
			if (identXmlVersion.Major < 1 || (identXmlVersion.Major == 1 && identXmlVersion.Minor < 0))
			{
				IdentXmlConverterV105ToV11 identXmlConverterV105ToV = new IdentXmlConverterV105ToV11();
				incomingXml = identXmlConverterV105ToV.Convert(incomingXml);
				// RefId renumbering only happens when the caller passes a non-empty list of RefIds
				// already in use.
				if (xmlRefIds != null && xmlRefIds.Count > 0)
				{
					SecureXmlDocument secureXmlDocument = new SecureXmlDocument();
					secureXmlDocument.LoadXml(incomingXml);
					string xpath = ".//*[@RefId]";
					XmlNodeList xmlNodeList = secureXmlDocument.SelectNodes(xpath);
					if (xmlNodeList != null)
					{
						foreach (XmlNode item in xmlNodeList)
						{
							if (!(item is XmlElement) || item.Attributes == null)
							{
								continue;
							}

							XmlAttribute xmlAttribute = item.Attributes["RefId"];
							// An element whose RefId parses as 0 gets the smallest positive id
							// that is neither in xmlRefIds nor known to the parent manager. That
							// id joins the list so later zero RefIds get distinct ones. Example:
							// list {1, 2} with 3 already in the manager gives 4.
							if (xmlAttribute != null && !string.IsNullOrEmpty(xmlAttribute.Value) && int.TryParse(xmlAttribute.Value, out int result) && result == 0)
							{
								int newRefId = 1;
								while (xmlRefIds.Contains(newRefId) || ParentBaseIdentManager.Get(newRefId) != null)
								{
									newRefId++;
								}

								xmlRefIds.Add(newRefId);
								xmlAttribute.Value = newRefId.ToString(CultureInfo.InvariantCulture);
							}
						}
					}

					incomingXml = secureXmlDocument.OuterXml;
				}

				identXmlVersion = new Version(11, 0, 0, 0);
			}

			if (identXmlVersion.Major < 12)
			{
				IdentXmlConverterV11ToV12 identXmlConverterV11ToV = new IdentXmlConverterV11ToV12(this);
				incomingXml = identXmlConverterV11ToV.Convert(incomingXml);
				identXmlVersion = new Version(12, 0, 0, 0);
			}

			if (identXmlVersion.Major == 12 && identXmlVersion.Build < 1)
			{
				IdentXmlConverterV12ToV1201 identXmlConverterV12ToV = new IdentXmlConverterV12ToV1201(this);
				incomingXml = identXmlConverterV12ToV.Convert(incomingXml);
				identXmlVersion = new Version(12, 0, 1, 0);
			}

			if (identXmlVersion.Major < 13)
			{
				IdentXmlConverterV12_0_1ToV13 identXmlConverterV12_0_1ToV = new IdentXmlConverterV12_0_1ToV13();
				incomingXml = identXmlConverterV12_0_1ToV.Convert(incomingXml);
				identXmlVersion = new Version(13, 0, 0, 0);
			}

			if (identXmlVersion.Major == 13 && identXmlVersion.Build < 1)
			{
				IdentXmlConverterV13ToV13_0_1 identXmlConverterV13ToV = new IdentXmlConverterV13ToV13_0_1();
				incomingXml = identXmlConverterV13ToV.Convert(incomingXml);
			}


			// The new reader uses the shared settings and is advanced once so it sits on the first
			// node of the converted XML.
			XmlReader xmlReader = XmlReader.Create(new StringReader(incomingXml), XmlReaderSetting);
			xmlReader.Read();
			return xmlReader;
		}

		/// <summary>
		/// One access object per entry, in input order; an empty list gives an empty array.
		/// </summary>
		internal IAccessObject[] CreateAccessObjectsFromXml(IList<CrossRefLocation> xrefLocations, ImportExportFlags flags, List<AccessObjectXmlType> accessObjData)
		{
			List<IAccessObject> accessObjects = new List<IAccessObject>();
			foreach (AccessObjectXmlType accObjDatum in accessObjData)
			{
				accessObjects.Add(CreateAccessObjectFromXml(xrefLocations, flags, accObjDatum));
			}

			return accessObjects.ToArray();
		}

		/// <summary>
		/// Creates each index ident through the subclass first, collecting the resulting RefIds in
		/// index order for the access object.
		/// </summary>
		protected IAccessObject CreateAccessObjectFromXml(IList<CrossRefLocation> xrefLocations, ImportExportFlags flags, AccessObjectXmlType accObjData)
		{
			IImType instanceType = ImTypeFactory.CreateImTypeFromOperandType(accObjData.ImType.TypeClass);
			IImType arrayType = ImTypeFactory.CreateArrayImTypeFromOperandType(accObjData.ImArrayType.TypeClass);
			List<int> indexRefIds = new List<int>();
			foreach (IdentXmlType identDatum in accObjData.IndexIdents)
			{
				IList<CrossRefLocation> location = xrefLocations;
				// When the first location is not temporary, each index gets copies with write
				// access replaced by read access; a null, empty or temporary list is handed to
				// every index as the same instance.
				if ((xrefLocations?.Count ?? 0) > 0 && !IdentManagerInternalHelper.IsTemporaryXRef(xrefLocations[0]))
				{
					location = new List<CrossRefLocation>();
					foreach (CrossRefLocation xRefLocation in xrefLocations)
					{
						location.Add(IdentManagerInternalHelper.ReplaceWriteByReadAccessKind_ForXRef_UsedInsideIndexIdents(xRefLocation));
					}
				}

				// Overwrites the locations read for the index ident with those of the owning
				// access.
				identDatum.XRefLocations = location;
				CreateEmbeddedIdentFromXml(out int refId, flags, identDatum, isIndex: true);
				indexRefIds.Add(refId);
			}

			// The bit size is derived from the type class of ImType.
			return new AccessObject(accObjData.Name, indexRefIds.ToArray(), instanceType, arrayType, 0u, (int)Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.IIECPLTypeSystemExtensions.TypeToBitsize(accObjData.ImType.TypeClass), accObjData.DerefFlagsValue, null);
		}

		/// <summary>
		/// creates an ident for the access type
		/// must be overriden by the Ident ident managers
		/// </summary>
		/// <param name="updateInfo"></param>
		/// <param name="flags"></param>
		/// <param name="identData"></param>
		/// <returns></returns>
		protected virtual IIdent CreateAccessFromXml(out OperandUpdateInfo? updateInfo, ImportExportFlags flags, IdentXmlType identData)
		{
			// Returning null leaves GetIdentRefIdUidForXml using the RefId from the XML.
			updateInfo = null;
			return null;
		}

		/// <summary>
		/// creates an ident for the embedded ident, needs to be overriden by specific ident managers and simple ident manager
		/// </summary>
		/// <param name="refId"></param>
		/// <param name="flags"></param>
		/// <param name="embeddedIdentData"></param>
		protected abstract void CreateEmbeddedIdentFromXml(out int refId, ImportExportFlags flags, IdentXmlType embeddedIdentData, bool isIndex = false);

		/// <summary>
		/// Gets the version specific Ident XmlReader.
		/// </summary>
		/// <param name="identXmlVersion"></param>
		/// <param name="insideCreateSyslib"></param>
		/// <returns>The correct IdentXmlReader for a specific version.</returns>
		protected IIdentXmlReader GetVersionSpecificIdentXmlReader(Version identXmlVersion, bool insideCreateSyslib)
		{
			if (identXmlVersion < ProjectVersionConstants.V15_00)
			{
				//V14 case
				return new IdentXmlReaderV14(ParentBaseIdentManager.ExtractionInterface, insideCreateSyslib, TypeFactory);
			}

			//V15 case
			if (identXmlVersion.Revision == 0)
			{
				return new IdentXmlReaderV15(ParentBaseIdentManager.ExtractionInterface, insideCreateSyslib, TypeFactory);
			}

			return new IdentXmlReaderV15_0_0_1(ParentBaseIdentManager.ExtractionInterface, insideCreateSyslib, TypeFactory);
		}

		/// <summary>
		/// Gets the ident xml version.
		/// </summary>
		/// <returns>The <see cref="T:System.Version" /> of <see cref="P:Siemens.Welrator.Lang.IdentManager.DOL.ExportImport.GeneralIdentManagerXml.XmlVersion" /> this instance is using.</returns>
		public Version GetXmlVersion()
		{
			return XmlVersion;
		}

		/// <summary>
		/// parses the operand type from a string
		/// </summary>
		/// <param name="attString"></param>
		/// <returns></returns>
		internal static TypeClass ParseOperandType(string attString)
		{
			// With throwIfNotSucceeded set, an unparsable string leads to an exception instead of
			// a default TypeClass.
			OperandTypeUtilites.TryParse(attString, out TypeClass result, throwIfNotSucceeded: true);
			return result;
		}

		/// <summary>
		/// Maps a format name case-insensitively, via ToUpperInvariant; any unlisted name gives
		/// Format.Undefined and a null string throws NullReferenceException.
		/// </summary>
		internal static Format ParseFormat(string attString)
		{
			switch (attString.ToUpperInvariant())
			{
				case "DEC_SIGNED":
					return Format.DecSigned;
				case "DEC_UNSIGNED":
					return Format.DecUnsigned;
				case "REAL":
					return Format.Real;
				case "BIN":
					return Format.Bin;
				case "POINTER":
					return Format.Pointer;
				case "CHAR_SEQUENCE":
					return Format.CharSequence;
				case "DEC_SEQUENCE":
					return Format.DecSequence;
				case "HEX":
					return Format.Hex;
				case "S5COUNT":
					return Format.S5count;
				case "TIME":
					return Format.Time;
				case "DATE":
					return Format.Date;
				case "TOD":
					return Format.Tod;
				case "S5TIME":
					return Format.S5Time;
				case "BOOL":
					return Format.Bool;
				case "OCT":
					return Format.Oct;
				case "BCD":
					return Format.Bcd;
				case "DATE_TIME":
					return Format.DateTime;
				case "STRING":
					return Format.String;
				case "ANY":
					return Format.Any;
				case "NUMBER":
					return Format.Number;
				case "CHAR":
					return Format.Char;
				case "HEX_SEQUENCE":
					return Format.HexSequence;
				default:
					return Format.Undefined;
			}
		}

		internal static List<CrossRefLocation> ReadCrossRefInfos(XmlReader reader, int compileUnitRefId)
		{
			List<CrossRefLocation> crossRefLocations = new List<CrossRefLocation>();
			reader.Read();
			while (reader.Name != "CrossRefInfo")
			{
				CrossRefLocation item = new CrossRefLocation(CrossRefAccessKind.NoAccess, 0, Normalized.IIdentXRefLocation_DefaultName, compileUnitRefId, 0, 0, paramXRefHidden: false);
				if (reader.Name == "XRefItem")
				{
					string attribute = reader["UId"];
					if (attribute != null)
					{
						// Numbers are parsed as base-10 integers; a non-numeric value throws.
						item.UId = Convert.ToInt32(attribute, 10);
					}

					attribute = reader["LineNo"];
					if (attribute != null)
					{
						item.LineNo = Convert.ToInt32(attribute, 10);
					}
					else
					{
						item.LineNo = 0;
					}

					attribute = reader["Usage"];
					if (attribute != null)
					{
						// Usage must be an exact CrossRefAccessKind member name; Enum.Parse throws
						// otherwise.
						CrossRefAccessKind crossRefAccessKind = (CrossRefAccessKind)System.Enum.Parse(typeof(CrossRefAccessKind), attribute);
						item.AccessKind = crossRefAccessKind;
					}

					attribute = reader["Instruction"];
					if (attribute != null)
					{
						item.OperationId = Convert.ToInt32(attribute, 10);
					}
					else
					{
						item.OperationId = 0;
					}

					attribute = reader["NetId"];
					if (attribute != null)
					{
						// A NetId attribute replaces compileUnitRefId, including an explicit 0.
						item.NetId = Convert.ToInt32(attribute, 10);
					}

					attribute = reader["XRefHidden"];
					if (!string.IsNullOrEmpty(attribute))
					{
						item.Hidden = bool.Parse(attribute);
					}
					else
					{
						item.Hidden = false;
					}

					attribute = reader["Name"];
					if (!string.IsNullOrEmpty(attribute))
					{
						item.Name = attribute;
					}

					// A non-empty XRefItem has an end tag that is stepped onto here, so the loop's
					// next Read moves past it.
					if (!reader.IsEmptyElement)
					{
						reader.Read();
					}
				}

				crossRefLocations.Add(item);
				reader.Read();
			}

			// Moves past the CrossRefInfo end tag so the caller continues after it.
			reader.Read();
			return crossRefLocations;
		}
	}

	/// <summary>
	/// Rewrites ident XML so that cross-references of an ident definition, matched against the
	/// idents holding its index copies, are marked Read; only UpdateIndexAccessKind is public.
	/// </summary>
	internal class IdentContainerUpdate
	{
		/// <summary>
		/// Returns the RefID attribute of the passed XElement.
		/// Returns the first one found ignoring case.
		/// </summary>
		/// <param name="element">The element to search in.</param>
		/// <returns></returns>
		private static XAttribute GetRefIdAttribute(XElement element)
		{
			// Only the spellings RefId and then RefID are tried, since XName lookup is
			// case-sensitive.
			XAttribute refIdAttribute = element.Attribute("RefId");
			if (refIdAttribute == null)
			{
				refIdAttribute = element.Attribute("RefID");
			}

			return refIdAttribute;
		}

		/// <summary>
		/// Checks if the passed XElement has an attribute named Version and returns it
		/// if its major version is 13 or lower.
		/// 
		/// Snapshot versions do not have a Version XML attribute and older ones are converted on load.
		/// </summary>
		/// <param name="element">The element to check.</param>
		/// <returns></returns>
		private static XAttribute CheckVersionAttribute(XElement element)
		{
			XAttribute versionAttribute = element.Attribute("Version");
			if (versionAttribute != null)
			{
				// A malformed Version value makes the Version constructor throw.
				Version currentVersion = new Version(versionAttribute.Value);

				if (currentVersion.Major <= 13)
				{
					return versionAttribute;
				}
			}

			return null;
		}

		/// <summary>
		/// Search in xmlDoc for all Idents that are defined more than once.
		/// This can happen to the Index idents of POINTER DBs.
		/// </summary>
		/// <param name="xDoc"></param>
		/// <returns></returns>
		private static IEnumerable<IGrouping<int, XElement>> GetAllIdentsDefineMoreThanOnce(XDocument xDoc)
		{
			// Takes Ident elements (any case) with a RefId in document order while each has a
			// Version of 13 or lower. TakeWhile stops at the first that does not, so later Idents
			// are never grouped. Groups keyed by the parsed RefId are kept only with two or more
			// elements; evaluation is deferred until enumeration.
			return xDoc.Descendants()
				.Where(element => string.Equals(element.Name.LocalName, "Ident", StringComparison.InvariantCultureIgnoreCase))
				.Where(element => GetRefIdAttribute(element) != null)
				.TakeWhile(element => CheckVersionAttribute(element) != null)
				.GroupBy(element => int.Parse(GetRefIdAttribute(element).Value))
				.Where(@group => @group.Count() > 1);
		}

		/// <summary>
		/// For an index Ident definition get the ident that references it
		/// </summary>
		/// <param name="indexDefinitionsToCheck"></param>
		/// <returns></returns>
		private static XElement GetReferendingIdentNodeFromIndexDefinition(XElement indexDefinitionsToCheck)
		{
			// Walks up to the nearest enclosing Ident element; returns null when there is none.
			XElement XParentElem = indexDefinitionsToCheck.Parent;
			while (XParentElem != null && !String.Equals(XParentElem.Name.LocalName, "Ident",
				StringComparison.InvariantCultureIgnoreCase))
			{
				XParentElem = XParentElem.Parent;
			}

			return XParentElem;
		}

		/// <summary>
		/// For a referencing Ident get all XRef nodes above it
		/// </summary>
		/// <param name="referencingIdentNode"></param>
		/// <returns> NetId, UId </returns>
		private static List<Tuple<string, string>> GetAllXRefNodesFromReferencingIdent(XElement referencingIdentNode)
		{
			if (referencingIdentNode == null)
			{
				return new List<Tuple<string, string>>(0);
			}

			// Descendants covers every nested level, so XRefItems inside the index copy itself are
			// collected too.
			IEnumerable<XElement> relevantXRefs = from element in referencingIdentNode.Descendants()
				where (string.Equals(element.Name.LocalName, "XRefItem",
					StringComparison.InvariantCultureIgnoreCase))
				select element;

			List<Tuple<string, string>> netIdUids = new List<Tuple<string, string>>();
			foreach (XElement element in relevantXRefs)
			{
				// A missing NetId or UId attribute throws NullReferenceException.
				netIdUids.Add(
					new Tuple<string, string>(element.Attribute("NetId").Value, element.Attribute("UId").Value));
			}

			return netIdUids;
		}


		/// <summary>
		/// In an Ident signature node with NetId and UId get the XRef Node to correct the Flag
		/// </summary>
		/// <param name="identDefinition"></param>
		/// <param name="netIdUIdToCheck"></param>
		/// <returns> Node to Update, null if there is none</returns>
		private static XElement GetXRefToUpdateFromIdentDefinition(XElement identDefinition, Tuple<string, string> netIdUIdToCheck)
		{
			// Values are compared as text, so a differently written number does not match;
			// XRefItems already marked Read are excluded and the first remaining match is
			// returned.
			IEnumerable<XElement> relevantXRefs = from element in identDefinition.Descendants()
				where (String.Equals(element.Name.LocalName, "XRefItem",
					StringComparison.InvariantCultureIgnoreCase))
				where (String.Equals(element.Attribute("NetId").Value, netIdUIdToCheck.Item1,
					StringComparison.InvariantCultureIgnoreCase))
				where (String.Equals(element.Attribute("UId").Value, netIdUIdToCheck.Item2,
					StringComparison.InvariantCultureIgnoreCase))
				where (!String.Equals(element.Attribute("Usage").Value, "Read",
					StringComparison.InvariantCultureIgnoreCase))
				select element;

			return relevantXRefs.FirstOrDefault();
		}

		/// <summary>
		/// Gets the XML from an XDocument
		/// </summary>
		/// <param name="xDoc"></param>
		/// <returns> xml as a string </returns>
		private static string GetStringFromXDocument(XDocument xDoc)
		{
			// The document is written indented into a StringBuilder; the writer is flushed so all
			// content reaches the builder before ToString.
			StringBuilder sb = new StringBuilder();
			XmlWriterSettings xwsettings = new XmlWriterSettings()
			{
				Indent = true
			};
			XmlWriter xWriter = XmlWriter.Create(sb, xwsettings);
			xDoc.WriteTo(xWriter);
			xWriter.Flush();

			return sb.ToString();
		}


		/// <summary>
		/// Split the Selection from the IEnumerable
		/// </summary>
		/// <param name="identToCheck"></param>
		/// <param name="identDefinition"></param>
		/// <param name="indexDefinitionsToCheck"></param>
		private static void SplitIdentAndIndexDefinition(IGrouping<int, XElement> identToCheck,
			out XElement identDefinition, out IEnumerable<XElement> indexDefinitionsToCheck)
		{
			indexDefinitionsToCheck = null;
			// The definition is the first element of the group whose parent is not an
			// AccessObject; every other element counts as an index copy. If every element sits
			// under an AccessObject, both outputs stay null.
			identDefinition = (from element in identToCheck
				where (!String.Equals(element.Parent.Name.LocalName, "AccessObject",
					StringComparison.InvariantCultureIgnoreCase))
				select element).FirstOrDefault();
			if (identDefinition != null)
			{
				// Copied into a local because an out parameter cannot be captured by the query's
				// lambda.
				var tmp = identDefinition;
				indexDefinitionsToCheck = from element in identToCheck
					where (element != tmp)
					select element;
			}
		}

		/// <summary>
		/// In case of a Pointer Idents with Index Idents the Index Ident definition
		/// does not hold the correct access kind.
		/// This changes it to read, as the index idents are read only.
		/// </summary>
		/// <param name="externalXml"></param>
		public void UpdateIndexAccessKind(ref string externalXml)
		{
			// Null, empty or whitespace input is left as is.
			if (string.IsNullOrWhiteSpace(externalXml))
			{
				return;
			}

			bool xmlChanged = false;

			XDocument xDoc = XDocument.Parse(externalXml);
			var identsDefinedMoreThanOnce = GetAllIdentsDefineMoreThanOnce(xDoc);

			// Example: Ident RefId 5 at top level has XRefItem NetId 3, UId 10, Usage Write. A
			// copy with RefId 5 sits under an AccessObject of an Ident whose XRefItem has NetId 3,
			// UId 10. The top-level Usage becomes Read.
			foreach (var identToCheck in identsDefinedMoreThanOnce)
			{
				XElement identDefinition;
				IEnumerable<XElement> indexDefinitionsToCheck;
				SplitIdentAndIndexDefinition(identToCheck, out identDefinition, out indexDefinitionsToCheck);
				if (identDefinition == null || indexDefinitionsToCheck == null)
				{
					continue;
				}

				foreach (var indexDefinitionToCheck in indexDefinitionsToCheck)
				{
					var referencingIdent = GetReferendingIdentNodeFromIndexDefinition(indexDefinitionToCheck);

					var netIdUIdsToCheck = GetAllXRefNodesFromReferencingIdent(referencingIdent);
					foreach (var netIdUIdToCheck in netIdUIdsToCheck)
					{
						var xRefToUpdate = GetXRefToUpdateFromIdentDefinition(identDefinition, netIdUIdToCheck);
						if (xRefToUpdate != null)
						{
							xRefToUpdate.Attribute("Usage").Value = "Read";
							xmlChanged = true;
						}
					}
				}
			}

			// The string is replaced only when an attribute changed, so unchanged input keeps its
			// original formatting.
			if (xmlChanged)
			{
				externalXml = GetStringFromXDocument(xDoc);
			}
		}
	}
}

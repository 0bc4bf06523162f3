/*
 * Reads identifier descriptions from XML and turns each one into an ident stored in the owning
 * IdentDepository. GetIdentsForXml walks every Ident element and keeps a merge dictionary for the
 * length of that call, mapping each reference id found in the XML to the id the ident ended up
 * with in the depository. The overridden CreateAccessFromXml uses this dictionary to reuse idents
 * that were already read and to redirect named values to their stored types. The per-kind
 * Create*FromXml helpers build a chain of temp data objects, wrap the ident in its matching
 * deposit and bind it to the depository.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentDepository
{
	/// <summary>
	/// This class provides xml functionality for the IdentDepository class
	/// </summary>
	internal sealed class IdentDepositoryXml : GeneralIdentManagerXml, IIdentDepositoryXml
	{
		/// <summary>
		/// Maps a reference id read from the XML to the reference id used in the depository, which
		/// is either the same id or a newly assigned one. It is non-null only while GetIdentsForXml
		/// runs, so single-ident reads skip all merge lookups.
		/// </summary>
		private Dictionary<int, int> m_MergeDictionary;

		private IdentDepository ParentIdentDepository { get; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="identManager">Ident manager</param>
		internal IdentDepositoryXml(IdentDepository identManager):
			base(identManager)
		{
			// Kept with its concrete type so the helpers can store idents, look them up and reach
			// its temp reference id provider.
			this.ParentIdentDepository = identManager;
		}

		/// <summary>
		/// Gets the reference id of the ident described by the xml.
		/// </summary>
		///<param name="identXml">xml content of access</param>
		/// <returns>Reference id</returns>
		public int GetIdentRefIdForXml(string identXml)
		{
			// An empty string is rejected as well as null, both with ArgumentNullException.
			if (string.IsNullOrEmpty(identXml))
			{
				throw new ArgumentNullException("identXml");
			}

			var reader = System.Xml.XmlReader.Create(new StringReader(identXml), this.XmlReaderSetting);

			OperandUpdateInfo? updateInfo;
			// The update info is discarded; callers of this overload get only the resulting
			// reference id.
			var refId = this.GetIdentRefIdForXml(reader, out updateInfo);
			reader.Close();
			return refId;
		}

		/// <summary>
		/// Get the list of idents for xml
		/// </summary>
		/// <param name="externalXml">xml content with idents</param>
		/// <returns>Update information of the read idents</returns>
		public List<OperandUpdateInfo> GetIdentsForXml(string externalXml)
		{
			if (externalXml == null)
			{
				throw new ArgumentNullException("externalXml");
			}

			var reader = System.Xml.XmlReader.Create(new StringReader(externalXml), this.XmlReaderSetting);

			var updateInfo = new List<OperandUpdateInfo>();

			// Starts a fresh mapping for this batch; it is cleared again in the finally block.
			this.m_MergeDictionary = new Dictionary<int, int>();

			try
			{
			while (reader.Read())
			{
				// Reads one Ident element after another while the reader stays on an element named
				// Ident.
				while (!reader.EOF && reader.Name == "Ident" && reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					OperandUpdateInfo? updatInf;
					var refId = this.GetIdentRefIdForXml(reader, out updatInf);

					// An id that is already a merge target means the ident was reused rather than
					// newly created, so no second update entry is recorded for it.
					if (!this.m_MergeDictionary.ContainsValue(refId))
					{
						// A null update info means the ident kept its XML reference id, so it is
						// reported as newly created by import with the same id.
						this.SaveUpdateInfo(updatInf ?? new OperandUpdateInfo(SyntaxCheckReason.NewCreatedByImportFile, refId,
								IdentChangeTypes.None, ExtendedIdentChangeTypes.None), updateInfo);
					}
				}
			}

			}
			finally
			{
				// Clearing the dictionary keeps later single-ident reads from merging against this
				// batch's ids, even when reading throws.
				this.m_MergeDictionary = null;
				reader.Close();
			}
			return updateInfo;
		}

		protected override IIdent CreateAccessFromXml(out OperandUpdateInfo? updateInfo,
			ImportExportFlags flags, IdentXmlType identData)
		{
			IIdent ident;
			// An XML reference id seen earlier in this batch resolves to the ident already stored
			// under its mapped id, and nothing new is created or reported.
			if (this.m_MergeDictionary != null && this.m_MergeDictionary.ContainsKey(identData.RefId))
			{
				ident = this.ParentIdentDepository.Get(this.m_MergeDictionary[identData.RefId]);
				updateInfo = null;
			}
			else
			{
				// Decides whether the XML reference id can be kept or a new temp id must be
				// assigned.
				var data = this.CreateTempIdentData(identData.Name, identData.Scope, identData.RefId);

				switch (identData.Access.ItemBL)
				{
					case IdentXmlTypes.Constant:
						ident = this.CreateConstantFromXml(identData, data);
						break;
					case IdentXmlTypes.GlobalAccess:
						ident = this.CreateGlobalAccessFromXml(identData, data);
						break;
					case IdentXmlTypes.SimaticStorage:
						ident = this.CreateSimaticStorageFromXml(identData, data);
						break;
					case IdentXmlTypes.SimpleAccess:
						ident = this.CreateSimpleAccessFromXml(identData, data);
						break;
					case IdentXmlTypes.StructuredTagAccess:
						ident = this.CreateStructuredTagAccessFromXml(identData, data);
						break;
					case IdentXmlTypes.OBBlock:
						ident = this.CreateObBlockFromXml(identData, data);
						break;
					case IdentXmlTypes.NamedValueType:
						ident = this.CreateNamedValueTypeFromXml(identData, data);
						break;
					case IdentXmlTypes.NamedValue:
						ident = this.CreateNamedValueFromXml(identData, data);
						break;
					default:
						// Any kind not listed above becomes a plain ident holding only name, scope
						// and reference id.
						ident = this.ReadIdent(data);
						break;
				}

				// The ident is stored before the id comparison, so even a renumbered ident is
				// present in the depository when the update info is returned.
				this.ParentIdentDepository.StoreIdent(ident);

				// The ids differ only when CreateTempIdentData assigned a new one; the result
				// reports the move from the XML id to the stored id.
				if (identData.RefId != ident.RefId)
				{
					updateInfo = new OperandUpdateInfo(SyntaxCheckReason.ReplacedByTargetLocal, identData.RefId, ident.RefId,
						IdentChangeTypes.ReplacedByTargetLocal, ExtendedIdentChangeTypes.ChangedRefId);
				}
				else
				{
					updateInfo = null;
				}
			}
			return ident;
		}

		protected override void CreateEmbeddedIdentFromXml(out int refId, ImportExportFlags flags, IdentXmlType embeddedIdentData,
			bool isIndex = false)
		{
			refId = this.CreateEmbeddedDepositFromXml(embeddedIdentData);
		}

		private TempIdentData CreateTempIdentData(string name, OperandScope scope, int refId)
		{
			// A negative id that the depository does not use yet is kept as is. Example: refId -5
			// with ActRefId -3 lowers ActRefId to -5; with ActRefId -9 it stays unchanged.
			if (refId < 0 && this.ParentIdentDepository.Get(refId) == null)
			{
				if (this.ParentIdentDepository.RefIdProviderTemp.ActRefId > refId)
				{
					this.ParentIdentDepository.RefIdProviderTemp.ActRefId = refId;
				}

				return new TempIdentData(name, scope, refId, false, IdentStates.None);
			}

			// Non-negative ids, and negative ids already taken in the depository, get a fresh id
			// from the temp provider instead.
			var newRefId = this.ParentIdentDepository.RefIdProviderTemp.GetNewRefId();
			return new TempIdentData(name, scope, newRefId, false, IdentStates.None);
		}

		private TempStructuredTagAccessData CreateTempStructuredTagAccessData(TempSimpleAccessData tempSimpleAccessData)
		{
			// The structured tag part starts at 0; all read data lives in the wrapped simple
			// access data.
			return new TempStructuredTagAccessData(0, tempSimpleAccessData);
		}

		private TempSimpleAccessData CreateTempSimpleAccessData(SimpleAccessXmlType data,
			TempSimaticStorageData tempSimaticStorageData)
		{
			// DateTime.MinValue is used as the timestamp because the XML supplies none.
			return new TempSimpleAccessData(data.Range, DateTime.MinValue, data.SimpleAccessModifier, null, tempSimaticStorageData);
		}

		private TempConstantData CreateTempConstantData(ConstantXmlType constantData,
			TempOperandData tempOperandData)
		{
			// The constant is flagged dynamic exactly when the ident's scope is
			// OperandScope.Dynamic.
			return new TempConstantData(constantData.Value, constantData.ValueString,
				tempOperandData.TmpIdentData.Scope == OperandScope.Dynamic, constantData.FormatFlags, tempOperandData);
		}

		private TempSimaticStorageData CreateTempSimaticStorageData(IdentXmlType identData, ParameterArea area,
			TempStorageData tempStorageData)
		{
			var storage = (SimaticStorageXmlType)identData.Access.Item;

			// True for every area except InputArea; the simatic storage path passes NotDefined, so
			// it gets true there.
			var inputAreaIdent = (area != ParameterArea.InputArea);

			return new TempSimaticStorageData(
				storage.AbsOffset,
				null,
				0,
				area,
				storage.AccessModifier,
				this.CreateAccessObjectsFromXml(identData.XRefLocations, ImportExportFlags.OnlyDirectIdents,
					storage.AccessObjects),
					inputAreaIdent,
				true,
				Accessibility.NotDefined,
				tempStorageData);
		}

		private TempCodeBlockOperandData CreateTempCodeBlockOperandData(OBBlockXmlType obBlockData, TempTypeOperandData
			tempTypeOperandData)
		{
			// Only the parameter modification timestamp comes from the XML; the remaining code
			// block values start at false and 0.
			return new TempCodeBlockOperandData(obBlockData.ParameterModifiedTS, false, 0, 0, tempTypeOperandData);
		}

		private TempTypeOperandData CreateTempTypeOperandData(OBBlockXmlType obBlockData, TempOperandData tempOperandData)
		{
			// Block number, structure timestamp, block type and namespace flag come from the XML;
			// the three Guid values are empty.
			return new TempTypeOperandData(null, obBlockData.BlockNumber, obBlockData.StructureModifiedTS,
				obBlockData.BlockType, 0, new Guid(), new Guid(), new Guid(), obBlockData.HasNamespace, tempOperandData);
		}

		private IIdent ReadIdent(TempIdentData tempIdentData)
		{
			// The ident is bound to the depository before it is wrapped, which is the same order
			// every creation helper uses.
			var ident = new IdentBl.Ident(tempIdentData);
			ident.SetIdentManager(this.ParentIdentDepository);
			return new IdentDeposit(ident, this.ParentIdentDepository);
		}

		private IIdent CreateSimpleAccessFromXml(IdentXmlType identData, TempIdentData tempIdentData)
		{
			var simpleAccess = (SimpleAccessXmlType)identData.Access.Item;

			var tmpOperandData = new TempOperandData(
				simpleAccess.ImType,
				0,
				(uint)simpleAccess.ImType.BitSize,
				tempIdentData);

			var tmpStorageData = new TempStorageData(ParentSpecificStatement.NotDefined, false, tmpOperandData);

			var tmpSimaticStorageData = new TempSimaticStorageData(
				simpleAccess.AbsOffset,
				null,
				0,
				ParameterArea.NotDefined,
				simpleAccess.AccessModifier,
				null,
				false,
				false,
				Accessibility.NotDefined,
				tmpStorageData);

			var sa = new SimpleAccess(this.CreateTempSimpleAccessData(simpleAccess, tmpSimaticStorageData));
			sa.SetIdentManager(this.ParentIdentDepository);
			return new SimpleAccessDeposit(sa, this.ParentIdentDepository);
		}

		private IIdent CreateStructuredTagAccessFromXml(IdentXmlType identData, TempIdentData tempIdentData)
		{
			var data = (StructuredTagAccessXmlType)identData.Access.Item;

			var tmpOperandData = new TempOperandData(
				data.ImType,
				0,
				(uint)data.ImType.BitSize,
				tempIdentData);

			var tmpStorageData = new TempStorageData(ParentSpecificStatement.NotDefined, false, tmpOperandData);

			var tmpSimaticStorageData = new TempSimaticStorageData(
				data.AbsOffset,
				null,
				0,
				ParameterArea.NotDefined,
				data.AccessModifier,
				this.CreateAccessObjectsFromXml(identData.XRefLocations, ImportExportFlags.OnlyDirectIdents,
					data.AccessObjects),
				false,
				false,
				Accessibility.NotDefined,
				tmpStorageData);

			var tmpSimpleAccessData = this.CreateTempSimpleAccessData(data, tmpSimaticStorageData);

			var structuredTagAccess = new StructuredTagAccess(this.CreateTempStructuredTagAccessData(tmpSimpleAccessData));
			structuredTagAccess.SetIdentManager(this.ParentIdentDepository);
			return new StructuredTagAccessDeposit(structuredTagAccess, this.ParentIdentDepository);
		}

		private IIdent CreateSimaticStorageFromXml(IdentXmlType identData, TempIdentData tempIdentData)
		{
			// The name is dropped because a simatic storage ident is described by its storage
			// data, not by a name.
			tempIdentData.Name = string.Empty;

			var tmpOperandData = new TempOperandData(
				ImTypeFactory.CreateUndefType(),
				0,
				0,
				tempIdentData);

			var tmpStorageData = new TempStorageData(ParentSpecificStatement.NotDefined, false, tmpOperandData);

			var ss = new SimaticStorage(this.CreateTempSimaticStorageData(identData, ParameterArea.NotDefined,
				tmpStorageData));
			ss.SetIdentManager(this.ParentIdentDepository);
			return new SimaticStorageDeposit(ss, this.ParentIdentDepository);
		}

		private IIdent CreateGlobalAccessFromXml(IdentXmlType identData, TempIdentData tempIdentData)
		{
			var globalAccessXml = (GlobalAccessXmlType)identData.Access.Item;

			// The global access gets an empty name; the data block name is taken from its access
			// objects below.
			tempIdentData.Name = string.Empty;

			var tmpOperandData = new TempOperandData(
				globalAccessXml.ImType,
				0,
				(uint)globalAccessXml.ImType.BitSize,
				tempIdentData);

			var tmpStorageData = new TempStorageData(ParentSpecificStatement.NotDefined, false, tmpOperandData);

			var tmpSimaticStorageData =
				this.CreateTempSimaticStorageData(identData, globalAccessXml.AccessedArea, tmpStorageData);

			var dbName = string.Empty;

			// The first access object, when present, names the data block; without access objects
			// the name stays empty.
			if ((tmpSimaticStorageData.AccessObjects != null) && (tmpSimaticStorageData.AccessObjects.Length > 0))
			{
				dbName = ((IBaseAccessObject)tmpSimaticStorageData.AccessObjects[0]).Name;
			}

			var ga =
				new GlobalAccess(new TempBlockAccessData(
					this.ParentIdentDepository.CreateDepDbDeposit((int)globalAccessXml.DbNumber, dbName).RefId,
					tmpSimaticStorageData));
			ga.SetIdentManager(this.ParentIdentDepository);
			return new GlobalAccessDeposit(ga, this.ParentIdentDepository);
		}

		private IIdent CreateConstantFromXml(IdentXmlType identData, TempIdentData tempIdentData)
		{
			var constantXml = (ConstantXmlType)identData.Access.Item;

			var tmpOperandData =
				new TempOperandData(
					constantXml.ImType,
					0,
					(uint)constantXml.ImType.BitSize,
					tempIdentData);

			var lc = new LiteralConstant(this.CreateTempConstantData(constantXml, tmpOperandData));
			lc.SetIdentManager(this.ParentIdentDepository);
			return new ConstantDeposit(lc, this.ParentIdentDepository);
		}

		private IIdent CreateObBlockFromXml(IdentXmlType identData, TempIdentData tempIdentData)
		{
			var obBlockData = (OBBlockXmlType)identData.Access.Item;

			var tmpOperandData =
				new TempOperandData(
					obBlockData.ImType,
					0,
					(uint)obBlockData.ImType.BitSize,
					tempIdentData);

			var tmpTypeOperandData = this.CreateTempTypeOperandData(obBlockData, tmpOperandData);

			var codeBlockOperandData = this.CreateTempCodeBlockOperandData(obBlockData, tmpTypeOperandData);

			var ob = new OBBlock(codeBlockOperandData);
			ob.SetIdentManager(this.ParentIdentDepository);
			return new OBBlockDeposit(ob, this.ParentIdentDepository);
		}

		private IIdent CreateNamedValueTypeFromXml(IdentXmlType identXmlData, TempIdentData tempIdentData)
		{
			var namedValueTypeXmlData = (NamedValueTypeXmlType) identXmlData.Access.Item;

			// Unlike the other kinds, the internal type is derived from the operand type in the
			// XML.
			var imType = ImTypeFactory.CreateImTypeFromOperandType(namedValueTypeXmlData.Type);

			var tmpOperandData = IdentModelDataProvider.CreateTempOperandData(imType, null, (uint)imType.BitSize, tempIdentData);
			
			var tmpNamedValueTypeIdentDataName = IdentModelDataProvider.CreateTempNamedValueTypeIdentData(
				namedValueTypeXmlData.TypeRId,
				namedValueTypeXmlData.DefaultValue,
				namedValueTypeXmlData.SourceDefaultValue,           
				namedValueTypeXmlData.AccessQualifier,                  
				tmpOperandData);

			var nvt = new NamedValueTypeIdent(tmpNamedValueTypeIdentDataName);
			nvt.SetIdentManager(this.ParentIdentDepository);
			return new NamedValueTypeIdentDeposit(nvt, this.ParentIdentDepository);
		}

		private IIdent CreateNamedValueFromXml(IdentXmlType identXmlData, TempIdentData tempIdentData)
		{
			var namedValueXmlData = (NamedValueXmlType)identXmlData.Access.Item;

			var tmpOperandData = IdentModelDataProvider.CreateTempOperandData(namedValueXmlData.ImType, null,
				(uint)namedValueXmlData.ImType.BitSize, tempIdentData);

			var tmpConstData = this.CreateTempConstantData(namedValueXmlData, tmpOperandData);

			// The referenced type id is mapped through the merge dictionary so the value points to
			// its type as stored. Example: a type read from XML id -7 and stored as 12 makes this
			// value refer to 12. Ids not found in the map, or any id outside a batch, are kept
			// unchanged.
			var refId = namedValueXmlData.NamedValueTypeRefId;
			int mrgRefId;
			if (this.m_MergeDictionary != null && this.m_MergeDictionary.TryGetValue(refId, out mrgRefId))
			{
				refId = mrgRefId;
			}
			var tmpNamedValueConstantData = IdentModelDataProvider.CreateTempNamedValueConstantData(namedValueXmlData.NamedValueTypeName,
				refId,                                                                    
				tmpConstData);

			var nv = new NamedValueIdent(tmpNamedValueConstantData);
			nv.SetIdentManager(this.ParentIdentDepository);
			return new NamedValueIdentDeposit(nv, this.ParentIdentDepository);
		}


		private void SaveUpdateInfo(OperandUpdateInfo updateInfo,
		ICollection<OperandUpdateInfo> updateInfoList)
		{
			// An equal entry already in the list is ignored, so it is not added to the list or the
			// map a second time.
			if (updateInfoList.Contains(updateInfo))
			{
				return;
			}

			updateInfoList.Add(updateInfo);

			// A replaced ident maps to its new id; every other ident maps to its own id, so
			// ContainsValue in GetIdentsForXml also finds idents that kept their ids.
			this.m_MergeDictionary.Add(updateInfo.OldRefId,
				updateInfo.Reason == SyntaxCheckReason.ReplacedByTargetLocal ? updateInfo.NewRefId : updateInfo.OldRefId);
		}

		private int CreateEmbeddedDepositFromXml(IdentXmlType embeddedIdentData)
		{
			OperandUpdateInfo? updateInfo;
			// An embedded ident goes through the same create-or-reuse path as a top-level one, but
			// its update info is dropped and only the reference id is returned to the caller.
			return this.CreateAccessFromXml(out updateInfo,
				ImportExportFlags.Embedded, embeddedIdentData).RefId;
		}

		private int GetIdentRefIdForXml(System.Xml.XmlReader identXml, out OperandUpdateInfo? updateInfo)
		{
			int refId;
			int uid;
			// Both overloads read with the Embedded flag; the uid comes back from the base reader
			// and is discarded.
			this.GetIdentRefIdUidForXml(identXml, 0, 20, out refId, out uid, out updateInfo, ImportExportFlags.Embedded);
			return refId;
		}
	}
}

/*
 * Collects the callee entries of a code block, each holding a block type, number, class number,
 * signature and caller-owned flag, and turns them into a little-endian binary table. Entries come
 * from three places: an XML CalleeList element, a pool built from the block's ident manager by
 * InitializeCalleeListFromIdentManager, and on-demand lookups by operand type and number. The
 * AddCalleeListEntry overloads keep the main list free of duplicates: a match already in the list
 * returns its index, a match in the pool is moved over, and anything else is appended as a new
 * entry. The returned index is the entry's position in the main list, which is also its order in
 * the binary. Moving a method entry also appends its class (CDT) entry directly after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.LogicObject.IecplObjectFrame;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Common.DOLExternal.Resource;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.MC7plus.DOLInternal.MC7PlusExe.Algorithm;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Compile;
using Siemens.Welrator.Lang.Toolbox.DOLExternal.Utilities.Assertions.Exceptions;
using Siemens.Welrator.Lang.Types.DOLExternal.Common;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.IndirectAddressing;
using Siemens.Welrator.PlcLanguages.BlockLogic._BusinessLogic._OOP.Interfaces;
using Siemens.Welrator.PlcLanguages.PLEngine;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{

	/// <summary>
	/// Contains a collection of base entries in the callee list with methods for fast information access and for binary generation.
	/// </summary>
	internal class CalleeListImpl
	{
		/// <summary>
		/// Equal to the size of the UInt32 length field that AssembleCalleeListBinary writes in
		/// front of the first entry.
		/// </summary>
		public const int CalleeListEntryOffset = 4;
		/// <summary>
		/// Bytes per serialized entry; the header stores entry count times this value, so three
		/// entries give a header value of 36.
		/// </summary>
		public const int CalleeListEntrySize = 0xC;

		readonly ITisClassicServer m_TisClassicServer;
		readonly Func<TypeClass, bool, short> m_GetBlockTypeFunc;
		readonly Func<string, Exception> m_ExceptionGeneratorFunc;
		/// <summary>
		/// Receives the PLC, block class and number, and returns the matching blocks; a result is
		/// used only when it holds exactly one block.
		/// </summary>
		readonly Func<VELVOTROInfo, BlockClass, int, List<IIECPLObject>> m_FindBlockFunc;
		/// <summary>
		/// Pool filled by InitializeCalleeListFromIdentManager and null before that call; entries
		/// are removed from it when moved to the main list, so each pooled entry moves at most
		/// once.
		/// </summary>
		IList<CalleeListEntry> m_CalleeListFromIdentManager;
		readonly IBlockBase m_PlusBlock;
		readonly IMethodService m_MethodService;

		#region Constructors / init

		/// <summary>
		/// CTOR: Creates CalleeListImpl
		/// </summary>
		public CalleeListImpl(IBlockBase plusBlock, ITisClassicServer tisClassicServer, Func<VELVOTROInfo, BlockClass, int, List<IIECPLObject>> findBlockFunc, Func<TypeClass, bool, short> getBlockTypeFunc, Func<string, Exception> exceptionGeneratorFunc, IMethodService methodService)
			: this(plusBlock, getBlockTypeFunc, null, methodService)
		{
			// These three fields are set only here. The private constructor leaves them null, so
			// the temporary instance it builds is used only to collect entries.
			m_TisClassicServer = tisClassicServer;
			m_ExceptionGeneratorFunc = exceptionGeneratorFunc;
			m_FindBlockFunc = findBlockFunc;
		}

		/// <summary>
		/// Main list; its order is the binary order, and the indices returned by the Add and
		/// GetSignatureIndex methods are positions in it.
		/// </summary>
		IList<CalleeListEntry> m_CalleeList = new List<CalleeListEntry>();
		/// <summary>
		/// DB numbers already taken by AddCalleeListEntry(IDBBlock), so a DB number is added at
		/// most once until ClearDBList; ClearCalleeList does not reset it.
		/// </summary>
		readonly List<int> m_DBList = new List<int>();


		/// <summary>
		/// Turns each ident into an entry through the matching overload, trying IDBBlock first,
		/// then IBlockInterfaceInfo, then IMTHBlock. Because the pool is still null here, every
		/// entry not already present is appended as a new one.
		/// </summary>
		CalleeListImpl(IBlockBase plusBlock, Func<TypeClass, bool, short> getBlockTypeFunc, IEnumerable<IIdent> identsForInitialization, IMethodService methodService)
		{
			m_PlusBlock = plusBlock;
			m_GetBlockTypeFunc = getBlockTypeFunc;
			m_MethodService = methodService;
			if (identsForInitialization != null)
			{
				foreach (IIdent ident in identsForInitialization)
				{
					if (ident is IDBBlock)
						AddCalleeListEntry((IDBBlock)ident);
					else if (ident is IBlockInterfaceInfo)
						AddCalleeListEntry((IBlockInterfaceInfo)ident);
					else if (ident is IMTHBlock)
						AddCalleeListEntry(new MethodInfoProvider(ident as IMTHBlock, m_MethodService));
				}
			}
		}

		#endregion Constructors / init

		#region Callee list properties / methods

		/// <summary>
		/// The setter replaces the list as a whole, so indices handed out for the previous list no
		/// longer apply.
		/// </summary>
		internal IList<CalleeListEntry> CalleeEntriesList
		{
			get { return m_CalleeList; }
			set { m_CalleeList = value;}
		}

		internal byte[] CreateBinaryCalleeList()
		{
			return AssembleCalleeListBinary(m_TisClassicServer, m_GetBlockTypeFunc, m_CalleeList);
		}

		/// <summary>
		/// Writes a zero UInt32 placeholder, then one basic signature per entry with the type code
		/// from getBlockTypeFunc, and finally overwrites the placeholder with the byte length. For
		/// example, two entries leave 24 in the header.
		/// </summary>
		internal static byte[] AssembleCalleeListBinary(ITisClassicServer tisServer, Func<TypeClass, bool, short> getBlockTypeFunc, IEnumerable<CalleeListEntry> calleeListEntries)
		{
			const bool bigEndian = false;
			ITisEndianBuffer caleeListAsBinary = tisServer.CreateEndianBuffer(bigEndian, 0x4000, 0x1000);
			uint sizeCalleeList = 0;
			caleeListAsBinary.WriteUInt32(sizeCalleeList);

			foreach (CalleeListEntry entry in calleeListEntries)
			{
				AddInfoManager.CreateBinaryBasicSignature(caleeListAsBinary, getBlockTypeFunc(entry.BlockType, entry.IsCallerOwned), entry.BlockNumber, entry.Signature, true);
				++sizeCalleeList;
			}

			// The write position is saved before rewinding to offset 0 to patch the header, then
			// restored so that the buffer position still marks the end of the data.
			int tmpPos = caleeListAsBinary.Pos; // save len of CalleeList
			caleeListAsBinary.Pos = 0;
			caleeListAsBinary.WriteUInt32(sizeCalleeList * CalleeListEntrySize);
			caleeListAsBinary.Pos = tmpPos;

			return caleeListAsBinary.Buffer;
		}

		/// <summary>
		/// The reader must be positioned on the CalleeList element, otherwise an exception is
		/// raised; the list is cleared before that check. Reading stops at the matching end
		/// element. Each Callee needs Type and Number attributes, and an Index attribute, when
		/// present, must equal the running count.
		/// </summary>
		internal void InitializeCaleeListFromXML(System.Xml.XmlReader reader, VELVOTROInfo plc)
		{
			m_CalleeList.Clear();
			if (reader.Name.ToUpperInvariant() != "CALLEELIST")
			{
				throw m_ExceptionGeneratorFunc("XML not correct");
			}

			if (reader.IsEmptyElement)
				return;

			// The lookup is null for Rx targets. It is consulted only when a callee has neither a
			// Signature nor a TimeStamp attribute.
			IBlockLookup lookup = plc.Environment == TargetEnvironment.Rx ? null : plc.Lookup;
			int index = 0;
			while (reader.Read())
			{
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
				{
					if (reader.Name.ToUpperInvariant() == "CALLEELIST")
						break;
					continue;
				}
				if (reader.IsStartElement() && reader.Name.ToUpperInvariant() == "CALLEE")
				{
					string strAttrVal = reader.GetAttribute("Type");
					if (string.IsNullOrEmpty(strAttrVal))
					{
						throw m_ExceptionGeneratorFunc("XML not correct");
					}

					TypeClass blockType = strAttrVal.AsOperandType();

					strAttrVal = reader.GetAttribute("Number");
					if (string.IsNullOrEmpty(strAttrVal))
					{
						throw m_ExceptionGeneratorFunc("XML not correct");
					}

					// ushort.Parse throws for non-numeric text or values above 65535.
					var blockNumber = ushort.Parse(strAttrVal);
					strAttrVal = reader.GetAttribute("Index");
					if (!string.IsNullOrEmpty(strAttrVal))
					{
						long xmlIndex = long.Parse(strAttrVal);
						if (index != xmlIndex)
						{
							throw m_ExceptionGeneratorFunc("Gap not allowed in CalleeList. Missing index: " + index);
						}
					}
					ulong signature = 0;
					if (!GetSignatureFromXML(reader, out signature))
					{
						BlockClass blockclass = BlockUtilities.OperandTypeToBlockType(blockType);
						List<IIECPLObject> foundBlock = lookup.FindBlocksByAddress(blockclass, blockNumber);
						// Exactly one block at that address is required; zero or several matches
						// raise an exception that reports the count.
						if (foundBlock.Count != 1)
						{
							throw m_ExceptionGeneratorFunc("Found " + foundBlock.Count + " blocks!!!");
						}
						signature = GetCallerSignatureFromBlock(((IBusinessLogicObject)foundBlock[0]).CoreObject);
					}

					CalleeListEntry newCalleeEntry = new CalleeListEntry { BlockNumber = blockNumber, BlockType = blockType, Signature = signature };
					m_CalleeList.Add(newCalleeEntry);
				}
				// The count advances for every node read that is not an end element, including
				// non-Callee nodes, and the Index attribute is compared against this count.
				++index;
			}
		}

		/// <summary>
		/// Uses the caller signature of the block's memory layout service, not its structure
		/// signature.
		/// </summary>
		ulong GetCallerSignatureFromBlock(ICoreObject codeBlock)
		{
			IMemoryLayoutSignature signatureObj = GetMemorySignatureService(codeBlock);
			return signatureObj.CallerSignature.SignatureValue;
		}

		/// <summary>
		/// Adds a new entry in the CalleeList object for later generation of the CalleeList binary
		/// </summary>
		/// <param name="blockType">bloc type</param>
		/// <param name="blockNumber">bloc number</param>
		/// <param name="signature">signature value if available or 0</param>
		/// <param name="isCallerOwned">is this block caller owned ?</param>
		internal int AddCalleeListEntry(TypeClass blockType, ushort blockNumber, int classNumber, ulong signature, bool isCallerOwned)
		{
			// OFC is folded into FC and OSFC into SFC, so both spellings share one entry.
			if (blockType == TypeClass.OFC)
			{
				blockType = TypeClass.FC;
			}
			else if (blockType == TypeClass.OSFC)
			{
				blockType = TypeClass.SFC;
			}

			// first search if the entry to add exists in the base CalleeList
			for (int index = 0; index < m_CalleeList.Count; ++index)
			{
				CalleeListEntry entry = m_CalleeList[index];
				if (blockType == entry.BlockType && blockNumber == entry.BlockNumber && entry.ClassNumber == classNumber)
					return index;
			}

			// then try to retrieve the entry from the temporary CalleeList created from IdentManager
			int copiedEntryIndex = TryMoveCalleeListEntryFromSeparateListAndReturnIndex(m_CalleeListFromIdentManager, blockType, blockNumber, classNumber);
			if (copiedEntryIndex > -1)
			{
				m_CalleeList[copiedEntryIndex].IsCallerOwned = isCallerOwned;
				return copiedEntryIndex;
			}

			// otherwise create an entry and give it an index
			var newCalleeEntry = new CalleeListEntry { BlockNumber = blockNumber, BlockType = blockType, Signature = signature, IsCallerOwned = isCallerOwned, ClassNumber = classNumber };
			m_CalleeList.Add(newCalleeEntry);
			return m_CalleeList.Count - 1;
		}

		/// <summary>
		/// Registers with the ident manager in Append mode only while the pool is being built. A
		/// temporary instance converts the idents, and its main list becomes the pool, replacing
		/// any earlier pool.
		/// </summary>
		internal void InitializeCalleeListFromIdentManager()
		{
			var blockIM = (IIdentManager)m_PlusBlock.IdentManager;
			using (blockIM.Register(IdentManagerRegisterMode.Append))
			{
				IEnumerable<IIdent> identsForCalleeList = GetIdentsForCalleeListFromIdentManager(blockIM);
				var tmp = new CalleeListImpl(m_PlusBlock, m_GetBlockTypeFunc, identsForCalleeList, m_MethodService);
				m_CalleeListFromIdentManager = tmp.m_CalleeList;
			}
		}

		/// <summary>
		/// Leaves the DB number list and the pool unchanged.
		/// </summary>
		internal void ClearCalleeList()
		{
			m_CalleeList.Clear();
		}

		internal void ClearDBList()
		{
			m_DBList.Clear();
		}

		/// <summary>
		/// Invalid providers and those without an owner object id are skipped. A class number of -1
		/// makes the downstream pool search throw for method calls.
		/// </summary>
		internal void AddCalleeListEntry(IMethodInfoProvider methodInfoProvider)
		{
			if ((methodInfoProvider == null) || (!methodInfoProvider.IsValid))
				return;

			if (!methodInfoProvider.OwnOjectId.HasValue)
				return;

			// bugPWAD-D2026411: Calleelist - UDT signature wrong in MTH CalleeList)
			// for methodcall rely on paraeter_last_modified!
			bool isCallerOwned = (methodInfoProvider.OwnOjectId.Value == m_PlusBlock.CoreObject.Id);
			// The signature comes from the parameter-modified timestamp instead of the memory
			// layout service. The entry counts as caller-owned when the method's owner is this
			// block.
			AddCalleeListEntry(TypeClass.MTH, methodInfoProvider.MethodIndex, methodInfoProvider.ClassNumber, 
				MemoryLayoutSignatureServiceUtil.Instance.GetSignatureFromTimeStamp(methodInfoProvider.ParameterModified), isCallerOwned);
		}

		/// <summary>
		/// Resolves the interface's type operand and ignores types outside
		/// IsBlockTypeForCalleeList. Methods are handed to the provider overload; other blocks get
		/// their caller signature and class number -1.
		/// </summary>
		internal void AddCalleeListEntry(IBlockInterfaceInfo blockInterfaceInfo)
		{
			if (blockInterfaceInfo == null || !blockInterfaceInfo.IsValid())
				return;

			ITypeOperand tmpTypeOperand = blockInterfaceInfo.IdentManager.Get(blockInterfaceInfo.TypeOperandRefId) as ITypeOperand;
			if (tmpTypeOperand == null || !tmpTypeOperand.IsValid())
				return;

			// DB, FB, FC, OB and UDT
			TypeClass blockTypeClass = tmpTypeOperand.Type.TypeClass;
			if (!IsBlockTypeForCalleeList(blockTypeClass))
				return;

			if (tmpTypeOperand is IMTHBlock)
			{
				var methodInfo = new MethodInfoProvider(tmpTypeOperand as IMTHBlock, m_MethodService);
				AddCalleeListEntry(methodInfo);
				return;
			}

			ushort blockNumber = (ushort)tmpTypeOperand.Number;
			ICoreObject block = tmpTypeOperand.GetBlock();
			// Unresolved blocks and blocks with IsTRef set produce no entry.
			if (block == null || block.IsTRef)
				return;

			// is this block owned ?
			bool isCalledOwned = (block.Id == m_PlusBlock.CoreObject.Id);

			IMemoryLayoutSignatureDescription tmpMemSigDescr = GetMemorySignatureService(block).CallerSignature; 
			ulong signature = tmpMemSigDescr.SignatureValue;

			AddCalleeListEntry(blockTypeClass, blockNumber, -1, signature, isCalledOwned);
		}

		/// <summary>
		/// For contained DB (graphic) an entry is only to add in CalleeList if there is no trace about
		/// </summary>
		internal void AddCalleeListEntry(IDBBlock block)
		{
			// Number-based deduplication applies only to DBs, so CBs are not tracked in m_DBList.
			// The entry uses the structure signature and is never marked caller-owned.
			if (block == null || !block.IsValid())
				return;

			TypeClass dbType = TypeClass.DB;
			if (block.BlockType == BlockClass.CB)
			{
				dbType = TypeClass.CB;
			}

			if (!IsBlockTypeForCalleeList(dbType))
				return;

			ushort blockNumber = (ushort) block.Number;

			if (dbType == TypeClass.DB)
			{
				if (m_DBList.Contains(blockNumber))
				{
					return;
				}
				m_DBList.Add(blockNumber);
			}

			IMemoryLayoutSignatureDescription tmpMemSigDescr = GetMemorySignatureService(block.GetBlock()).StructureSignature; 
			ulong signature = tmpMemSigDescr.SignatureValue;

			AddCalleeListEntry(dbType, blockNumber, -1, signature, false);
		}
		#endregion Callee list properties / methods

		#region Helper methods

		/// <summary>
		/// Returns null when the object is not an IServiceProvider or offers no
		/// IMemoryLayoutSignature; the callers in this class dereference the result directly.
		/// </summary>
		internal static IMemoryLayoutSignature GetMemorySignatureService(ICoreObject coreObject)
		{
			var sp = coreObject as IServiceProvider;
			var memSigService = (IMemoryLayoutSignature)sp?.GetService(typeof(IMemoryLayoutSignature));
			return memSigService;
		}

		/// <summary>
		/// FC, SFC, OFC and OSFC are not in this set, so interface infos of those types are
		/// skipped.
		/// </summary>
		static bool IsBlockTypeForCalleeList(TypeClass blockType)
		{
			if (   (blockType == TypeClass.CDT) 
				|| (blockType == TypeClass.DB)
				|| (blockType == TypeClass.OB) 
				|| (blockType == TypeClass.FB) 
				|| (blockType == TypeClass.UDT)
				|| (blockType == TypeClass.CB) 
				|| (blockType == TypeClass.SDT) 
				|| (blockType == TypeClass.SFB) 
				|| (blockType == TypeClass.MTH))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Searches the main list first; otherwise it tries to move a match from the pool, which
		/// appends it as a side effect. Returns -1 when neither list has the entry.
		/// </summary>
		internal int GetSignatureIndex(TypeClass blockType, ushort blockNumber, int classNumber)
		{
			if (m_CalleeList != null)
			{
				var index = FindCalleeListEntry(m_CalleeList, blockType, blockNumber, classNumber);
				if (index != -1)
				{
					return index;
				}
			}
			return TryMoveCalleeListEntryFromSeparateListAndReturnIndex(m_CalleeListFromIdentManager, blockType, blockNumber, classNumber);
		}

		static int FindCalleeListEntry(IList<CalleeListEntry> calleeList, TypeClass blockType, ushort blockNumber, int classNumber)
		{
			for (int index = 0; index < calleeList.Count; ++index)
			{
				CalleeListEntry entry = calleeList[index];

				if (blockType == entry.BlockType && blockNumber == entry.BlockNumber && classNumber == entry.ClassNumber)
					return index;
			}
			return -1;
		}

		/// <summary>
		/// Moves a pooled entry to the end of the main list. For a method, its class entry (CDT
		/// with the class number as block number and class number -1) is taken from the pool or,
		/// failing that, the existing object is added again from the main list. An exception is
		/// thrown if neither holds it. Example: pool [MTH 3 class 7, CDT 7] and an empty main list
		/// give [MTH 3, CDT 7] and return 0.
		/// </summary>
		int TryMoveCalleeListEntryFromSeparateListAndReturnIndex(IList<CalleeListEntry> calleeListToCheckAndModify, TypeClass blockType, ushort blockNumber, int classNumber)
		{
			CalleeListEntry entryToMove = TryGetEntryAndRemoveFromList(calleeListToCheckAndModify, blockType, blockNumber, classNumber);

			if (entryToMove == null)
			{
				// don't add any more callee entries
				return -1;
			}

			m_CalleeList.Add(entryToMove);
			int methodEntryTblSigIdx = m_CalleeList.Count - 1;
			if ((methodEntryTblSigIdx != -1) && (blockType == TypeClass.MTH))
			{
				// class is called, too
				entryToMove = TryGetEntryAndRemoveFromList(calleeListToCheckAndModify, TypeClass.CDT, (ushort)classNumber, -1);					// check in signature list
				if (entryToMove == null)
				{
					var idx = FindCalleeListEntry(m_CalleeList, TypeClass.CDT, (ushort)classNumber, -1);		// perhaps already there
					entryToMove = idx != -1 ? m_CalleeList[idx] : null;
				}
				if (entryToMove == null)
					throw new BaseAddInfoManager.AddInfoExeption("Entry not found for classnumber");
				m_CalleeList.Add(entryToMove);
			}
			return methodEntryTblSigIdx;
		}

		/// <summary>
		/// The method-without-class check runs before the null check, so it throws even when no
		/// pool exists. Only the first match is removed.
		/// </summary>
		static CalleeListEntry TryGetEntryAndRemoveFromList(IList<CalleeListEntry> calleeListToCheckAndModify, TypeClass blockType, ushort blockNumber, int classNumber)
		{
			if (blockType == TypeClass.MTH && classNumber == -1)
				throw new BaseAddInfoManager.AddInfoExeption("Methodcall without classnumber");

			if (calleeListToCheckAndModify == null)
				return null;

			for (int index = 0; index < calleeListToCheckAndModify.Count; ++index)
			{
				CalleeListEntry entry = calleeListToCheckAndModify[index];
				if (blockType == entry.BlockType && blockNumber == entry.BlockNumber && classNumber == entry.ClassNumber)
				{
					calleeListToCheckAndModify.RemoveAt(index);
					return entry;
				}
			}
			return null;
		}

		/// <summary>
		/// Drops null and invalid idents and removes duplicates by RefId through
		/// IdentEqualityComparer.
		/// </summary>
		static IEnumerable<IIdent> GetIdentsForCalleeListFromIdentManager(IIdentManager identManager)
		{
			var idents = identManager.GetCalleeListForPlusExpand().Where(ident => ident != null && ident.IsValid()).Distinct(new IdentEqualityComparer());
			return idents;
		}

		/// <summary>
		/// Looks up the block behind an operand and adds it with signature and caller-owned false.
		/// Without a single matching block, FC and SFC fall back to an ident and its ExtBlockRef
		/// timestamp; other types return -1 and add nothing. OFC and OSFC are passed on unchanged
		/// and folded by the inner overload.
		/// </summary>
		internal int AddCalleeListEntry(TypeClass operandType, ushort blockNumber, int classNumber)
		{
			if (operandType == TypeClass.MTH && classNumber == -1)
				throw new BaseAddInfoManager.AddInfoExeption("Methodcall without classnumber");

			if (m_PlusBlock == null)
				return -1;

			BlockClass blockType = BlockTypeFromOperandType(operandType);
			var foundBlockList = blockType != BlockClass.Unknown ? m_FindBlockFunc(m_PlusBlock.PLC, blockType, blockNumber) : null;
			// The block is used only when exactly one block matches.
			IIECPLObject block = foundBlockList != null && foundBlockList.Count == 1 ? foundBlockList[0] : null; // this might take a long time! Better to move before compilation started ...

			ulong signature = 0; // calleelist is not necessarily complete during compilation (avoid exception) ...
			if (block == null)
			{
				if ((blockType == BlockClass.FC) || (blockType == BlockClass.SFC))
				{
					// The plain FC or SFC ident is tried first, then the OFC or OSFC form with the
					// same number.
					var funcStorageIdent = 
						(FindIdentWithTypeClassAndNumber(blockType == BlockClass.FC ? TypeClass.FC : TypeClass.SFC, blockNumber) ??
						FindIdentWithTypeClassAndNumber(blockType == BlockClass.FC ? TypeClass.OFC : TypeClass.OSFC, blockNumber)) as ISimaticStorage;
					var method = funcStorageIdent?.GetMember();
					if (method?.TypeData.ExtBlockRef == null)
						return -1;

					// use TS of paras of caller to calc signature
					signature = method.TypeData.ExtBlockRef.StructureModified.ConvertESToPLCTime();

				}
				else
				{
					return -1; // variables might be undefined at this point in time for caleelist generation during compile
				}

			}
			else
			{
				signature = GetCalleeEntrySignature(block);
			}

			return AddCalleeListEntry(operandType, blockNumber, classNumber, signature, false);
		}

		/// <summary>
		/// Returns the first ISimaticStorage found in diagram search mode whose type class matches
		/// and whose Rid, cast to ushort, equals the number; returns null if none matches.
		/// </summary>
		IIdent FindIdentWithTypeClassAndNumber(TypeClass typeClass, ushort blockNumber)
		{
			var method = m_PlusBlock.IdentManager.GetIdentsByType(typeof (ISimaticStorage), true, IdentSearchMode.Diagram)
				.Where(x => ((ISimaticStorage) x).Type.TypeClass == typeClass && (ushort)((ISimaticStorage) x).Type.Rid == blockNumber)
				.FirstOrDefault();
			return method;
		}

		/// <summary>
		/// Return the signature for the new CalleeList Entry (DB will use structure signature but contained DB will use call signature !!)
		/// Warning : only IDB, IUDT and ISystemDataType implements DB, UDT and SDT logic!!
		/// </summary>
		internal static ulong GetCalleeEntrySignature(IIECPLObject iecplObject)
		{
			// Data blocks, user data types and system data types use the structure signature;
			// every other object uses the caller signature.
			IMemoryLayoutSignature signatureObj = GetMemorySignatureService(iecplObject.CoreObject);
			bool isDBType = iecplObject is IDataBlock || iecplObject is IUserDataType || iecplObject is ISystemDataType;
			if (isDBType)
			{
				return signatureObj.StructureSignature.SignatureValue;
			}
			else
			{
				return signatureObj.CallerSignature.SignatureValue;
			}
		}

		/// <summary>
		/// CDT has no case and maps to Unknown, so the lookup overload returns -1 for it without
		/// searching.
		/// </summary>
		static BlockClass BlockTypeFromOperandType(TypeClass operandType)
		{
			switch (operandType)
			{
				case TypeClass.DB:
					return BlockClass.DB;
				case TypeClass.CB:
					return BlockClass.CB;
				case TypeClass.FC:
					return BlockClass.FC;
				case TypeClass.FB:
					return BlockClass.FB;
				case TypeClass.OB:
					return BlockClass.OB;
				case TypeClass.UDT:
					return BlockClass.UDT;
				case TypeClass.SDT:
					return BlockClass.SDT;
				case TypeClass.OFC:
					return BlockClass.FC;
				case TypeClass.OSFC:
					return BlockClass.SFC;
				case TypeClass.SFC:
					return BlockClass.SFC;
				case TypeClass.SFB:
					return BlockClass.SFB;
				case TypeClass.MTH:
					return BlockClass.MTH;
				default:
					return BlockClass.Unknown;
			}
		}

		/// <summary>
		/// The Signature attribute takes precedence over TimeStamp, and TimeStamp is read as UTC.
		/// Malformed values make XmlConvert throw; returns false when neither attribute is present.
		/// </summary>
		static bool GetSignatureFromXML(System.Xml.XmlReader reader, out ulong result)
		{
			result = 0;
			string strAttrVal = reader.GetAttribute("Signature");
			if (!string.IsNullOrEmpty(strAttrVal))
			{
				result = System.Xml.XmlConvert.ToUInt64(strAttrVal);
				return true;
			}

			strAttrVal = reader.GetAttribute("TimeStamp");
			if (!string.IsNullOrEmpty(strAttrVal))
			{
				DateTime tmpDate = System.Xml.XmlConvert.ToDateTime(strAttrVal, System.Xml.XmlDateTimeSerializationMode.Utc);
				result = MemoryLayoutSignatureServiceUtil.Instance.GetSignatureFromTimeStamp(tmpDate);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Two idents are equal when both are null or their RefIds match, and the RefId is also the
		/// hash. GetHashCode throws for null, which Distinct does not meet because nulls are
		/// filtered out first.
		/// </summary>
		private sealed class IdentEqualityComparer : IEqualityComparer<IIdent>
		{
			bool IEqualityComparer<IIdent>.Equals(IIdent x, IIdent y)
			{
				if (x == null && y == null)
				{
					return true;
				}
				if (x == null || y == null)
				{
					return false;
				}
				return x.RefId == y.RefId;
			}

			int IEqualityComparer<IIdent>.GetHashCode(IIdent obj)
			{
				if (obj == null)
				{
					throw new ArgumentNullException("obj");
				}
				return obj.RefId;
			}
		}


		#endregion Helper methods
	}
}

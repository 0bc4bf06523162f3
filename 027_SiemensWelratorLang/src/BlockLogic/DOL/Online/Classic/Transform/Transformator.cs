/*
 * Converts blocks read over a classic PLC connection into block objects under a target object,
 * either the project or an online or card-reader view of it. The classic AStoES passes an uploaded
 * block to the code-block or data-block helper, chosen by block type, and then records the
 * matching object type in the initializer. CreateBlock reads that initializer and either creates a
 * new block in a folder under the target or copies a type and part from the library. AdaptBlock
 * then stores the uploaded binary in the created block and, for data blocks, links the block to
 * its FB, SFB or UDT. The connection and the target are set once in the constructor and are shared
 * by all of these steps and by both helpers.
 */
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic.Transform;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using DatablockType = Siemens.Welrator.Lang.Model.Blocks.DatablockType;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Classic.Transform;

/// <summary>
/// The classic AStoES is implemented explicitly, so callers reach it only through the classic
/// ITransform interface.
/// </summary>
public sealed class Transformator : Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic.Transform.ITransform, Siemens.Welrator.PlcLanguages.BlockLogic.Online.Transform.ITransform
{
	/// <summary>
	/// Handles code, VFB and technological code blocks. It receives this instance in the
	/// constructor, so it uses the same connection and target.
	/// </summary>
	private readonly OamCodeBlock m_CodeBlockTransformer;

	/// <summary>
	/// Handles both standard and system data blocks, as chosen in GetTransformatorObject.
	/// </summary>
	private readonly OamDataBlock m_DataBlockTransformer;

	/// <summary>
	/// The object that receives new blocks. Its context, compatibility settings and working context
	/// are used for creation, folder lookup and library lookup.
	/// </summary>
	private readonly ICoreObject m_Target;

	private readonly ISPS7Connection m_Connection;

	internal ICoreObject Target => m_Target;

	/// <summary>
	/// Returns null when there is no target.
	/// </summary>
	internal Siemens.Automation.Basics.IWorkingContext WorkingContext => Target?.GetWorkingContext();

	internal ISPS7Connection Connection => m_Connection;

	internal Transformator(ISPS7Connection source, ICoreObject target)
	{
		// The two fields are assigned before the helpers are built, so each helper sees Connection
		// and Target as soon as it holds this instance.
		m_Connection = source;
		m_Target = target;
		m_CodeBlockTransformer = new OamCodeBlock(this);
		m_DataBlockTransformer = new OamDataBlock(this);
	}

	/// <summary>
	/// Only checks preconditions and converts nothing. It returns -263 when the connection is
	/// missing or not connected, or when the target is missing, deleted or being deleted. Otherwise
	/// it returns the default Error.
	/// </summary>
	internal Error Transform()
	{
		Error error = default(Error);
		if (Connection == null || ((IConnection)Connection).State != OamConnectionState.Connected || Target == null || Target.IsDeleted || Target.IsDeleting)
		{
			error.CompleteCode = -263L;
			return error;
		}
		return error;
	}

	/// <summary>
	/// Produces esObject from the initializer by one of two paths. In both, a CompileTime value in
	/// the initializer is then moved onto the block's loadable binary.
	/// </summary>
	internal Error CreateBlock(Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData initData, IOamBlock asObject, out ICoreObject esObject)
	{
		Error error = default(Error);
		esObject = null;
		if (initData == null)
		{
			// When this returns, esObject stays null.
			error.CompleteCode = -3L;
			return error;
		}
		// A new instance is created when there is no library instance. It is also created for any
		// of the four data-block object types, even when a library instance is present. Every
		// other case copies the block from the library.
		if (initData.LibraryInstance == null || initData.ObjectType.IsTypeOf(typeof(DataBlockData)) || initData.ObjectType.IsTypeOf(typeof(OnlineDataBlockData)) || initData.ObjectType.IsTypeOf(typeof(TechnologicalDataBlockData)) || initData.ObjectType.IsTypeOf(typeof(OnlineTechnologicalDataBlockData)))
		{
			IObjectTypeInfo objectType = initData.ObjectType;
			ICoreObject parent = GetParent(objectType);
			initData.GetAttributeValue<string>(typeof(ICoreAttributes), "Name", out var name);
			initData.GetAttributeValue<BlockType>(typeof(IGeneralBlockSourceData), "BlockType", out var blockType);
			IBlockService commonService = parent.GetCommonService<IBlockService>();
			// Makes the name unique among blocks of the same block class in the parent folder. The
			// name is written back before GetCreateParams is called, so the parameters are read
			// after the new name is set.
			name = commonService.GetUniqueName(parent, name, new ExtendedBlockType(blockType.ToBlockClass()));
			initData.SetAttributeValue(typeof(ICoreAttributes), "Name", name);
			ICreateParams createParams = initData.GetCreateParams();
			// A transient target produces a transient block.
			createParams.Transient = Target.IsTransient;
			esObject = Target.Context.CreateInstance(objectType, parent, createParams);
		}
		else
		{
			// On failure the error is returned at once, before the CompileTime step.
			error = TryCopyBlockFromLib(initData, ref esObject);
			if (error.Failed)
			{
				return error;
			}
		}
		// The value only passes through the initializer. After it is copied into the loadable
		// binary, it is deleted so that it does not stay on the initializer.
		if (initData.GetAttributeValue<DateTime>(typeof(IExpandoInformationData), "CompileTime", out var compileTime))
		{
			IBlock businessLogicBlock = GetBusinessLogicBlock(esObject);
			IBaseLoadableBinary loadableBinary = businessLogicBlock.GetOrCreateLoadableBinary();
			loadableBinary.CompileTime = compileTime;
			initData.DeleteAttribute(typeof(IExpandoInformationData), "CompileTime");
		}
		return error;
	}

	/// <summary>
	/// The uploaded binary data is applied first. LinkTheOfType then reads the block's loadable
	/// binary to decide what a data block is derived from. For a block that is not a data block,
	/// the cast yields null and the linking step does nothing.
	/// </summary>
	internal void AdaptBlock(IOamBlock asObject, ICoreObject esObject)
	{
		IBlock businessLogicBlock = GetBusinessLogicBlock(esObject);
		ApplyOamLoadableBinary(asObject, businessLogicBlock);
		LinkTheOfType(businessLogicBlock as IDataBlock);
	}

	/// <summary>
	/// Brings a block copied from the library in line with the uploaded block: number, code
	/// timestamp, loadable binary and checksum.
	/// </summary>
	internal void AdaptLibElement(Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData initData, ICoreObject esObject)
	{
		initData.GetAttributeValue<int>(typeof(IGeneralBlockSourceData), "Number", out var number);
		initData.GetAttributeValue<DateTime>(typeof(ITimestampData), "CodeModified", out var codeModified);
		ITimestampData timestampData = esObject.GetAttributeSet<ITimestampData>();
		IBlock businessLogicBlock = GetBusinessLogicBlock(esObject);
		// Timestamp changes are locked out for the whole adaptation, and the lock is released in
		// finally even if an exception is thrown.
		IDisposable disposable = ((IIECPLObject)businessLogicBlock).TimeStamps.LockoutChanges();
		try
		{
		if (((IIECPLObject)businessLogicBlock).Number != number)
		{
			// The new absolute name is the block type text followed by the uploaded number.
			string absoluteName = ((IIECPLObject)businessLogicBlock).Blocktype.AsString() + number;
			businessLogicBlock.SetAbsoluteName(absoluteName);
		}
		timestampData.CodeModified = codeModified;
		// A missing binary is created and given the code-modified time just assigned above,
		// together with the interface-modified time.
		if (((IIECPLObject)businessLogicBlock).LoadableBinary == null)
		{
			((IBlockBase)businessLogicBlock).GetOrCreateLoadableBinary();
			if (((IIECPLObject)businessLogicBlock).LoadableBinary is IClassicLoadableBinaryInternal classicLoadableBinaryInternal)
			{
				classicLoadableBinaryInternal.SetLastModified(timestampData.CodeModified);
				classicLoadableBinaryInternal.SetLastModifiedInterface(timestampData.InterfaceModified);
			}
		}
		// SFBs and SFCs skip the checksum comparison.
		if (((IIECPLObject)businessLogicBlock).Blocktype != BlockClass.BLK_SFB && ((IIECPLObject)businessLogicBlock).Blocktype != BlockClass.BLK_SFC)
		{
			ICoreObject linkedObject = ((IBusinessLogicObject)businessLogicBlock).CoreObject.GetLinkedObject(Parent4LoadableBinaryData.LoadableBinaries);
			if (linkedObject != null)
			{
				// The two attributes are required only when a loadable binary is already linked.
				// If either is absent, the method throws.
				if (!initData.GetAttributeValue<int>(typeof(IExpandoInformationData), "Checksum", out var expectedChecksum))
				{
					throw new BlockLogicException("Error getting value of attribute Checksum from intializer!");
				}
				if (!initData.GetAttributeValue<bool>(typeof(IExpandoInformationData), BlockAttribute.FProtection.ToString(), out var fProtection))
				{
					throw new BlockLogicException("Error getting value of attribute FProtection from intializer!");
				}
				IBlockCompilerOnlineSupport blockCompilerOnlineSupport = WorkingContext.DlcResolver.Get<IBlockCompilerOnlineSupport>();
				// The F bit is set before the checksum is computed, so the computed checksum
				// includes it.
				blockCompilerOnlineSupport.SetFbit(businessLogicBlock, fProtection);
				int checksum = blockCompilerOnlineSupport.GetChecksum(businessLogicBlock);
				// On a mismatch, the copied binary is deleted and the block is marked as needing a
				// logic compile. A fresh binary is then created with the same timestamps, as in
				// the earlier step.
				if (checksum != expectedChecksum)
				{
					linkedObject.Delete();
					esObject.GetAttributeSet<IGeneralBlockSourceData>().CompileArtifacts = CompileNeededFor.Logic;
					if (((IIECPLObject)businessLogicBlock).LoadableBinary == null)
					{
						((IBlockBase)businessLogicBlock).GetOrCreateLoadableBinary();
						if (((IIECPLObject)businessLogicBlock).LoadableBinary is IClassicLoadableBinaryInternal classicLoadableBinaryInternal2)
						{
							classicLoadableBinaryInternal2.SetLastModified(timestampData.CodeModified);
							classicLoadableBinaryInternal2.SetLastModifiedInterface(timestampData.InterfaceModified);
						}
					}
				}
			}
		}
		}
		finally
		{
			disposable.Dispose();
		}
	}

	/// <summary>
	/// Derives a data block's kind and its "of" type from the loadable binary and links the block
	/// to that source. Blocks that are not user DBs end up with raised protection and KeepAlive
	/// compile artifacts.
	/// </summary>
	internal void LinkTheOfType(IDataBlock? iDataBlockObject)
	{
		if (iDataBlockObject == null || ((IIECPLObject)iDataBlockObject).Blocktype != BlockClass.BLK_DATA)
		{
			return;
		}
		ICoreObject coreObject = ((IBusinessLogicObject)iDataBlockObject).CoreObject;
		IGeneralBlockSourceData blockSourceData = coreObject.GetAttributeSet<IGeneralBlockSourceData>();
		IGeneralDataBlockSourceData dataBlockData = coreObject.GetAttributeSet<IGeneralDataBlockSourceData>();
		IClassicLoadableBinary classicLoadableBinary = (IClassicLoadableBinary)((IIECPLObject)iDataBlockObject).LoadableBinary;
		// At least four bytes are required. Byte 0 holds the data-block type, and bytes 1 and 2
		// hold the number.
		if (classicLoadableBinary != null && classicLoadableBinary.ASSSB != null && classicLoadableBinary.ASSSB.Length > 3)
		{
			dataBlockData.Type = (DatablockType)classicLoadableBinary.ASSSB[0];
			switch (dataBlockData.Type)
			{
			case DatablockType.InstTypeDb:
			{
				dataBlockData.OfType = BlockType.SFB;
				// Little-endian number: for example, bytes 0x05 and 0x01 give 5 | (1 << 8) = 261.
				dataBlockData.OfNumber = (classicLoadableBinary.ASSSB[1] | (classicLoadableBinary.ASSSB[2] << 8));
				// Instance DB of an SFB. The library copy is linked if one is found, and the
				// library ids are then filled in when missing.
				ICoreObject ofTypeFromLib = AdaptDataBlockType_GetOfTypeFromLib(coreObject);
				if (ofTypeFromLib != null)
				{
					coreObject.AddLink(DataBlockData.IsGeneratedFrom, ofTypeFromLib);
				}
				UpdateLibraryInformation(coreObject, dataBlockData.OfType.ToBlockClass(), dataBlockData.OfNumber);
				break;
			}
			case DatablockType.ExternDb:
			{
				dataBlockData.OfType = BlockType.FB;
				dataBlockData.OfNumber = (classicLoadableBinary.ASSSB[1] | (classicLoadableBinary.ASSSB[2] << 8));
				dataBlockData.OfName = "FB" + dataBlockData.OfNumber;
				IBlockService commonService = coreObject.GetParent().GetCommonService<IBlockService>();
				// The FB is searched for by number in the DB's own folder. Only exactly one match
				// is used. If there is none, the library is tried, and as a last resort a textual
				// reference named "FB" plus the number is linked. In this case the DB is therefore
				// always linked.
				ICoreObject[] foundBlocks = commonService.FindBlockByAddress(coreObject.GetParent(), dataBlockData.OfType.ToBlockClass(), dataBlockData.OfNumber);
				if (foundBlocks != null && foundBlocks.Length == 1)
				{
					coreObject.AddLink(DataBlockData.IsGeneratedFrom, foundBlocks[0]);
					CopyStructuredModifiedTimestampFromOfFBToIDB(coreObject, foundBlocks[0]);
					break;
				}
				ICoreObject ofFbFromLib = AdaptDataBlockType_GetOfTypeFromLib(coreObject);
				if (ofFbFromLib != null)
				{
					coreObject.AddLink(DataBlockData.IsGeneratedFrom, ofFbFromLib);
					CopyStructuredModifiedTimestampFromOfFBToIDB(coreObject, ofFbFromLib);
					break;
				}
				IObjectTypeInfo objectType = coreObject.Context.Meta.GetObjectType(CodeBlockData.FullName);
				ICoreObject textualReference = coreObject.Context.CreateTextualReference(dataBlockData.OfName, coreObject.GetParent(), objectType, dataBlockData.OfType.ToString());
				coreObject.AddLink(DataBlockData.IsGeneratedFrom, textualReference);
				break;
			}
			// DB derived from a UDT. It is linked through GeneratedFromMaster, not
			// IsGeneratedFrom, and the type is moved into the system-blocks folder. If no library
			// type is found, nothing is linked.
			case DatablockType.TypeV4Db:
			{
				dataBlockData.OfType = BlockType.UDT;
				dataBlockData.OfNumber = (classicLoadableBinary.ASSSB[1] | (classicLoadableBinary.ASSSB[2] << 8));
				ICoreObject userType = AdaptDataBlockType_GetOfTypeFromLib(coreObject);
				if (userType == null)
				{
					break;
				}
				coreObject.AddLink(DataBlockData.GeneratedFromMaster, userType);
				InstanceDBUtil.MoveToSystemblocksFolder(userType, coreObject);
				break;
			}
			}
		}
		else if (((IBlockBase)iDataBlockObject).Language == ProgrammingLanguage.OBJECT)
		{
			// An OBJECT-language block without usable type bytes is treated as a user DB.
			dataBlockData.Type = DatablockType.UserDb;
		}
		// User DBs stop here. Every other type, including any value the switch did not match,
		// continues to the protection and compile-artifact updates.
		if (dataBlockData.Type == DatablockType.UserDb)
		{
			return;
		}
		ICoreAttributes coreAttributes = coreObject.GetCoreAttributes();
		// Only WriteLocked is raised, to WriteAndKnowhowLocked. Other protection modes stay as
		// they are.
		if (coreAttributes.Protection == ProtectionMode.WriteLocked)
		{
			coreAttributes.Protection = ProtectionMode.WriteAndKnowhowLocked;
		}
		blockSourceData.CompileArtifacts = CompileNeededFor.KeepAlive;
	}

	/// <summary>
	/// Returns -14 for a null block or a block of type NONE. Any other type the switch does not
	/// list throws. The null check on the initializer runs only after the helper transform has
	/// succeeded.
	/// </summary>
	Error Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic.Transform.ITransform.AStoES(IOamBlock asObject, Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer)
	{
		Error result = default(Error);
		OamBlock transformatorObject = GetTransformatorObject(asObject);
		if (transformatorObject == null)
		{
			result.CompleteCode = -14L;
			return result;
		}
		result = transformatorObject.AStoES(asObject, esInitializer);
		if (result.Failed)
		{
			return result;
		}
		if (esInitializer == null)
		{
			throw new ArgumentNullException("esInitializer");
		}
		SetTargetSpecificObjectTypeToInitializer(asObject, esInitializer);
		return result;
	}

	private OamBlock GetTransformatorObject(IOamBlock asObject)
	{
		if (asObject == null)
		{
			return null;
		}
		// SYSTEMDATABLOCK goes to the same helper as DATABLOCK. All five code-like types share the
		// code-block helper.
		return asObject.Type switch
		{
			OamBlockType.DATABLOCK => m_DataBlockTransformer, 
			OamBlockType.SYSTEMDATABLOCK => m_DataBlockTransformer, 
			OamBlockType.CODEBLOCK => m_CodeBlockTransformer, 
			OamBlockType.VFB => m_CodeBlockTransformer, 
			OamBlockType.TECH_CODEBLOCK_OOC => m_CodeBlockTransformer, 
			OamBlockType.TECH_CODEBLOCK_HI => m_CodeBlockTransformer, 
			OamBlockType.TECH_CODEBLOCK_LO => m_CodeBlockTransformer, 
			OamBlockType.NONE => null, 
			_ => throw new InvalidOperationException("OamBlockType not supported: " + asObject.Type.ToString()), 
		};
	}

	/// <summary>
	/// Looks up the library type by the initializer's VersionId, prefixed with "VGUID:", in the
	/// eTIA namespace. Returns -12 if that type is not found and -46 if copying the part fails. On
	/// success, the copy is adapted to the uploaded data.
	/// </summary>
	private Error TryCopyBlockFromLib(Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData initData, ref ICoreObject esObject)
	{
		Error result = default(Error);
		initData.GetAttributeValue<Guid>(typeof(ICoreTypeObjectAttributes), "VersionId", out var versionId);
		VELVOTROLibraryService commonService = WorkingContext.GetCommonService<VELVOTROLibraryService>();
		ICoreObject libraryType = commonService.FindAndCopyLibraryType("VGUID:" + versionId, Target, LibraryElementNamespace.eTIA, true);
		if (libraryType == null)
		{
			result.CompleteCode = -12L;
			return result;
		}
		esObject = commonService.CopyLibraryPartToProject(initData.LibraryInstance, libraryType, Target, true);
		if (esObject == null)
		{
			result.CompleteCode = -46L;
			return result;
		}
		AdaptLibElement(initData, esObject);
		return result;
	}

	private static IBlock GetBusinessLogicBlock(ICoreObject esObject)
	{
		return IecplUtilities.TryGetBlockBL<IBlock>(esObject);
	}

	/// <summary>
	/// Fills in VersionId and TypeObjectId from the library element that matches the block class
	/// and number. It does this only when at least one of the two ids is empty; when both are set,
	/// the existing values are kept.
	/// </summary>
	private void UpdateLibraryInformation(ICoreObject esObject, BlockClass type, int number)
	{
		ICoreTypeObjectAttributes typeAttributes = esObject.GetAttributeSet<ICoreTypeObjectAttributes>();
		if (typeAttributes.VersionId != Guid.Empty && !(typeAttributes.TypeObjectId == Guid.Empty))
		{
			return;
		}
		VELVOTROLibraryServiceInternal libraryService = (VELVOTROLibraryServiceInternal)WorkingContext.DlcManager.Load("BlockLogic.PLCLibraryService");
		VELVOTROLibraryElement libraryElement = ((VELVOTROLibraryService)libraryService).FindPlcLibraryElement(type, number, esObject.GetTarget());
		if (libraryElement != null)
		{
			ICoreTypeObjectAttributes elementAttributes = libraryElement.CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
			typeAttributes.VersionId = elementAttributes.VersionId;
			typeAttributes.TypeObjectId = elementAttributes.TypeObjectId;
		}
	}

	/// <summary>
	/// Copies the uploaded binary into the block's classic loadable binary, creating it if needed.
	/// The local data length is taken from the header only for code blocks.
	/// </summary>
	private static void ApplyOamLoadableBinary(IOamBlock oamBlock, IBlock iBlock)
	{
		IClassicLoadableBinary loadableBinary = (IClassicLoadableBinary)iBlock.GetOrCreateLoadableBinary();
		loadableBinary.SetBinaryData(oamBlock.LoadableBinary);
		if (iBlock is ICodeBlock)
		{
			loadableBinary.LocalClassicDataLength = (int)oamBlock.Header.LocalDataLength;
		}
	}

	/// <summary>
	/// Copies the FB's StructureModified time into the instance DB's OfStructureModified timestamp.
	/// </summary>
	private static void CopyStructuredModifiedTimestampFromOfFBToIDB(ICoreObject esObject, ICoreObject ofFbs)
	{
		IIECPLTimeStamps targetTimeStamps = esObject.GetIECPLObject().TimeStamps;
		IIECPLTimeStamps sourceTimeStamps = ofFbs.GetIECPLObject().TimeStamps;
		targetTimeStamps.Set(Timestamps.OfStructureModified, sourceTimeStamps.StructureModified);
	}

	/// <summary>
	/// Finds the type a data block derives from and copies it into the project. The first search
	/// uses the block's interface-modified time, converted to a time id, together with the header
	/// family, name, author and version. If that finds nothing, the fallback is used only for SFB
	/// instances. It searches by VersionId when one is set, otherwise by block class and number.
	/// The method returns null when a lookup fails or when the copy is neither an instruction proxy
	/// nor a user type.
	/// </summary>
	private ICoreObject AdaptDataBlockType_GetOfTypeFromLib(ICoreObject uploadedCoreDataBlock)
	{
		ICoreObject result = null;
		VELVOTROLibraryServiceInternal serv = WorkingContext.GetCommonService<VELVOTROLibraryServiceInternal>();
		ITimestampData timestampData = uploadedCoreDataBlock.GetAttributeSet<ITimestampData>();
		VelvoTroHeaderData headerData = uploadedCoreDataBlock.GetAttributeSet<VelvoTroHeaderData>();
		ICoreObject libraryPart = serv.FindLibraryElementPart(TimestampConverter.DateTimeToTimeId(timestampData.InterfaceModified), headerData.HeaderFamily, headerData.HeaderName, headerData.HeaderAuthor, headerData.HeaderVersion, uploadedCoreDataBlock.GetTarget(), uploadedCoreDataBlock.GetTarget().GetCompatibilityVersion());
		if (libraryPart != null)
		{
			string guid;
			string pathName;
			ICoreObject libraryTypeCoreObject;
			if (!PLCLibraryUtilities.GetLibraryTypeGuidInformations(libraryPart, out pathName, out guid, out libraryTypeCoreObject))
			{
				return null;
			}
			VELVOTROLibraryElement libraryElement = ((VELVOTROLibraryService)serv).FindPlcLibraryElement("VGUID:" + guid, uploadedCoreDataBlock.GetTarget(), LibraryElementNamespace.eTIA);
			if (libraryElement == null)
			{
				return null;
			}
			ICoreObject copiedObject = ((VELVOTROLibraryService)serv).CopyPlcLibraryObjectToProject(libraryElement, uploadedCoreDataBlock.GetTarget(), true);
			// An instruction proxy is not the type itself. The part with the library part's name
			// is taken from the instruction that the proxy is derived from, and that part is
			// copied.
			if (copiedObject.IsTypeOf(IECPLInstructionProxyData.FullName))
			{
				ICoreObject instruction = copiedObject.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
				if (instruction == null)
				{
					return null;
				}
				string libraryPartName = PLCLibraryUtilities.GetLibraryPartName(libraryPart);
				ICoreObject partFromIECPLInstruction = ((VELVOTROLibraryService)serv).GetPartFromIECPLInstruction(instruction, libraryPartName, uploadedCoreDataBlock.GetTarget());
				if (partFromIECPLInstruction != null)
				{
					result = ((VELVOTROLibraryService)serv).CopyLibraryPartToProject(partFromIECPLInstruction, copiedObject, uploadedCoreDataBlock.GetTarget(), true);
				}
			}
			else if (copiedObject.IsTypeOf(UserTypeData.FullName))
			{
				result = copiedObject;
			}
		}
		else
		{
			IGeneralDataBlockSourceData dataBlockData = uploadedCoreDataBlock.GetAttributeSet<IGeneralDataBlockSourceData>();
			if (dataBlockData.OfType != BlockType.SFB)
			{
				return null;
			}
			VELVOTROLibraryElement ofTypeElement;
			ICoreTypeObjectAttributes typeAttributes = uploadedCoreDataBlock.GetAttributeSet<ICoreTypeObjectAttributes>();
			if (typeAttributes.VersionId != Guid.Empty)
			{
				ofTypeElement = ((VELVOTROLibraryService)serv).FindPlcLibraryElement("VGUID:" + typeAttributes.VersionId, uploadedCoreDataBlock.GetTarget(), LibraryElementNamespace.eNone);
				if (ofTypeElement == null)
				{
					return null;
				}
			}
			else
			{
				ofTypeElement = ((VELVOTROLibraryService)serv).FindPlcLibraryElement(dataBlockData.OfType.ToBlockClass(), dataBlockData.OfNumber, uploadedCoreDataBlock.GetTarget());
				if (ofTypeElement == null)
				{
					return null;
				}
			}
			ICoreObject copiedOfType = ((VELVOTROLibraryService)serv).CopyPlcLibraryObjectToProject(ofTypeElement, uploadedCoreDataBlock.GetTarget(), true);
			if (copiedOfType.IsTypeOf(IECPLInstructionProxyData.FullName))
			{
				// In the fallback, the instruction part is selected as an SFB by the DB's
				// OfNumber.
				libraryPart = serv.GetPartFromIECPLInstruction(ofTypeElement.CoreObject, BlockClass.BLK_SFB, dataBlockData.OfNumber, uploadedCoreDataBlock.GetTarget());
				if (libraryPart != null)
				{
					result = ((VELVOTROLibraryService)serv).CopyLibraryPartToProject(libraryPart, copiedOfType, uploadedCoreDataBlock.GetTarget(), true);
				}
			}
			else if (copiedOfType.IsTypeOf(UserTypeData.FullName))
			{
				result = copiedOfType;
			}
		}
		return result;
	}

	/// <summary>
	/// Sets the object type that CreateBlock will create. Online and card-reader targets get the
	/// online variants. Only DATABLOCK continues on to the technological check; code types return
	/// early, and every other type throws.
	/// </summary>
	private void SetTargetSpecificObjectTypeToInitializer(IOamBlock? asObject, Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData initializationData)
	{
		if (asObject == null)
		{
			throw new ArgumentNullException("asObject");
		}
		bool isOnlineTarget = Target.IsTypeOf(OnlineObjectData.FullName) || Target.IsTypeOf(CardReaderSlotData.FullName);
		switch (asObject.Type)
		{
		case OamBlockType.CODEBLOCK:
		case OamBlockType.VFB:
		case OamBlockType.TECH_CODEBLOCK_OOC:
		case OamBlockType.TECH_CODEBLOCK_HI:
		case OamBlockType.TECH_CODEBLOCK_LO:
			if (isOnlineTarget)
			{
				initializationData.ObjectType = Target.Context.Meta.GetObjectType(OnlineCodeBlockData.FullName);
			}
			else
			{
				initializationData.ObjectType = Target.Context.Meta.GetObjectType(CodeBlockData.FullName);
			}
			return;
		case OamBlockType.DATABLOCK:
			if (isOnlineTarget)
			{
				initializationData.ObjectType = Target.Context.Meta.GetObjectType(OnlineDataBlockData.FullName);
			}
			else
			{
				initializationData.ObjectType = Target.Context.Meta.GetObjectType(DataBlockData.FullName);
			}
			break;
		default:
			throw new ArgumentOutOfRangeException("asObject", "Type not supported: " + asObject.Type);
		}
		// The technological override needs both headers, a library instance and the library type
		// information. If any is missing, the plain data-block type set above is kept.
		if (asObject.Header == null || asObject.ExtHeader == null || initializationData.LibraryInstance == null || !PLCLibraryUtilities.GetLibraryTypeGuidInformations(initializationData.LibraryInstance, out var _, out var guid, out var libraryTypeCoreObject))
		{
			return;
		}
		if (PLCLibraryUtilities.IsTechnologicalObject(libraryTypeCoreObject))
		{
			if (isOnlineTarget)
			{
				initializationData.ObjectType = Target.Context.Meta.GetObjectType(OnlineTechnologicalDataBlockData.FullName);
			}
			else
			{
				initializationData.ObjectType = Target.Context.Meta.GetObjectType(TechnologicalDataBlockData.FullName);
			}
			// A technological library type turns the block into a technological data block with
			// FB_OOC technology.
			initializationData.SetAttributeValue(typeof(IGeneralDataBlockSourceData), "Technology", Siemens.Welrator.Lang.Model.Blocks.DataBlockTechnology.FB_OOC);
		}
	}

	/// <summary>
	/// Chooses the folder for a new block. Both code and data block types use the folder for the
	/// online code block type. Technological features use their own folder. Any other type,
	/// including the online and technological data block types, returns null.
	/// </summary>
	private ICoreObject GetParent(IObjectTypeInfo typeInfo)
	{
		if (typeInfo == null || Target == null)
		{
			return null;
		}
		IFolderService commonService = WorkingContext.GetCommonService<IFolderService>();
		if (typeInfo.IsTypeOf(TechnologicalFeatureData.FullName))
		{
			return commonService.GetAppropriateFolder(Target, Target.Context.Meta.GetObjectType(typeof(TechnologicalFeatureData).FullName), true);
		}
		if (typeInfo.IsTypeOf(CodeBlockData.FullName) || typeInfo.IsTypeOf(DataBlockData.FullName))
		{
			return commonService.GetAppropriateFolder(Target, Target.Context.Meta.GetObjectType(typeof(OnlineCodeBlockData).FullName), true);
		}
		return null;
	}
}

/*
 * Keeps one data block that lives on a controller in step with the controller's binary image of
 * that block. The image arrives either as raw bytes through InitializeFromLoadableBinary, or as an
 * IOamBlock that Read or CanOpen(bool) fetch from the IOnlineBlockService. Either way, header
 * fields, timestamps and the data block kind and source type are copied into the block's source
 * data. Regenerate then rebuilds the interface and body through IRegenerateClassicBlock. The
 * fields m_LoadableBinary, m_HeaderInitialized and m_LastRegeneration are shared by these paths;
 * m_LastRegeneration, compared with TimestampData.CodeModified, decides whether a regeneration or
 * re-read can be skipped.
 */
#region Usings

using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion;
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Blocks.DOLExternal;

using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;

using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;


using Siemens.Welrator.PlcLanguages.BlockEditorFrame;

using Siemens.Automation.Opns.ObjectModel;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic.Transform;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Classic.Transform;
using Siemens.Automation.OnlineAccess.OnlineInterface.BL;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic.Iecpl.Transform;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Online.DomainModel;

using DatablockKind = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic
{
	/// <summary>
	/// OnlineClassicDataBlock
	/// </summary>
	internal sealed class OnlineClassicDataBlock : DataBlockBase, IOnlineDataBlock, IOnlineBlock, IClassicOnlineBlockInternal, IOnlineBlockInitializer,
		IPropertyContainerExtender, IPropertyContainerForwarder, IServiceProvider, IStructureItemFeature
	{
		#region Fields
		/// <summary>
		/// DLC id loaded through BlockWorkingContext.DlcManager to get the IOnlineCommandInvoke.
		/// Several members hand their reads, link changes and regeneration to it as a delegate
		/// instead of running them directly.
		/// </summary>
		private const string OnlineCommandInvokeDlcId = "Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke";

		/// <summary>
		/// Binary image of the block. It is created on demand by m_BlockHandlingContainer, replaced
		/// when it reports itself invalid, and disposed in Dispose. The LoadableBinary getter sets
		/// it to null when a re-read from the controller fails.
		/// </summary>
		private ILoadableBinary m_LoadableBinary;
		/// <summary>
		/// Set once header data has come from a raw binary or an OAM block header, or when OnCreate
		/// runs without an initializer. Reload clears it to force the header to be read again.
		/// </summary>
		private bool m_HeaderInitialized;
		/// <summary>
		/// CodeModified value at the last regeneration. The default DateTime (year 1) means the
		/// block was never regenerated. Regenerate, CanOpen() and UpdateInstance all compare it
		/// with the current CodeModified.
		/// </summary>
		private DateTime m_LastRegeneration;
		private IOnlineObjectData m_IOnlineObjectData;
		/// <summary>
		/// Tracks whether OnlineObjectDeletedEvent is attached to the core object, so the remove
		/// accessor of BlockDeleted can detach it.
		/// </summary>
		private bool m_RegisteredForObjectDeleted;
		private IRegenerateClassicBlock m_RegenerateClassicBlock;
		private IBlockHandlingContainer m_BlockHandlingContainer;

		private IRegenerateClassicBlock RegenerateClassicBlock
		{
			get
			{
				// Created by the container on first use and cached afterwards, so every caller
				// gets the same regenerator. It relies on the constructor having set
				// m_BlockHandlingContainer.
				return (m_RegenerateClassicBlock ??
					 (m_RegenerateClassicBlock = m_BlockHandlingContainer.GetInstanceOfRegenerateClassicBlock(this)));
			}
		}

		private IOnlineObjectData OnlineObjectData
		{
			// The attribute set is fetched from CoreObject on first use and cached. Read,
			// ResetCompareState and OnCreate write the compare state through it.
			get { return (m_IOnlineObjectData ?? (m_IOnlineObjectData = CoreObject.GetAttributeSet<IOnlineObjectData>())); }
		}
		#endregion //! Fields

		#region Construction and destruction
		/// <summary>
		/// Creator.
		/// </summary>
		public OnlineClassicDataBlock(
			ICoreObject coreObject,
			int serviceCookie,
			IBlockHandlingContainer blockHandlingContainer)
			: base(coreObject, serviceCookie, true)
		{
			// Stored for later factory calls that create the loadable binary and the regenerator.
			// Nothing is created here.
			m_BlockHandlingContainer = blockHandlingContainer;
		}

		/// <summary>
		/// Set extended block information.
		/// </summary>
		protected override ExpandoAttributeSet InitExpandInformation()
		{
			// Base attributes come first, then the block attributes are added. Two plain named
			// attributes with defaults follow: Checksum as int 0 and PLCMemoryLocation as an empty
			// string.
			ExpandoAttributeSet expandoAttributeSet = base.InitExpandInformation();

			expandoAttributeSet.AddAttribute(BlockAttribute.KnowHow);
			expandoAttributeSet.AddAttribute(BlockAttribute.Failsafe);
			expandoAttributeSet.AddAttribute(BlockAttribute.Retain);
			expandoAttributeSet.AddAttribute(BlockAttribute.First);
			expandoAttributeSet.AddAttribute(BlockAttribute.Write);
			expandoAttributeSet.AddAttribute(BlockAttribute.Read);
			expandoAttributeSet.AddAttribute(BlockAttribute.externalSource);
			expandoAttributeSet.AddAttribute(BlockAttribute.noDBInFB);
			expandoAttributeSet.AddAttribute(BlockAttribute.UDBNumberAutomatic);
			expandoAttributeSet.AddAttribute(BlockAttribute.DBInfoValid);
			expandoAttributeSet.AddAttribute(BlockAttribute.OnlyStoreInLoadMemory);
			expandoAttributeSet.AddAttribute("Checksum", typeof(int), 0);
			expandoAttributeSet.AddAttribute("PLCMemoryLocation", typeof(string), string.Empty);

			return expandoAttributeSet;
		}

		/// <summary>
		/// Disposes the object.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> then the method call comes from Dispose() else from the Finalizer.</param>
		protected override void Dispose(bool disposing)
		{
			// The binary is disposed before the base, and the field is cleared so a repeated
			// Dispose call does not dispose it a second time.
			if (m_LoadableBinary != null)
			{
				m_LoadableBinary.Dispose();
				m_LoadableBinary = null;
			}
			base.Dispose(disposing);
		}
		#endregion // Construction and destruction


		#region IOnlineBlock Members

		/// <summary>
		/// Applies a raw binary image. It throws on null. It returns false only when the binary was
		/// accepted but does not expose IClassicBlockHeader. It returns true otherwise, including
		/// when the binary is invalid or SetBinaryData rejects the bytes; in that case no header
		/// data is copied, and only the interface step at the end may run.
		/// </summary>
		bool IOnlineBlockInitializer.InitializeFromLoadableBinary(byte[] loadableBinary)
		{
			if (loadableBinary == null)
			{
				throw new ArgumentNullException("loadableBinary");
			}

			if (m_LoadableBinary == null)
			{
				m_LoadableBinary = m_BlockHandlingContainer.GetInstanceOfClassicLoadableBinary(this, true);
			}

			// Every update below happens inside the LockoutChanges scope. The using statement
			// releases it on every exit, including the early return false.
			using (TimeStamps.LockoutChanges())
			{
				GeneralBlockSourceData.OnlySymbolicAccess = false;
				// Both checks must pass before any header data is copied. Otherwise control goes
				// straight to the interface step after the using block.
				if (m_LoadableBinary.IsValid && m_LoadableBinary.SetBinaryData(loadableBinary))
				{
					GeneralBlockSourceData.CompileArtifacts = CompileNeededFor.Coding;

					// Block line of the binary data.
					IClassicBlockHeader blockHeader = LoadableBinary as IClassicBlockHeader;
					if (blockHeader == null)
					{
						// Returning here leaves m_HeaderInitialized unchanged and skips
						// BlockInterface.Initialize.
						return false;		// Loadable binary not valid?, should not happen.
					}

					// Update Block specific data.
					GeneralBlockSourceData.AutoNumber = false;
					GeneralBlockSourceData.BlockLanguage = blockHeader.Language.ToModelLanguage();
					GeneralBlockSourceData.BlockType = blockHeader.Type.ToBlockType();
					GeneralBlockSourceData.Number = blockHeader.Number;
					m_LoadableBinary.CompileTime = blockHeader.LastModified;

					// Check password existance
					if ((blockHeader.Password & (1 | 2)) == (1 | 2))
					{
						SetProtection(ProtectionMode.Password, null);
					}

					// Update header line information.
					PlcHeaderData.HeaderAuthor = GetZeroTerminatedString(blockHeader.HeaderAuthor.ToString());
					PlcHeaderData.HeaderFamily = GetZeroTerminatedString(blockHeader.HeaderFamily.ToString());
					PlcHeaderData.HeaderName = GetZeroTerminatedString(blockHeader.HeaderName.ToString());
					PlcHeaderData.HeaderVersion = blockHeader.HeaderVersion;

					// Update timestamps.
					TimestampData.CodeModified = blockHeader.LastModified;
					TimestampData.LoadRelevantModified = TimestampData.CodeModified;
					TimestampData.Modified = TimestampData.CodeModified;
					TimestampData.InterfaceModified = blockHeader.LastModifiedInterface;
					TimestampData.ParameterModified = TimestampData.InterfaceModified;
					TimestampData.StructureModified = TimestampData.InterfaceModified;
					TimestampData.OffsetRelevantModified = TimestampData.InterfaceModified;

					// Update Name
					Name = GeneralBlockSourceData.BlockType.ToString() + GeneralBlockSourceData.Number.ToString();
					// Reads the raw array directly, so the bytes must be at least 8 long or an
					// IndexOutOfRangeException is thrown. When bit 0 of byte 7 is clear,
					// UDBNumberAutomatic is set to true; when it is set, the attribute keeps its
					// current value.
					if ((loadableBinary[7] & 0x1) == 0)
					{
						ExpandoInformation.SetAttribute(InternalUtilities.AsString(BlockAttribute.UDBNumberAutomatic), true);
					}
					// Set initialized to true in order to prevent Read() to be executed
					m_HeaderInitialized = true;

					// Update datablock type data.
					if (m_LoadableBinary.ASSSB != null && m_LoadableBinary.ASSSB.Length > 3)
					{
						// This branch needs more than 3 bytes of ASSSB. Byte 0 gives the data
						// block kind, and bytes 1 and 2 give the source type number, low byte
						// first. For example, ASSSB[1]=0x2A and ASSSB[2]=0x01 give 0x012A = 298.
						GeneralDatablockSourceData.Type = ((DatablockKind)m_LoadableBinary.ASSSB[0]).ToModelDatablockType();
						// Dbread maps to a UDT source, Dbwrite to an FB and Dbread_dbwrite to an
						// SFB. Any other kind keeps its previous OfType and OfNumber.
						switch (GeneralDatablockSourceData.Type.ToBlockHandlingDatablockType())
						{
							case DatablockKind.Dbread:
								GeneralDatablockSourceData.OfType = BlockType.UDT;
								GeneralDatablockSourceData.OfNumber = m_LoadableBinary.ASSSB[1];
								GeneralDatablockSourceData.OfNumber |= m_LoadableBinary.ASSSB[2] << 8;
								// Only the UDT case copies library type ids from a matching PLC
								// library element.
								UpdateLibraryInformation(GeneralDatablockSourceData.OfType.ToBlockClass(), GeneralDatablockSourceData.OfNumber);
								break;

							case DatablockKind.Dbwrite:
								GeneralDatablockSourceData.OfType = BlockType.FB;
								GeneralDatablockSourceData.OfNumber = m_LoadableBinary.ASSSB[1];
								GeneralDatablockSourceData.OfNumber |= m_LoadableBinary.ASSSB[2] << 8;
								break;

							case DatablockKind.Dbread_dbwrite:
								GeneralDatablockSourceData.OfType = BlockType.SFB;
								GeneralDatablockSourceData.OfNumber = m_LoadableBinary.ASSSB[1];
								GeneralDatablockSourceData.OfNumber |= m_LoadableBinary.ASSSB[2] << 8;
								break;
						}
					}
					else if (Language == ProgrammingLanguage.DB)
					{
						// Without usable ASSSB data, a block whose language is DB is treated as a
						// global data block, and the core object's make level is forced to
						// ErrorAddInfo.
						GeneralDatablockSourceData.Type = DatablockKind.Global.ToModelDatablockType();
						CoreObject.ForceMakeLevel(MakeLevel.ErrorAddInfo);
					}
					
					GeneralBlockSourceData.CompileArtifacts = CompileNeededFor.Coding;
				}
			}

			// Runs whenever the flag is true, which includes a flag set by an earlier call or by
			// OnCreate, even if this call applied no new data.
			if (m_HeaderInitialized)
			{
				// Make sure that the interface is synchronized with the underlying binary image.
				BlockInterface.Initialize(null, null);
			}

			return true;
		}

		/// <summary>
		/// Gets the datablock type 
		/// </summary>
		/// <value>The DB type.</value>
		public DatablockTypeStructure DatablockType
		{
			get
			{
				// Computed only while the cached structure is still Invalid and no change is in
				// progress. After that, the cached structure is returned as it is.
				if (m_DatablockTypeStructure.Type == DatablockKind.Invalid && CurrentChangeState == ChangeState.None)
				{
					m_DatablockTypeStructure.Type = GeneralDatablockSourceData.Type.ToBlockHandlingDatablockType();
					m_DatablockTypeStructure.OfType = new BlockId(GeneralDatablockSourceData.OfType.ToBlockClass(), GeneralDatablockSourceData.OfNumber, string.Empty);
					
					// The current IsGeneratedFrom link is kept so the link can be checked against
					// the block found below and replaced if it differs.
					ICoreObject existingType = CoreObject.GetLinkedObject(DataBlockData.IsGeneratedFrom);
					// For Dbwrite and Dbread, the controller is searched for the block of the
					// source class and number. The link is touched only when exactly one
					// non-deleted block is found.
					if (m_DatablockTypeStructure.Type == DatablockKind.Dbwrite || m_DatablockTypeStructure.Type == DatablockKind.Dbread)
					{
						ICoreObject[] ofTypes = BlockFactory.FindBlockByAddress(ControllerTarget, m_DatablockTypeStructure.OfType.BlockClass, GeneralDatablockSourceData.OfNumber);
						if (ofTypes != null && ofTypes.Length == 1 && ofTypes[0] != null && !ofTypes[0].IsDeleted)
						{
							((IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load(OnlineCommandInvokeDlcId)).Invoke(delegate
							{
								// Inside the command invoke, a link to a different object is
								// removed. A link that already points to the found block is left
								// alone and not added twice.
								if (existingType != null)
								{
									if (!existingType.Id.Equals(ofTypes[0].Id))
									{
										CoreObject.RemoveLink(DataBlockData.IsGeneratedFrom, existingType);
										existingType = null;
									}
								}
								if (existingType == null)
								{
									// The link is added from the source type's side through
									// GeneratedByThis, with this block as the target.
									ofTypes[0].AddLink(FunctionalObjectData.GeneratedByThis, CoreObject);
								}
							});
						}
					}
					else if (existingType != null)
					{
						// For every other kind, a stale IsGeneratedFrom link is removed so the
						// block no longer points to a source type.
						CoreObject.RemoveLink(DataBlockData.IsGeneratedFrom, existingType);
					}
				}
				return m_DatablockTypeStructure;
			}
		}

		/// <summary>
		/// Regenerate Online Content from Binary
		/// </summary>
		/// <returns>nothing</returns>
		bool IOnlineBlock.Regenerate()
		{
			// Assigned on every path that reaches the check after the using block; the early
			// returns leave the method before that check.
			bool success;

			using (TimeStamps.LockoutChanges())
			{
				// A direct cast, so a binary that is not IClassicLoadableBinary throws
				// InvalidCastException instead of returning false.
				IClassicLoadableBinary loadableBinary = (IClassicLoadableBinary)LoadableBinary;

				if (loadableBinary == null || !LoadableBinary.IsValid)
					return false;

				// Already regenerated for this code timestamp, so the existing children are kept
				// and true is returned without work.
				if (m_LastRegeneration == TimestampData.CodeModified)
					return true;

				// The ident manager stays registered in Regenerate mode for the whole rebuild of
				// interface and body.
				using (((IIECPLObject)this).IdentManager.Register(IdentManagerRegisterMode.Regenerate))
				{
					// On the first regeneration there are no earlier generated children, so the
					// deletion pass is skipped.
					if (m_LastRegeneration.Year != 1)
					{
						using (ICoreObjectCollection existingObjectList = CoreObject.GetLinkedObjects(
							CodeBlockData.Children, GetLinkedObjectsFlags.Typed))
						{
							// Runs from the end so the remaining indices stay valid if a deletion
							// shrinks the collection. Children already being deleted, S7 loadable
							// objects, ident containers and TRefs are kept.
							for (int i = existingObjectList.Count - 1; i >= 0; --i)
							{
								if (!existingObjectList[i].IsDeleting &&
									!existingObjectList[i].IsDeleted &&
									!existingObjectList[i].GetObjectType().IsTypeOf(LoadableSWObjectS7Data.FullName) &&
									!existingObjectList[i].IsTypeOf(IdentContainerData.FullName) &&
									!existingObjectList[i].IsTRef)
								{
									existingObjectList[i].Delete();
								}
							}
						}
					}

					// A fresh transformator is used only to link the source type before the
					// interface is regenerated.
					Transformator transformator = new Transformator(null, ControllerTarget);

					// This get called so the "OfType" will really be linked.
					transformator.LinkTheOfType(this);

					// The interface must regenerate before the body. On failure the method returns
					// without updating m_LastRegeneration, so the next call tries again.
					if (!RegenerateClassicBlock.RegenerateInterface())
					{
						return false;
					}

					success = RegenerateClassicBlock.RegenerateBody(loadableBinary);
				}
				// Recorded after both steps, still inside the lockout scope.
				m_LastRegeneration = TimestampData.CodeModified;
			}
			if (!success)
			{
				// On a failed body regeneration the stamp is moved back 1000 ticks (0.1 ms). The
				// equality check on the next call then fails, and regeneration runs again instead
				// of being skipped.
				m_LastRegeneration = new DateTime(m_LastRegeneration.Ticks - 1000);
			}
			return success;
		}

		/// <summary>
		/// Device has been newly connected. Reset loaded buffer data.
		/// </summary>
		void IOnlineBlock.Reload()
		{
			// Force reload
			m_HeaderInitialized = false;
			// Sets the compile artifacts back to Structure along with clearing the header flag.
			// Both ask for the block to be loaded again.
			GeneralBlockSourceData.CompileArtifacts = CompileNeededFor.Structure;
		}

		#endregion

		#region IOnlineDataBlock Members

		bool IOnlineDataBlock.GetCurrentWorkMemoryBuffers(bool readFromAS, out OnlineBinary currentValues)
		{
			// Current values are read from the controller through the modification service loaded
			// by DLC name. The result and currentValues come from that service.
			return ((IOnlineDbValuesModifyer)BlockWorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockModificationService")).ReadActualValuesFromDb(ControllerTarget, out currentValues, CoreObject);
		}

		bool IOnlineDataBlock.GetCurrentLoadMemoryBuffers(out OnlineBinary initialValues)
		{
				// Same service as for work memory, but reading the initial values.
				return ((IOnlineDbValuesModifyer)BlockWorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockModificationService")).ReadInitialValuesFromDb(ControllerTarget, out initialValues, CoreObject);
		}

		bool IOnlineDataBlock.IsApplicationCreated()
		{
			return (this.IsCpuDb());
		}

		bool IOnlineDataBlock.IsInitialChanged()
		{
			// Always false; this block never reports changed initial values.
			return false;
		}

		#endregion

		#region IClassicOnlineBlockInternal Members

		void IClassicOnlineBlockInternal.UpdateLibraryInstance(IInitializationData postponedBlock)
		{
		}

		void IClassicOnlineBlockInternal.UpdateLibraryInstance(IOamBlock oamBlock)
		{
		}

		/// <summary>
		/// Applies an OAM block read from the controller. It converts the block to initialization
		/// data with AStoES, applies that data, and copies the binary only when its length equals
		/// the header's TotalLength. Write notifications are suspended for the whole update. It
		/// throws on a null block.
		/// </summary>
		void IClassicOnlineBlockInternal.UpdateInstance(IOamBlock oamBlock)
		{
			if (oamBlock == null)
			{
				throw new ArgumentNullException("oamBlock");
			}

			SuspendWriteNotifications = true;

			Transformator transformator = new Transformator(null, ControllerTarget);

			IInitializationData initializationData = new InitializationData();
			((ITransform)transformator).AStoES(oamBlock, initializationData);

			// Copy the binary values to the loaded block. 
			OnlineClassicCodeBlock.ApplyInitializerData(this, initializationData);
			if (oamBlock.Header != null)
				m_HeaderInitialized = true;

			// The length check keeps a partly transferred binary from replacing the current image.
			if (oamBlock.LoadableBinary != null && oamBlock.Header != null && oamBlock.LoadableBinary.Length == oamBlock.Header.TotalLength)
			{
				ApplyOamLoadableBinary(oamBlock);
			}

			// Only a block that was regenerated before reports a change. An unchanged code
			// timestamp returns early and keeps the CreationId.
			if (m_LastRegeneration.Year != 1)
			{
				if (m_LastRegeneration == TimestampData.CodeModified)
				{
					SuspendWriteNotifications = false;
					return;
				}
				// The code changed since the last regeneration, so listeners are told the old
				// content is gone before a new CreationId is set.
				FireBlockDeletedEvent();
			}
			// The new CreationId is the tick count of EnhancedUtcNow.
			GeneralBlockSourceData.CreationId = DateTimeExtensions.EnhancedUtcNow.Ticks;

			SuspendWriteNotifications = false;
		}

		/// <summary>
		/// Returns 0 after applying the block and -1 when the service or the block is missing. With
		/// flags other than None only the initializer data is applied, and the binary is left as it
		/// was.
		/// </summary>
		int IClassicOnlineBlockInternal.Read(OamBlockReadFlags oamReadFlags)
		{
			IOamBlock oamBlock = null;
			// The service is looked up by type; if it is missing, the method returns -1 without
			// contacting the controller.
			IOnlineBlockService olsBlockService = GetLanguageService(typeof(IOnlineBlockService)) as IOnlineBlockService;
			if (olsBlockService != null)
			{
				oamBlock = (IOamBlock)olsBlockService.ReadBlock(ControllerTarget, GeneralBlockSourceData.BlockType.ToOamBlockType(), GeneralBlockSourceData.Number, oamReadFlags);
			}
			if (oamBlock != null)
			{
				Transformator transformator = new Transformator(null, ControllerTarget);
				IInitializationData initializationData = new InitializationData();
				((ITransform)transformator).AStoES(oamBlock, initializationData);

				// Copy the binary values to the loaded block. 
				OnlineClassicCodeBlock.ApplyInitializerData(this, initializationData);
				if (oamBlock.Header != null)
					m_HeaderInitialized = true; 

				// Only update the loading data, when all data has been transfered.
				// This is to prevent creation of empty FC-Blocks, out of Blocks that did not received
				// their code yet.

				if (oamReadFlags == OamBlockReadFlags.None)
				{
					// Only a full read carries the binary, so only then is the image replaced.
					ApplyOamLoadableBinary(oamBlock);
				}

				// Reset compare information.
				OnlineObjectData.OwnCompareState = OnlineCompareState.NotChecked;
			}
			else
			{
				return -1;
			}
			return 0;
		}

		void IClassicOnlineBlockInternal.ResetCompareState()
		{
			OnlineObjectData.OwnCompareState = OnlineCompareState.NotChecked;
		}
		#endregion

		#region Methods implementing abstract base methods from DataBlockBase
		/// <summary>
		/// Gets the compile units as a foreach able collection.
		/// </summary>
		/// <value>The compile units.</value>
		public override ICompileUnitCollection CompileUnits
		{
			// Always null; this block has no compile units.
			get { return null; }
		}

		/// <summary>
		/// Init this object with data from an coreObject.
		/// </summary>
		[Obsolete("Do not use this overload. Implementation to be called is overloaded in DataBlockBase")]
		public override void OnInitialize(ICoreObject obj, IInitializeParams initParams)
		{
		}
		#endregion // Methods from DataBlockBase

		#region BlockDeleted event fire
		/// <summary>
		/// Occurs when the block is deleted. Used for Online / Classic only.
		/// </summary>
		public override event BlockDeleted BlockDeleted
		{
			// Besides the base subscription, in the Symbolic or Online environment the core
			// object's ObjectDeletedEvent is forwarded to BlockDeleted.
			add
			{
				base.BlockDeleted += value;
				if (PLC.Environment == TargetEnvironment.Symbolic || PLC.Environment == TargetEnvironment.Online)
				{
					ICoreObjectEvents coreEvents = CoreObject as ICoreObjectEvents;
					if (coreEvents != null)
					{
						coreEvents.ObjectDeletedEvent += this.OnlineObjectDeletedEvent;
					}
					m_RegisteredForObjectDeleted = true;
				}
			}
			remove
			{
				// Mirrors add. Outside the Symbolic and Online environments, the flag still lets a
				// handler that was attached earlier be detached.
				base.BlockDeleted -= value;
				if (PLC.Environment == TargetEnvironment.Symbolic || PLC.Environment == TargetEnvironment.Online)
				{
					ICoreObjectEvents coreEvents = CoreObject as ICoreObjectEvents;
					if (coreEvents != null)
					{
						coreEvents.ObjectDeletedEvent -= this.OnlineObjectDeletedEvent;
					}
					m_RegisteredForObjectDeleted = false;
				}
				if (m_RegisteredForObjectDeleted)
				{
					m_RegisteredForObjectDeleted = false;

					ICoreObjectEvents coreEvents = CoreObject as ICoreObjectEvents;
					if (coreEvents != null)
					{
						coreEvents.ObjectDeletedEvent -= this.OnlineObjectDeletedEvent;
					}
				}
			}
		}

		private void OnlineObjectDeletedEvent(object sender, CoreObjectEventArgs e)
		{
			// Forwards core object deletion to subscribers of BlockDeleted.
			this.FireBlockDeletedEvent();
		}

		#endregion

		#region Overload - Methods and properties from DataBlockBase begin

		/// <summary>
		/// Gets the runtime id, unique id of a block within s PLC system.
		/// </summary>
		/// <value>The RId.</value>
		public override RId2 RId
		{
			// Both parts are cast to ushort, which truncates in an unchecked context. For example,
			// a number of 65536 would become 0.
			get { return new RId2((ushort)Blocktype, (ushort)Number); }
		}

		/// <summary>
		/// Does the block preparation for PVC.
		/// </summary>
		protected override void DoBlockPreparationForPvc()
		{
			((IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load(OnlineCommandInvokeDlcId)).Invoke(() => ((IClassicOnlineBlockInternal)this).Read(OamBlockReadFlags.None));
		}

		/// <summary>
		/// Do the block sanity check.
		/// </summary>
		/// <returns></returns>
		public override bool CanOpen()
		{
			// Returns true at once when the block was already regenerated for the current code
			// timestamp. Otherwise it connects with read protection, regenerates inside the
			// command invoke and disconnects. It returns false when the connection fails or
			// regeneration fails.
			bool result = false;
			if (m_LastRegeneration == TimestampData.CodeModified)
			{
				return true;
			}
			IOnlineBlockService olsBlockService = this.GetLanguageService<IOnlineBlockService>();
			if (olsBlockService == null)
			{
				Debug.Assert(false, "m_OlsBlockService is null");
				// A missing block service is treated as fatal and throws instead of returning
				// false.
				throw new BlockLogicException("Fatal: Could not load ONLINE block service");
			}
			if (olsBlockService.Connect(ControllerTarget, NeededProtectionLevel.Read, true).IsSuccess)
			{
				((IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load(OnlineCommandInvokeDlcId)).Invoke(() =>
					result = ((IOnlineBlock)this).Regenerate());
				// Disconnect runs only after a successful Connect, so every connection this method
				// opens is closed again.
				olsBlockService.Disconnect(ControllerTarget);
			}
			return result;
		}


		/// <summary>
		/// Determines whether this instance can open with the given access modes/>.
		/// </summary>
		/// <param name="readOnly">if set to <c>true</c> check whether the block can be opened in read only mode; else if the block can be opened in read/write mode.</param>
		/// <returns></returns>
		public override IMessageCell CanOpen(bool readOnly)
		{
			// A null result means the block can be opened. An already open block returns null
			// without contacting the controller.
			if (IsOpen)
			{
				return null;
			}
			IOnlineBlockService olsBlockService = this.GetLanguageService<IOnlineBlockService>();
			if (olsBlockService == null)
			{
				Debug.Assert(false, "m_OlsBlockService is null");
				throw new BlockLogicException("Fatal: Could not load ONLINE block service");
			}

			// Falls back to the feedback service's default context when the block has no context
			// of its own.
			IFeedbackContext feedbackContext = FeedbackContext ?? this.GetCommonService<IFeedbackService>(BlockWorkingContext).DefaultContext;
			IMessageCell errorMessage = null;

			// Connect online if required
			var neededProtectionLevel = readOnly ? NeededProtectionLevel.Read : NeededProtectionLevel.Write;
			// Opening read-only needs read protection, and opening for writing needs write
			// protection.
			ConnectResult connectResult = olsBlockService.Connect(ControllerTarget, neededProtectionLevel, true);
			if (!connectResult.IsSuccess)
			{
				// The connect result's own message is preferred; otherwise a generic entry is
				// logged and returned.
				errorMessage = connectResult.Message ?? feedbackContext.Log("140", "16662", DisplayStrategy.InfoBarNeverHighlight, null);
				return errorMessage;
			}

			// A full read, so UpdateInstance also receives the binary when its length matches the
			// header.
			IOamBlock oamBlock = (IOamBlock)olsBlockService.ReadBlock(ControllerTarget, Blocktype.ToOamBlockType(), Number, OamBlockReadFlags.None);
			
			if (oamBlock == null)
			{
				// A missing block yields an error message, but the code still reaches Disconnect
				// below.
				errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_BLOCK_MISSING", DisplayStrategy.InfoBarNeverHighlight, null);
			}
			else
			{
				((IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load(OnlineCommandInvokeDlcId)).Invoke(() =>
				{
					((IClassicOnlineBlockInternal)this).UpdateInstance(oamBlock);

					// Regenerates right after the update, inside the same command invoke.
					if (!((IOnlineBlock)this).Regenerate())
					{
						errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_REGENERATE_BLOCK_FAILED", DisplayStrategy.InfoBarNeverHighlight, new MessageCellParameters(null, Name));
					}
				});
			}
			// Reached on every path after a successful connection, whether the block was missing,
			// regenerated or failed.
			olsBlockService.Disconnect(ControllerTarget);
			return errorMessage;
		}

		/// <summary>
		/// Gets the loadable binary.
		/// </summary>
		/// <value>The loadable binary.</value>
		public override IBaseLoadableBinary LoadableBinary
		{
			get
			{
				// While a change is in progress, each access re-reads the block from the
				// controller. A failed read clears the field, so the getter returns null.
				if (CurrentChangeState != ChangeState.None)
				{
					((IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load(OnlineCommandInvokeDlcId)).Invoke(delegate
					{
						if (((IClassicOnlineBlockInternal)this).Read(OamBlockReadFlags.None) != 0)
							m_LoadableBinary = null;
					});
				}
				return m_LoadableBinary;
			}
		}

		/// <summary>
		/// Indicator of a presence of a loadable binary. If there is a binary and we are not altering the code at the time being.
		/// </summary>
		public override bool HasLoadableBinary
		{
			// False while a change is in progress, even when a binary exists.
			get { return ((m_LoadableBinary != null) && (CurrentChangeState == ChangeState.None)); }
		}

		/// <summary>
		/// Gets the or create loadable binary.
		/// </summary>
		/// <returns></returns>
		public override IBaseLoadableBinary GetOrCreateLoadableBinary()
		{
			// An invalid binary is replaced, so callers always get a freshly created or still
			// valid instance.
			if (m_LoadableBinary == null || !m_LoadableBinary.IsValid)
			{
				m_LoadableBinary = m_BlockHandlingContainer.GetInstanceOfClassicLoadableBinary(this, true);
			}
			return m_LoadableBinary;
		}

		/// <summary>
		/// This method returns a reference to a language service.
		/// </summary>
		/// <param name="serviceName">The servicename. Use the full type name for a parameter.</param>
		/// <returns>
		/// A reference to the requested service. 
		/// </returns>
		public override object GetLanguageService(string serviceName)
		{
			// The regenerator is served from this block's own cache; every other name goes to the
			// base.
			if (serviceName == typeof(IRegenerateClassicBlock).FullName)
			{
				return this.RegenerateClassicBlock;
			}
			return base.GetLanguageService(serviceName);
		}

		/// <summary>
		/// Create profile dependent OpenModeProvider.
		/// </summary>
		/// <returns></returns>
		protected override OpenModeProviderBase CreateOpenModeProvider()
		{
			// The open mode provider is given the ident consistency manager loaded by DLC id.
			var identConsistencyManager = BlockWorkingContext.DlcManager.LoadByDlcId<IIdentConsistencyManager>(DlcIds.Iecpl.Frame.IdentConsistencyManager);

			return new OnlineBlockOpenModeProvider<OnlineClassicDataBlock>(this, identConsistencyManager);
		}
		#endregion Methods and properties from DataBlockBase end

		#region Methods
		private void ApplyOamLoadableBinary(IOamBlock oamBlock)
		{
			// Shared by Read and UpdateInstance. It applies the OAM binary and derives the data
			// block kind and source type the same way as InitializeFromLoadableBinary, without
			// touching header fields or timestamps.
			if (m_LoadableBinary == null || !m_LoadableBinary.IsValid)
			{
				m_LoadableBinary = m_BlockHandlingContainer.GetInstanceOfClassicLoadableBinary(this, true);
			}
			// When the binary stays invalid or rejects the data, nothing below runs.
			if (m_LoadableBinary.IsValid && m_LoadableBinary.SetBinaryData(oamBlock.LoadableBinary))
			{
				// Byte 0 gives the kind, and bytes 1 and 2 give the source number, low byte first,
				// as in InitializeFromLoadableBinary.
				if (m_LoadableBinary.ASSSB != null && m_LoadableBinary.ASSSB.Length > 3)
				{
					GeneralDatablockSourceData.Type = ((DatablockKind)m_LoadableBinary.ASSSB[0]).ToModelDatablockType();
					switch (GeneralDatablockSourceData.Type.ToBlockHandlingDatablockType())
					{
						case DatablockKind.Dbread:
							GeneralDatablockSourceData.OfType = BlockType.UDT;
							GeneralDatablockSourceData.OfNumber = m_LoadableBinary.ASSSB[1];
							GeneralDatablockSourceData.OfNumber |= m_LoadableBinary.ASSSB[2] << 8;
							UpdateLibraryInformation(GeneralDatablockSourceData.OfType.ToBlockClass(), GeneralDatablockSourceData.OfNumber);
							break;

						case DatablockKind.Dbwrite:
							GeneralDatablockSourceData.OfType = BlockType.FB;
							GeneralDatablockSourceData.OfNumber = m_LoadableBinary.ASSSB[1];
							GeneralDatablockSourceData.OfNumber |= m_LoadableBinary.ASSSB[2] << 8;
							break;

						case DatablockKind.Dbread_dbwrite:
							GeneralDatablockSourceData.OfType = BlockType.SFB;
							GeneralDatablockSourceData.OfNumber = m_LoadableBinary.ASSSB[1];
							GeneralDatablockSourceData.OfNumber |= m_LoadableBinary.ASSSB[2] << 8;
							break;
					}
				}
				else if (Language == ProgrammingLanguage.DB)
				{
					GeneralDatablockSourceData.Type = DatablockKind.Global.ToModelDatablockType();
					CoreObject.ForceMakeLevel(MakeLevel.ErrorAddInfo);
				}

				// Coding artifacts are requested once the binary has been applied.
				GeneralBlockSourceData.CompileArtifacts = CompileNeededFor.Coding;

				// after there is loadable binary and datablocktype (loaded from oam) we can set followed drop sync operation
				DatablockTypeStructure datablockTypeStructure = DatablockType;
				// Reading DatablockType here may create or remove the IsGeneratedFrom link. A
				// non-global block with Password protection is switched to DropSyncPassword.
				if (datablockTypeStructure.Type != DatablockKind.Global && CoreAttributes.Protection == ProtectionMode.Password)
				{
					CoreAttributes.Protection = ProtectionMode.DropSyncPassword;
				}

			}
		}

		private void UpdateLibraryInformation(BlockClass type, int number)
		{
			// Library ids are copied only while the version id or the type object id is still an
			// empty Guid. Both are then taken from the library element, if one is found.
			ICoreTypeObjectAttributes typeData = CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
			if (typeData.VersionId == Guid.Empty || typeData.TypeObjectId == Guid.Empty)
			{
				VELVOTROLibraryElement library = PLCLibraryService.FindPlcLibraryElement(type, number, ControllerTarget);
				if (library != null)
				{
					ICoreTypeObjectAttributes libData = library.CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
					typeData.VersionId = libData.VersionId;
					typeData.TypeObjectId = libData.TypeObjectId;
				}
			}
		}
		#endregion // Methods

		#region IPropertyContainerExtender Members

		/// <summary>
		/// Occurs when an object changed.
		/// </summary>
		event EventHandler IPropertyContainerExtender.ObjectChanged
		{
			add
			{
				// A handler already in the invocation list is not added again, so it runs once per
				// change.
				if (value != null)
				{
					if (ExtenderObjectChangedHandler == null
						|| Array.IndexOf(ExtenderObjectChangedHandler.GetInvocationList(), value) < 0)
					{
						ExtenderObjectChangedHandler += value;
					}
				}
			}
			remove
			{
				if (value != null)
				{
					ExtenderObjectChangedHandler -= value;
				}
			}
		}

		/// <summary>
		/// Returns the List of supported properties. 
		/// </summary>
		/// <returns></returns>
		IList<string> IPropertyContainerExtender.Properties
		{
			get
			{
				// The extender and the forwarder list the same properties.
				return IecplPropertyContainer.Properties;
			}
		}

		/// <summary>
		/// Provides an indexer for access to objects, representing IEC 61131-3 items (properties).
		/// </summary>
		IPropertyAdapter IPropertyContainerExtender.this[string name]
		{
			get
			{
				// For properties that depend on the binary, LoadableBinary is read first inside
				// the command invoke. This triggers a re-read when a change is in progress; the
				// binary itself is discarded.
				if (name.EndsWith("DatablockTypestring") || name.EndsWith("CompileArtifacts") || name.EndsWith("MC7Length") ||
					name.EndsWith("LoadMemoryRequirement") || name.EndsWith("WorkMemoryRequirement"))
				{
					// When the command invoke service is missing, the adapter is queried without
					// that preparatory read.
					IOnlineCommandInvoke commandInvoke = GetLanguageService(typeof(IOnlineCommandInvoke)) as IOnlineCommandInvoke;
					if (commandInvoke != null)
					{
						IBaseLoadableBinary binary = null;
						commandInvoke.Invoke(() => binary = LoadableBinary);
					}
				}
				InitializePropertyAdapterDictionaryIfRequired();

				return IecplPropertyContainer[name];
			}
		}
		#endregion
		#region IServiceProvider Members

		/// <summary>
		/// Gets the service object of the specified type.
		/// </summary>
		/// <param name="serviceType">An object that specifies the type of service object to get.</param>
		/// <returns>
		/// A service object of type serviceType.  
		///	-or-  
		///	null if there is no service object of type <paramref name="serviceType"/>.
		/// </returns>
		object IServiceProvider.GetService(Type serviceType)
		{
			// Structure item features are answered by this block itself; every other service goes
			// to the base lookup.
			if (serviceType == typeof(IStructureItemFeature))
			{
				return this;
			}

			return Base_GetService(serviceType);
		}

		#endregion

    	#region IPropertyContainerForwarder Members
    	
    	/// <summary>
		/// Occurs when an object changed.
		/// </summary>
		event EventHandler IPropertyContainerForwarder.ObjectChanged
		{
			add
			{
				if (value != null)
				{
					if (ForwarderObjectChangedHandler == null
						|| Array.IndexOf(ForwarderObjectChangedHandler.GetInvocationList(), value) < 0)
					{
						ForwarderObjectChangedHandler += value;
					}
				}
			}
			remove
			{
				if (value != null)
				{
					ForwarderObjectChangedHandler -= value;
				}
			}
		}

		/// <summary>
		/// Returns the List of supported properties. 
		/// </summary>
		/// <returns></returns>
		IList<string> IPropertyContainerForwarder.Properties
		{
			get
			{
				return IecplPropertyContainer.Properties;
			}
		}

		/// <summary>
		/// Provides an indexer for access to objects, representing IEC 61131-3 items (properties).
		/// </summary>
		IPropertyAdapter IPropertyContainerForwarder.this[string name]
		{
			get
			{
				// Builds the same read-only dictionary as
				// InitializePropertyAdapterDictionaryIfRequired, holding the OwnCompareState
				// adapter with the IOnlineObjectData access prefix.
				if (PropertyAdapterDictionary == null)
				{
					PropertyAdapterDictionary = new PropertyAdapterDictionaryDataBlock(this);
					IPropertyAdapter igOwnAdapter = new PropertyAdapterOnlineCompareState(this, "OwnCompareState", typeof(OnlineCompareState), true);
					((IPropertyAdapterExtend)igOwnAdapter).AccessPrefix = typeof(IOnlineObjectData).FullName;
					PropertyAdapterDictionary.AddAdapter("OwnCompareState", igOwnAdapter);
					PropertyAdapterDictionary.SetReadOnly(true);
				}
				return IecplPropertyContainer[name];
			}
		}

		/// <summary>
		/// This method returns a value indicating if the item has the requested feature.
		/// </summary>
		/// <param name="feature">The constant of type string with the name of the requested feature.</param>
		/// <returns>
		/// True if the item has the requested feature.
		/// </returns>
		bool IStructureItemFeature.HasFeature(string feature)
		{
			// Always false; this block reports no structure item features.
			return false;
		}

		/// <summary>
		/// Initializes the property adapter dictionary if it is required
		/// </summary>
		protected override void InitializePropertyAdapterDictionaryIfRequired()
		{
			if (PropertyAdapterDictionary == null)
			{
				PropertyAdapterDictionary = new PropertyAdapterDictionaryDataBlock(this);
				IPropertyAdapter igOwnAdapter = new PropertyAdapterOnlineCompareState(this, "OwnCompareState", typeof(OnlineCompareState), true);
				((IPropertyAdapterExtend)igOwnAdapter).AccessPrefix = typeof(IOnlineObjectData).FullName;
				PropertyAdapterDictionary.AddAdapter("OwnCompareState", igOwnAdapter);
				PropertyAdapterDictionary.SetReadOnly(true);
			}
		}

		#endregion

		#region IBrowsableObject implementation

		/// <summary>
		/// Retrieves an object with child objects.
		/// </summary>
		/// <param name="relationName">Name of the relation.</param>
		/// <param name="filter">Filter.</param>
		/// <param name="sorter">Sorter.</param>
		/// <param name="preloadAttributes">Preload.</param>
		/// <param name="collectionBehavior">Behvaior.</param>
		/// <returns></returns>
		public override IBrowsableCollection GetRelatedObjects(
			string relationName,
			IBrowsingFilter filter,
			IBrowsingSorter sorter,
			string[] preloadAttributes,
			BrowsableCollectionBehavior collectionBehavior)
		{
			// Always an empty collection, whatever relation or filter is asked for.
			return new BrowsableCollection(collectionBehavior);
		}

		#endregion // IBrowsableObject implementation

		#region IBusinessLogicObject implementation
		/// <summary>
		/// Called by CoreObject.Create() method to customize the just created CoreObject
		/// </summary>
		/// <param name="customInitializer">custom initializer - provided in the CoreObject.Create() call</param>
		protected override void OnCreate(object customInitializer)
		{
			// The base must run first so the core object exists before attributes are copied into
			// it.
			base.OnCreate(customInitializer); //lets the base to initialize CoreObject

			// A core object initializer copies block data from that offline object. Any non-null
			// initializer resets the compare state. With no initializer the header counts as
			// initialized, so no read from the controller is needed for it.
			if (customInitializer != null)
			{
				ICoreObject initObj = customInitializer as ICoreObject;
				if (initObj != null)
				{
					// initialize the block and it's attributes from the provided initializer object
					InitFromOfflineCoreObject(CoreObject, initObj, true);
				}
				
				OnlineObjectData.OwnCompareState = OnlineCompareState.NotChecked;
			}
			else
			{
				m_HeaderInitialized = true;
			}
		}

		/// <summary>
		/// Base functionality: Initialize itself relative with CoreObject1 (offlineCoreObject)
		/// </summary>
		/// <param name="onlineCoreObject"></param>
		/// <param name="offlineCoreObject"></param>
		/// <param name="roundToOnlineTimestampAccuracy">if <c>True</c>, code modified stamp is rounded to milliseconds, otherwise stamp value is the same as in the offline block</param>
		internal override void InitFromOfflineCoreObject(ICoreObject onlineCoreObject, ICoreObject offlineCoreObject, bool roundToOnlineTimestampAccuracy)
		{
			base.InitFromOfflineCoreObject(onlineCoreObject, offlineCoreObject, roundToOnlineTimestampAccuracy);

			IGeneralBlockSourceData gsd = offlineCoreObject.GetAttributeSet<IGeneralBlockSourceData>();
            // The name is the offline block type followed by its number, for example type text
            // "FB" and number 12 give "FB12".
            Name = gsd.BlockType + gsd.Number.ToString();
			// update also timestamp data, becase the might not be attached to the CoreObject

			ITimestampData must = offlineCoreObject.GetAttributeSet<ITimestampData>();
			ITimestampData mustOnline = onlineCoreObject.GetAttributeSet<ITimestampData>();
			// The offline interface time, rounded down to whole milliseconds when requested, is
			// written to all four interface-related online stamps.
			DateTime dateTime = (roundToOnlineTimestampAccuracy ? RoundTimeStampToMilliseconds(must.InterfaceModified) : must.InterfaceModified);
			mustOnline.InterfaceModified = dateTime;
			mustOnline.ParameterModified = dateTime;
			mustOnline.StructureModified = dateTime;
			mustOnline.OffsetRelevantModified = dateTime;
		}

		private static DateTime RoundTimeStampToMilliseconds(DateTime dateTime)
		{
			// One millisecond is 10000 ticks. For example, Ticks 123456789 minus 6789 gives
			// 123450000, keeping the same DateTimeKind.
			DateTime result = new DateTime(dateTime.Ticks - (dateTime.Ticks % 10000), dateTime.Kind);
			return result;
		}
		#endregion

		#region Public methods
		private static string GetZeroTerminatedString(string data)
		{
			// Null or empty input is returned as it is. "AB\0C" becomes "AB", a leading NUL gives
			// an empty string, and text without NUL stays unchanged.
			if (!string.IsNullOrEmpty(data))
			{
				int index = data.IndexOf('\0');
				if (index == 0)
				{
					data = string.Empty;
				}
				else if (index >= 0)
				{
					data = data.Substring(0, index);
				}
			}
			return data;
		}
		#endregion Public methods
	}
}

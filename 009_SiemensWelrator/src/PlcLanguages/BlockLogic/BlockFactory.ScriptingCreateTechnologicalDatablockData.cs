/*
 * Creates a technological data block from a scripting initializer dictionary, but only inside a
 * technological parameter folder. Scripting_CreateTechnologicalDatablockData reads the block
 * class, language, name and number from the dictionary. It then resolves the type object the new
 * block derives from, either through GetDataBlockType, a library copy or LookupTypeInstance, and
 * creates the block from that type's library element. Next it links the type to the new block,
 * initializes the block interface, and writes the remaining dictionary entries onto the block's
 * properties while timestamp changes are locked out. The AdaptDatablockInfosFromLibraryElement
 * overloads rewrite the data block type and id from a copied library element, and
 * LookupTypeInstance finds a type by system data type name first and by number second.
 */
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal partial class BlockFactory : IBlockLookupLegacy, IBlockEventsLegacy, Siemens.Automation.ObjectFrame.BusinessLogic.IObjectChangedHook, Siemens.Automation.ObjectFrame.BusinessLogic.ICoreHook, Siemens.Automation.ObjectFrame.BusinessLogic.IDeletingHook, Siemens.Automation.ObjectFrame.BusinessLogic.IDeleteHook, Siemens.Automation.CommonServices.ICommandTarget, Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObjectFactory, Siemens.Automation.Basics.IDlc, IBlockServiceInternal, IBlockService, IBlockFactoryLegacy, Siemens.Automation.ObjectFrame.BusinessLogic.ICopyHook, Siemens.Automation.ObjectFrame.BusinessLogic.ICanCopyHook, Siemens.Automation.ObjectFrame.BusinessLogic.IMoveHook, Siemens.Automation.ObjectFrame.BusinessLogic.ICanMoveHook, Siemens.Automation.ObjectFrame.BusinessLogic.ICheckRepairHook, IIecplObjectReleaseState
	{
		/// <summary>
		/// Runs the migration post step for the newly created block and collects its migration finalize handler.
		/// </summary>
		/// <param name="newCoreCodeBlock">The CoreObject of the newly created block.</param>
		/// <param name="arguments">A Siemens.Automation.Basics.NameObjectCollection of additional arguments.</param>
		private void BlockMigrationPostStepAndFinalizer(ICoreObject newCoreCodeBlock, NameObjectCollection arguments)
		{
			// The post step runs before the finalize handler is collected, and both receive the
			// same arguments and the same IBlock.
			IBlock iBlock = (IBlock)IecplUtilities.GetIECPLObject(newCoreCodeBlock);
			this.CallBlockMigrationPostStep(arguments, iBlock);
			this.CollectMigrationFinalizeHandler(arguments, iBlock);
		}

		/// <summary>
		/// This function takes care about the creation and registration of technological data blocks
		/// containing the data.
		/// </summary>
		/// <param name="toBlocksFolder">The folder into which the new object will be inserted.</param>
		/// <param name="sourceData">contains the properties of new object</param>
		/// <returns>created DataBlock.</returns>
		private ICoreObject Scripting_CreateTechnologicalDatablockData(ICoreObject toBlocksFolder, NameObjectCollection sourceData)
		{
			IDataBlock iDataBlock = null;
			// Only a folder whose browsable type name ends with ".TechnologicalParamFolder" is
			// accepted. For any other folder nothing is created and null is returned.
			if (!((IBrowsable)toBlocksFolder).GetBrowsableType().TypeName.EndsWith(".TechnologicalParamFolder"))
			{
				return null;
			}
			// DB is the default language, held in programmingLanguage2 unless the initializer
			// supplies a LanguageType.
			ProgrammingLanguage programmingLanguage = ProgrammingLanguage.DB;
			// If the "Initializer" entry is not a Dictionary<string, object>, iDataBlock stays
			// null and the method returns null at the end.
			Dictionary<string, object> dictionary = sourceData["Initializer"] as Dictionary<string, object>;
			if (dictionary != null)
			{
				// A bclass of 0 means no block class was given, and the block is then not created.
				// A blockNumber of -1 means no number was given.
				BlockClass bclass = 0;
				int blockNumber = -1;
				ProgrammingLanguage programmingLanguage2 = programmingLanguage;
				// The name is read with the dictionary indexer, so the initializer must contain
				// this key with a string value.
				string blockName = (string)dictionary[typeof(ICoreAttributes).FullName + ".Name"];
				object initValue;
				// BlockType may be a defined enum name, a numeric string or a boxed BlockClass.
				// Enum.Parse also accepts a numeric string such as "5", even when no member has
				// that value. Any other string leaves bclass at 0.
				if (dictionary.TryGetValue("PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.BlockType", out initValue))
				{
					if (initValue is string)
					{
						if (Enum.IsDefined(typeof(BlockClass), initValue))
						{
							bclass = (BlockClass)Enum.Parse(typeof(BlockClass), (string)initValue);
						}
						else
						{
							int blockTypeNumber;
							if (int.TryParse((string)initValue, out blockTypeNumber))
							{
								bclass = (BlockClass)Enum.Parse(typeof(BlockClass), (string)initValue);
							}
						}
					}
					else
					{
						bclass = (BlockClass)initValue;
					}
				}
				// LanguageType is taken only as a defined enum name or a boxed value. Unlike
				// BlockType, a numeric string is ignored here, so the language stays DB.
				if (dictionary.TryGetValue("PlcLanguages.BlockLogic.Block.LanguageType", out initValue))
				{
					if (initValue is string)
					{
						if (Enum.IsDefined(typeof(ProgrammingLanguage), initValue))
						{
							programmingLanguage2 = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), (string)initValue);
						}
					}
					else
					{
						programmingLanguage2 = (ProgrammingLanguage)initValue;
					}
				}
				// A string number is parsed as an int, so "12" gives 12 while "x12" keeps -1. Any
				// other value is unboxed as int.
				if (dictionary.TryGetValue(typeof(IGeneralBlockSourceData).FullName + ".Number", out initValue))
				{
					if (initValue is string)
					{
						if (!int.TryParse((string)initValue, out blockNumber))
						{
							blockNumber = -1;
						}
					}
					else
					{
						blockNumber = (int)initValue;
					}
				}
				// A block is created only when a block class and a non-empty name are present.
				// Otherwise the method returns null.
				if (bclass != 0 && blockName.Length > 0)
				{
					ICoreObject coreObject = null;
					DatablockType datablockType;
					BlockId blockId;
					string typeLibraryObjectGuid;
					string typeVersionGuid;
					Siemens.Welrator.Lang.Model.Blocks.DatablockType modelDatablockType;
					this.GetDataBlockType(dictionary, toBlocksFolder, ref coreObject, out modelDatablockType, out blockId, out typeVersionGuid, out typeLibraryObjectGuid, true);
					datablockType = modelDatablockType.ToBlockHandlingDatablockType();
					// Clearing both GUIDs for a TDB means a TDB never takes the library copy path
					// below.
					if (datablockType == DatablockType.TDB)
					{
						typeLibraryObjectGuid = string.Empty;
						typeVersionGuid = string.Empty;
					}
					// A library copy is tried only when both GUIDs are set and no type object was
					// found yet. On success, the type and id are rewritten from the copied
					// element. For example, a copied user type becomes UDT with the element's
					// number.
					if (!string.IsNullOrEmpty(typeVersionGuid) && !string.IsNullOrEmpty(typeLibraryObjectGuid) && coreObject == null)
					{
						coreObject = this.CopyLibraryElementToProject(toBlocksFolder, blockId.Name, typeVersionGuid);
						if (coreObject != null)
						{
							BlockFactory.AdaptDatablockInfosFromLibraryElement(coreObject, ref datablockType, ref blockId);
						}
					}
					// When the type is still unresolved, the fallback lookup is keyed by data
					// block type. For any type other than SDT, TDB, DB4P or UDT, coreObject stays
					// null and the block is reported as not imported.
					if (coreObject == null)
					{
						if (datablockType == DatablockType.SDT)
						{
							coreObject = this.LookupTypeInstance(toBlocksFolder, ref blockId, BlockClass.SDT);
						}
						else
						{
							if (datablockType == DatablockType.TDB)
							{
								coreObject = this.LookupTypeInstance(toBlocksFolder, ref blockId, BlockClass.TDB);
							}
							else
							{
								if (datablockType == DatablockType.DB4P)
								{
									coreObject = this.LookupTypeInstance(toBlocksFolder, ref blockId, BlockClass.DB4P);
								}
								else
								{
									if (datablockType == DatablockType.UDT)
									{
										coreObject = this.LookupTypeInstance(toBlocksFolder, ref blockId, BlockClass.UDT);
									}
								}
							}
						}
					}
					// dbts bundles the possibly rewritten id and type that
					// CreateDatablockFromLibraryType receives.
					DatablockTypeStructure dbts = new DatablockTypeStructure(blockId, datablockType);
					// Without a type object, BL_IMPORT_TODB_NOT_IMPORTED is logged with the quoted
					// block name when a feedback service exists. An erroneous object built from
					// m_TechnologicalDataBlockData is returned instead of null.
					if (coreObject == null)
					{
						object[] parameters = new object[]
						{
							"'" + blockName + "'"
						};
						MessageCellParameters parameters2 = new MessageCellParameters(null, parameters);
						IFeedbackService feedbackService = this.FeedbackService;
						if (feedbackService != null)
						{
							feedbackService.DefaultContext.Log("FeedbackBlocklogic", "BL_IMPORT_TODB_NOT_IMPORTED", DisplayStrategy.Visible, parameters2);
						}
						return CreateErroneousObject(toBlocksFolder, this.m_TechnologicalDataBlockData);
					}
					ICoreObject coreObject2 = null;
					// The IsDerivedFrom link leads from the type object to its library element. An
					// instruction proxy is followed one step further and must reach an instruction
					// type. Any other element must be an IECPL library type, and it must live in
					// the project library or the Siemens library, or an exception is thrown.
					ICoreObject linkedObject = coreObject.GetLinkedObject(Siemens.Automation.DomainModel.SWObjectData.IsDerivedFrom);
					if (linkedObject != null)
					{
						if (linkedObject.IsTypeOf(IECPLInstructionProxyData.FullName))
						{
							linkedObject = linkedObject.GetLinkedObject(Siemens.Automation.DomainModel.SWObjectData.IsDerivedFrom);
							if (linkedObject == null)
							{
								throw new BlockLogicException("Internal error: instruction place holder instance lost library connection");
							}
							if (!linkedObject.IsTypeOf(IECPLInstructionData.FullName))
							{
								throw new BlockLogicException("Internal error: library element should be a instruction type");
							}
						}
						else
						{
							if (!linkedObject.IsTypeOf(IECPLLibraryTypeData.FullName))
							{
								throw new BlockLogicException("Internal error: library element should be an IECPL library type");
							}
						}
						if (linkedObject.Context.EnvironmentType != EnvironmentType.ProjectLibrary && linkedObject.Context.EnvironmentType != EnvironmentType.SiemensLibrary)
						{
							throw new BlockLogicException("Internal error: library element doesn't live in the project library");
						}
					}
					// Without a linked library element no block is created, and the erroneous
					// object below is returned without a log entry.
					if (linkedObject != null)
					{
						NameObjectCollection nameObjectCollection = new NameObjectCollection();
						coreObject2 = this.CreateDatablockFromLibraryType(toBlocksFolder, blockName, blockNumber, false, dbts, programmingLanguage2, nameObjectCollection, coreObject, linkedObject);
						ObjectId id = coreObject2.GetParent().Id;
						// The new block must sit directly in toBlocksFolder. If its parent is any
						// other object, the block is deleted and reported as not imported.
						if (!id.Equals(toBlocksFolder.Id))
						{
							coreObject2.Delete();
							coreObject2 = null;
							object[] parameters = new object[]
							{
								"'" + blockName + "'"
							};
							MessageCellParameters parameters3 = new MessageCellParameters(null, parameters);
							IFeedbackService feedbackService = this.FeedbackService;
							if (feedbackService != null)
							{
								feedbackService.DefaultContext.Log("FeedbackBlocklogic", "BL_IMPORT_TODB_NOT_IMPORTED", DisplayStrategy.Visible, parameters3);
							}
						}
					}
					if (coreObject2 == null)
					{
						return CreateErroneousObject(toBlocksFolder, this.m_TechnologicalDataBlockData);
					}
					iDataBlock = (IDataBlock)IecplUtilities.GetBlockBL(coreObject2);
					// The type is linked to the new instance according to its kind. DB4P and TDB
					// use the functional object link, UDT gets both the user type and the data
					// type links, and every other type gets the data type link.
					if (datablockType == DatablockType.DB4P || datablockType == DatablockType.TDB)
					{
						coreObject.AddLink(Siemens.Automation.DomainModel.FunctionalObjectData.GeneratedByThis, coreObject2);
					}
					else
					{
						if (datablockType == DatablockType.UDT)
						{
							coreObject.AddLink(UserTypeData.GeneratedByThis, coreObject2);
							coreObject.AddLink(DataTypeData.GeneratedByThis, coreObject2);
						}
						else
						{
							coreObject.AddLink(DataTypeData.GeneratedByThis, coreObject2);
						}
					}
					IBLBlockInterfaceInternal iBLBlockInterfaceInternal = (IBLBlockInterfaceInternal)((IIECPLObject)iDataBlock).BlockInterface;
					// A Global data block has its interface initialized without a type object.
					// Every other type first passes its system flag and know-how protection to the
					// block, and its interface is then initialized from the type object.
					if (datablockType == DatablockType.Global)
					{
						iBLBlockInterfaceInternal.Initialize(null, null);
					}
					else
					{
						IIECPLObject iECPLObject = IecplUtilities.GetIECPLObject(coreObject);
						if (iECPLObject == null)
						{
							throw new BlockLogicException("Couldn't load IIECPL object");
						}
						((IBlockBase)iDataBlock).SetBlockAttribute(BlockAttribute.SYSTEM_OBJECT, iECPLObject.IsSystem);
						InstanceDBUtil.CopyKnowHowProtection(iDataBlock, coreObject, datablockType);
						iBLBlockInterfaceInternal.Initialize(coreObject, null);
					}
					bool isOutOfDate = false;
					// All property writes, the create hook and the change state are set inside
					// this lockout scope, which ends when the using block disposes it.
					using (((IIECPLObject)iDataBlock).TimeStamps.LockoutChanges())
					{
						IPropertyContainer service = DlcExtensions.GetService<IPropertyContainer>(iDataBlock);
						if (service != null)
						{
							// Each initializer key is handled in turn. The key is either applied
							// as a special case, skipped because it was already used, or written
							// through its property adapter.
							foreach (string current in dictionary.Keys)
							{
								// The target context is always set to IEC languages here, whatever
								// value the key holds.
								if (current == "Siemens.Simatic.Lang.Model.Blocks.IGeneralBlockData.TargetContext")
								{
									((IBlockBase)iDataBlock).TargetContext = TargetContextUtilities.TargetGroupToTargetContext(TargetGroup.IEC_LANGUAGES);
								}
								else
								{
									if (current == "LoadableBinary")
									{
										// The LoadableBinary value must be a string.
										Scripting_CreateLoadableBinary(iDataBlock, (string)dictionary[current]);
									}
									else
									{
										// Keys already used to create the block are skipped: block
										// type, language, data block Type, OfType, OfNumber, name
										// and number.
										if (current != "PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.BlockType" && current != "PlcLanguages.BlockLogic.Block.LanguageType" && current != "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.Type" && current != "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType" && current != "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfNumber" && current != typeof(ICoreAttributes).FullName + ".Name" && current != typeof(IGeneralBlockSourceData).FullName + ".Number")
										{
											if (current == "CompileStatus")
											{
												// CompileStatus is not stored as a property. It only
												// records whether the value equals "OutOfDate",
												// ignoring case, and that result is applied after
												// the create hook.
												isOutOfDate = ((string)dictionary[current]).Equals("OutOfDate", StringComparison.InvariantCultureIgnoreCase);
											}
											else
											{
												// Keys without a property adapter and null values
												// are ignored. A string value for a non-string
												// property is converted with the adapter's
												// TypeConverter when one exists, and a null result
												// is skipped.
												IPropertyAdapter propertyAdapter = service[current];
												if (propertyAdapter != null)
												{
													initValue = dictionary[current];
													if (initValue != null)
													{
														if (initValue is string && propertyAdapter.PropertyType != typeof(string))
														{
															TypeConverter typeConverter = propertyAdapter.TypeConverter;
															if (typeConverter != null)
															{
																initValue = typeConverter.ConvertFromString((string)initValue);
															}
														}
														if (initValue != null)
														{
															// CreationTime is written directly on the core
															// attributes rather than through the adapter, so no
															// read-only check applies to it. Its value must be a
															// DateTime.
															if (current == typeof(ICoreAttributes).FullName + ".CreationTime")
															{
																((IBusinessLogicObject)iDataBlock).CoreObject.GetCoreAttributes().CreationTime = (DateTime)initValue;
															}
															else
															{
																// The read-only check is made before every adapter
																// write.
																this.CheckReadOnlyAttributeOpns(propertyAdapter);
																propertyAdapter.PropertyValue = initValue;
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
						// The create hook runs with SpecialCreateDone only after all properties
						// are applied. An OutOfDate compile status then marks the block Dirty.
						InternalUtilities.ExecuteCreateHook((IBlockBase)iDataBlock, HookingContext.SpecialCreateDone);
						if (isOutOfDate)
						{
							((IIECPLObject)iDataBlock).CurrentChangeState = ChangeState.Dirty;
						}
					}
				}
			}
			// This line returns null only when no data block was built; the error paths above
			// return an erroneous object instead.
			return iDataBlock != null ? ((IBusinessLogicObject)iDataBlock).CoreObject : null;
		}

		/// <summary>As the overload below, for the model's data block type code, which the data block import reads.</summary>
		private static bool AdaptDatablockInfosFromLibraryElement(ICoreObject typeObject, ref Siemens.Welrator.Lang.Model.Blocks.DatablockType datablockType, ref BlockId blockId)
		{
			// The model type code is converted to the block-handling code, passed through the
			// overload below, and converted back. The ref values are updated even when nothing was
			// adapted.
			DatablockType type = datablockType.ToBlockHandlingDatablockType();
			bool adapted = AdaptDatablockInfosFromLibraryElement(typeObject, ref type, ref blockId);
			datablockType = type.ToModelDatablockType();
			return adapted;
		}

		/// <summary>
		/// Adapt datablock type info (number, type) from typeObject if typeObject
		/// is a valid library type.
		/// </summary>
		/// <param name="typeObject">Core Object of library type</param>
		/// <param name="datablockType">Corresponding Datablock type code</param>
		/// <param name="blockId">Blockid containing number and name of library element</param>
		/// <returns>true, if adaption happened</returns>
		private static bool AdaptDatablockInfosFromLibraryElement(ICoreObject typeObject, ref DatablockType datablockType, ref BlockId blockId)
		{
			// The inputs are saved, and the outputs are reset to an undefined id and Unknown. If
			// no branch matches, for example a block class other than DB4P or TDB, the caller
			// receives Unknown and the undefined id.
			BlockId blockId2 = new BlockId(blockId);
			DatablockType datablockType2 = datablockType;
			blockId = BlockId.CreateUndefId();
			datablockType = DatablockType.Unknown;
			// The checks run in order: user type, system data type, function block template, then
			// the block class from attributes. A template gets the FBTemplate type but a DB4P id.
			// The input name is always kept.
			if (typeObject.IsTypeOf(UserTypeData.FullName))
			{
				datablockType = DatablockType.UDT;
				IGeneralBlockSourceData attributeSet = typeObject.GetAttributeSet<IGeneralBlockSourceData>();
				blockId = new BlockId(BlockClass.UDT, attributeSet.Number, blockId2.Name);
			}
			else
			{
				if (typeObject.IsTypeOf(SystemDatatypeData.FullName))
				{
					datablockType = DatablockType.SDT;
					IGeneralBlockSourceData attributeSet2 = typeObject.GetAttributeSet<IGeneralBlockSourceData>();
					blockId = new BlockId(BlockClass.SDT, attributeSet2.Number, blockId2.Name);
				}
				else
				{
					if (typeObject.IsTypeOf(FunctionBlockTemplateData.FullName))
					{
						datablockType = DatablockType.FBTemplate;
						IGeneralBlockSourceData attributeSet3 = typeObject.GetAttributeSet<IGeneralBlockSourceData>();
						blockId = new BlockId(BlockClass.DB4P, attributeSet3.Number, blockId2.Name);
					}
					else
					{
						IGeneralBlockSourceData attributeSet4 = typeObject.GetAttributeSet<IGeneralBlockSourceData>();
						BlockClass blockType = attributeSet4.BlockType.ToBlockClass();
						if (blockType != BlockClass.DB4P)
						{
							if (blockType == BlockClass.TDB)
							{
								datablockType = DatablockType.TDB;
								blockId = new BlockId(BlockClass.TDB, attributeSet4.Number, blockId2.Name);
							}
						}
						else
						{
							datablockType = DatablockType.DB4P;
							blockId = new BlockId(BlockClass.DB4P, attributeSet4.Number, blockId2.Name);
						}
					}
				}
			}
			// The result is true when the type, block class or number changed, and the name is not
			// compared. For example, an input of UDT 5 against a user type numbered 5 gives false,
			// while one numbered 7 gives true.
			return datablockType2 != datablockType || blockId2.BlockClass != blockId.BlockClass || blockId2.Number != blockId.Number;
		}

		/// <summary>
		/// Looks up a block instance (SDT, TDB, DB4P, or UDT). First it searches a system data type
		/// with the given name. If found, it returns this type instance and takes over its number.
		/// Otherwise, if the given blockId has the expected block class, the block is searched
		/// by its number and returned if exactly one was found.
		/// </summary>
		/// <param name="parent">an ICoreObject under which a type instance was tried to be resolved</param>
		/// <param name="blockId">blockId to lookup previously, especially the number is of interest</param>
		/// <param name="blockClass">blockClass specifies the type of datablock (SDT, TDB, DB4P, UDT) that we
		/// expect</param>
		/// <returns>ICoreObject of the datablock instance if the given both parameters resulted in a valid
		/// block instance, null otherwise</returns>
		private ICoreObject LookupTypeInstance(ICoreObject parent, ref BlockId blockId, BlockClass blockClass)
		{
			ICoreObject coreObject = null;
			// The name is searched first, and only among SDT blocks; a match that is not a system
			// data type is discarded. On a match, the number is taken from it and the class is set
			// to the requested one. For example, (UDT, 3, "Foo") with system type "Foo" numbered
			// 10 becomes (blockClass, 10, "Foo").
			if (!string.IsNullOrEmpty(blockId.Name))
			{
				coreObject = this.FindBlockByNameSearchInLibrary(parent, BlockClass.SDT, blockId.Name);
				if (coreObject != null)
				{
					if (coreObject.IsTypeOf(SystemDatatypeData.FullName))
					{
						IGeneralBlockSourceData attributeSet = coreObject.GetAttributeSet<IGeneralBlockSourceData>();
						blockId = new BlockId(blockClass, attributeSet.Number, blockId.Name);
					}
					else
					{
						coreObject = null;
					}
				}
			}
			// The number is searched only when the id's class equals the requested class. Exactly
			// one match is required, so zero or several matches give null.
			if (coreObject == null && blockId.BlockClass == blockClass)
			{
				ICoreObject[] foundBlocks = this.FindBlockByAddressSearchInLibrary(parent, blockId.BlockClass, blockId.Number);
				if (foundBlocks.Length == 1)
				{
					coreObject = foundBlocks[0];
				}
			}
			return coreObject;
		}
	}
}

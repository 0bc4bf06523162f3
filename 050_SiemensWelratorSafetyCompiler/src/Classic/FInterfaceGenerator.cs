/*
 * Builds the interface of a coded failsafe block from the interface of a standard block. Each
 * standard member becomes one or two coded members with compiled base types, named with an
 * "_L"/"_H" postfix for two parts or "_C" for one. The proxy entry point first adds fixed members
 * and macro temp parameters and resolves an optional library block description. The private
 * CompileBlockInterface then walks every section, and CompileInterfaceParam recurses through the
 * nested members. Temp members are counted against a local data budget in m_LocaldataSize, and
 * those that do not fit go to the static section of algDb instead. The fields m_Proxy,
 * m_FeedbackContext, m_LocaldataSize and m_BulkMode are set by the entry points and shared by the
 * helpers, so calls on one instance must run one after another.
 */
using System;
using CultureInfo = System.Globalization.CultureInfo;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Constant;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using IFBlock = Siemens.Welrator.Safety.Interface.FOM.IFBlock;
using IFCodeBlock = Siemens.Welrator.Safety.Interface.FOM.IFCodeBlock;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;
using IOfflineBlockBase = Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase;
using Siemens.Welrator.Safety.CompileWorkflowAddIn.Services.Classic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary.Exceptions;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
	internal class FInterfaceGenerator
	{
		/// <summary>
		/// Converts the bit size returned by BlockInterfaceLstackBitSize into bytes.
		/// </summary>
		private const uint BitsPerByte = 8;

		/// <summary>
		/// Sentinel in m_LocaldataSize meaning the running byte count is unknown; GetLocalDataSize
		/// then re-measures the coded block.
		/// </summary>
		private const uint InvalidLocalDataSize = uint.MaxValue;

		/// <summary>
		/// Names longer than this are cut to this many characters and then made distinct by
		/// appending IDs.
		/// </summary>
		private const int MaxLenParamName = 119;

		/// <summary>
		/// Set only by the proxy overload of CompileBlockInterface; the user DB overload leaves it
		/// unchanged.
		/// </summary>
		private IFailsafeProxyBlock m_Proxy;

		/// <summary>
		/// Captured by each entry point; LogError reports nothing while it is null.
		/// </summary>
		private Siemens.Automation.CommonServices.IFeedbackContext m_FeedbackContext;

		/// <summary>
		/// Running byte count of local data in the coded block, seeded when the Temp section starts
		/// and raised by the size of each temp member added.
		/// </summary>
		private uint m_LocaldataSize;

		/// <summary>
		/// Bulk mode handle on the coded interface view; GetLocalDataSize releases and reopens it,
		/// and CompileBlockInterface disposes it after each section.
		/// </summary>
		private IDisposable m_BulkMode;


		private ISyntaxCheck SyntaxCheck { get; }


		private IFailsafeDevSetting DevSettingService { get; }


		private IClassicCompileFactory CompileFactory { get; }


		private Siemens.Welrator.Safety.Interface.FOM.IFailsafeObjectFactory ObjectFactory { get; }


		private IFailsafeLibraryService FailsafeLibraryService { get; }


		internal FInterfaceGenerator(ISyntaxCheck syntaxCheck, IFailsafeDevSetting devSettingService, IClassicCompileFactory compileFactory, Siemens.Welrator.Safety.Interface.FOM.IFailsafeObjectFactory objectFactory, IFailsafeLibraryService failsafeLibraryService)
		{
			SyntaxCheck = syntaxCheck;
			DevSettingService = devSettingService;
			CompileFactory = compileFactory;
			ObjectFactory = objectFactory;
			FailsafeLibraryService = failsafeLibraryService;
		}


		/// <summary>
		/// True only when a library description exists and lists a parameter with this member's
		/// name whose type is Additional; used to suppress the invalid operand error for such
		/// parameters.
		/// </summary>
		private bool IsAdditionalParam(IFailsafeLibBlkDescr libBlkDescr, IMember itemStd)
		{
			if (libBlkDescr != null)
			{
				IFailsafeLibBlkParamDescr descr = libBlkDescr.GetParamDescr(itemStd.Name);
				if (descr != null && descr.ParamType == FailsafeLibBlkParamType.Additional)
				{
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// Byte size of a compiled base type: 2 for 16-bit integers, 4 for 32-bit integers and
		/// Real, 0 for Bit, Void and Undefined, and -1 for any other class, meaning the size is
		/// unknown.
		/// </summary>
		private int GetSizeOfType(TypeClass type)
		{
			int size = 0;
			switch (type)
			{
				case TypeClass.Int16:
                case TypeClass.UInt16:
					size = 2;
					break;	
				case TypeClass.Int32:
                case TypeClass.UInt32:
                case TypeClass.Real:
                    size = 4;
					break;
				case TypeClass.Bit:
                case TypeClass.Void:
                case TypeClass.Undefined:
                    break;
				default:
					size = -1;
					break;
			}

			return size;
		}


		/// <summary>
		/// Sums the sizes of both parts, or returns -1 if either is unknown; for example Int32 with
		/// Undefined gives 4 + 0 = 4, Int16 with Int16 gives 4, and Block with Undefined gives -1.
		/// </summary>
		private int CalcSizeOfAdditionalTypes(TypeClass type1, TypeClass type2)
		{
			int size = -1;
			int size1 = GetSizeOfType(type1);
			int size2 = GetSizeOfType(type2);
			if ((size1 != -1) && (size2 != -1))
			{
				size = size1 + size2;
			}

			return size;
		}


		/// <summary>
		/// Maps one standard member to coded members under parentCoded, then recurses into its
		/// children using the newly added coded member as their parent, so the nesting is rebuilt
		/// in the coded block. A section produces no coded item itself; its children go straight
		/// under parentCoded.
		/// </summary>
		private void CompileInterfaceParam(IFailsafeLibBlkDescr libBlk, IMember itemStd, Siemens.Welrator.Safety.Interface.FOM.IFBlock codedBlock, IMember parentCoded,
			IMember algDb, uint lddReserve, int lddMaxAllowed, bool dynamicSection, IFailsafeProgram program,
			Siemens.Welrator.Safety.Interface.FOM.IFRuntimegroup rtg, IFailsafeProxyBlock proxy)
		{
			// Children are placed under the current parent unless a coded member is created for
			// this item, in which case that member replaces it.
			IMember parentCodedClSection = parentCoded;

			/*
			 * Zuerst muss der Container im Coded gebaut werden,
                            * erst danach dürfen die Parameter aufgesammelt werden!!!!!
			 */

			string SyncSourceName = null;
			IMember itemStdCl = itemStd;
			IMember itemStdItem = itemStd;
			if (itemStdCl != null)
			{
				if (!itemStdCl.IsSection)
				{
					if (itemStdCl.TypeData.OperandType != TypeClass.Void)
					{
						TypeClass baseType1;
						TypeClass baseType2;
						// GetCompiledDataType splits the standard type into one or two base types;
						// false means there is no compiled mapping, which is an error unless the
						// member is an additional library parameter.
						if (F_CompileUnitFactory.GetCompiledDataType(itemStdCl.TypeData.OperandType, out baseType1, out baseType2))
						{
							bool addAsChild = true;
							int typeSize = CalcSizeOfAdditionalTypes(baseType1, baseType2);
							// An unknown size still adds the member, but it invalidates the
							// running count so the next temp check re-measures the coded block.
							if (typeSize == -1)
							{
								addAsChild = false;
								typeSize = 0;
							}

							// Only temp members are checked. A member overflows when the current
							// bytes plus its size exceed the limit minus the reserve, or exceed
							// 512. For example, at 508 bytes a 4-byte Real gives 512 and stays,
							// while at 510 it goes to algDb's static section and adds 4 to
							// rtg.LocaldataMissing.
							if (dynamicSection)
							{
								uint localDataSize = GetLocalDataSize(codedBlock);
								if ((localDataSize + typeSize) > (lddMaxAllowed - lddReserve) ||
									(localDataSize + typeSize) > 512)
								{
									// The new parent applies to the rest of this call, so a second
									// "_H" part follows the first into algDb.
									parentCoded = algDb;
									rtg.LocaldataMissing += typeSize;
								}
							}

							if (addAsChild)
							{
								m_LocaldataSize += (uint)typeSize;
							}
							else
							{
								m_LocaldataSize = InvalidLocalDataSize;
							}

							string comCompiledDataType = baseType1.ToString();
							string baseName;
							// Two-part types get "_L" for the first part and "_H" for the second;
							// single-part types get "_C".
							if (baseType2 != TypeClass.Undefined)
							{
								baseName = BuildCodedParamName(itemStdCl, "_L");
							}
							else
							{
								baseName = BuildCodedParamName(itemStdCl, "_C");
							}

							// Block-typed members are multi-instances; CompileMultiInstanceParam
							// may replace the type name with the coded FB's name and returns the
							// sync source name passed to AddInterfaceItem.
							if (baseType1 == TypeClass.Block)
							{
								SyncSourceName = CompileMultiInstanceParam(program, proxy, itemStdCl, ref comCompiledDataType);
							}

							// The start value is parsed through the block helper and split by
							// GetCompiledValues into two parts. A part's start value string is
							// written only when targetValue is 0 and that part is nonzero;
							// otherwise none is passed.
							int dummyValue = 0;
							string val1 = itemStdCl.GetValue(ValueSource.StartValue);
							if (val1 != null)
							{
								dummyValue = (int)CompileFactory.CreateClassicBlockHelper().GetItemValue(SyntaxCheck, itemStdCl.TypeData.OperandType, val1);
							}

							string dummyStr = null;
							long targetValue = F_Param.GetCompiledValues(itemStdCl.TypeData.OperandType, (uint)dummyValue, out var value1, out var value2);
							if (targetValue == 0 && value1 != 0)
							{
								dummyStr = F_Param.GetValueString(value1, baseType1);
							}

							parentCodedClSection =
								F_Param.AddInterfaceItem(parentCoded, baseName, comCompiledDataType, DevSettingService, dummyStr, false,
									SyncSourceName);
							// The coded member's comment records the original standard member
							// name.
							parentCodedClSection.Comment = itemStdCl.Name;
							// The second part is added as a sibling under the same parent, not as
							// the container for children.
							if (baseType2 != TypeClass.Undefined)
							{
								dummyStr = null;
								if (targetValue == 0 && value2 != 0)
								{
									dummyStr = F_Param.GetValueString(value2, baseType2);
								}

								baseName = BuildCodedParamName(itemStdCl, "_H");
								comCompiledDataType = baseType2.ToString();
								F_Param.AddInterfaceItem(parentCoded, baseName, comCompiledDataType, DevSettingService, dummyStr).Comment =
									itemStdCl
										.Name;
							}
						}
						else if (libBlk == null || !IsAdditionalParam(libBlk, itemStd))
						{
							//just show error if it's no additional block param of library block
							LogError("S7FCO_ERR_NO_VALID_OPERAND", itemStd, itemStdCl, program);
						}
					}
				}

				// Do we need to go deeper inside the struct?
				if (itemStdCl.Children != null)
				{
					// Recurse into sections and structured members, but not into Block members.
					if (itemStdItem.IsSection || (itemStdCl is not null && itemStdCl.TypeData.OperandType != TypeClass.Block))
					{
						foreach (var subItem in itemStdCl.Children)
						{
							CompileInterfaceParam(libBlk, subItem, codedBlock, parentCodedClSection, algDb, lddReserve, lddMaxAllowed, dynamicSection, program, rtg, proxy);
						}
					}
				}
			}
		}

		private void LogError(string errorMessage, IMember itemStd, IMember item, IFailsafeProgram program)
		{
			// Without a feedback context nothing is reported. The user DB overload sets no proxy,
			// so its errors are logged through the program.
			if(m_FeedbackContext is null)
				return;

			Siemens.Automation.CommonServices.ILocationNavigator navigator = null;
			if (m_Proxy != null && m_Proxy.BlockWithoutShadow != null && m_Proxy.Program != null)
			{
				navigator = new Siemens.Automation.Basics.Goto.CommandLocationNavigator(m_Proxy.Program.CreateEditCommand(m_Proxy.BlockWithoutShadow, null));
			}

			// The message text combines the standard member's name with the item's type display
			// name.
			string textInfo = itemStd.Name + " : " + item.TypeData.DisplayName;

			(m_Proxy?.ProgramIntern ?? program as IFailsafeInternProgram)?.LogErrorMessage(errorMessage, textInfo, null, navigator);
		}


		/// <summary>
		/// Finds the coded FB for a multi-instance type. It first looks for a proxy with that name
		/// in the same group and uses its coded FB number. Otherwise it takes the standard FB by
		/// name and its image block, falling back to a library lookup. The result is imported into
		/// the compiler folder and registered as used.
		/// </summary>
		private string CompileMultiInstanceParam(IFailsafeProgram program, IFailsafeProxyBlock proxy, IMember item, ref string itemType)
		{
			string SyncSourceName = null;
			IOfflineBlockBase codedChildBlock = null;
			string blockName = item.TypeData.DisplayName;
			IOfflineBlockBase typeBlock = ObjectFactory.Create<IOfflineBlockBase>(item.TypeData.GetExternalType());
			if (typeBlock != null)
			{
				blockName = typeBlock.BlockName;
			}

			// Quotes are removed before the name is used for the proxy and block lookups.
			blockName = blockName.Replace("\"", string.Empty);

			IFailsafeProxyBlock childProxy = m_Proxy.Group.GetProxy(blockName);
			if (childProxy != null)
			{
				codedChildBlock = m_Proxy.Program.GetBlock(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB, childProxy.CodedFBNr);
			}
			else
			{
				IOfflineBlockBase standardBlock = m_Proxy.Program.GetBlock(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB, blockName);
				if (standardBlock != null)
				{
					codedChildBlock = m_Proxy.ProgramIntern.GetImageBlock(standardBlock);
					if (codedChildBlock != null)
					{
						// A sync source name is returned only on this image-block path; the proxy
						// path returns null.
						SyncSourceName = "Siemens.Simatic.FPlus.FEngine";
					}
				}

				if (codedChildBlock == null || !codedChildBlock.IsValid)
				{
					if (KeepLegacySignature)
					{
						// The legacy lookup also sets the sync source name through its out
						// parameter.
						codedChildBlock = GetCodedBlockLegacyStyle(standardBlock, out SyncSourceName);
					}
					else
					{
						try
						{
							var alreadyLoadedLibraryBlock = (Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainLibraryBlock)(object)((IFBlock)standardBlock).FBlockExtension;
							codedChildBlock = FailsafeLibraryService.CompilerBlocks.GetCodedLibraryBlock(alreadyLoadedLibraryBlock).FBlock;
						}
                        catch (FailsafeLibraryElementNotFoundException)
                        {
	                        // A missing library element is reported to the user as an unknown
	                        // sub-block error.
	                        throw new FailsafeUserException("Compiler",
		                        FeedbackMessage.UnknownSubBlockError);
                        }
					}
				}
			}

			if (codedChildBlock != null)
			{
				string name = codedChildBlock.Name;
				// The type name is replaced only when it is null or still the generic Block name,
				// so any other name from the caller is kept.
				if (itemType == null || itemType == TypeClass.Block.ToString())
				{
					itemType = name;
				}

				if (program is IFailsafeInternProgram intProg)
				{
					// The version GUID is null for non-library blocks and is passed with the name,
					// type and number to GetOrImportBlock.
					string guid = GetVersionGuidOfBlock(codedChildBlock);
					IFBlock localBlock = intProg.FailsafeBlockManager.GetOrImportBlock(program.GetControllerTarget(),
						intProg.FailsafeBlockManager.GetFolderForCompilerBlocks(program.GetControllerTarget()), name, codedChildBlock.BlockType,
						codedChildBlock.BlockNumber, guid) as IFBlock;
					// When a local copy is obtained, that copy is marked failsafe, added to the
					// group with its start value signature when a group exists, and registered as
					// used; otherwise the found block itself is marked and registered, without
					// group entries.
					if (localBlock != null)
					{
						CompileFactory.CreateClassicBlockHelper().SetFailsafeInLoadableBinary(localBlock, true);

						if (proxy != null && proxy.Group != null)
						{
							proxy.Group.AddFBlockInfo(localBlock);
							proxy.Group.AddStartvalSignature(localBlock as IFCodeBlock, null, intProg.FailsafeBlockManager);
						}
						intProg.AddUsedBlock(localBlock);
					}
					else
					{
						CompileFactory.CreateClassicBlockHelper().SetFailsafeInLoadableBinary(codedChildBlock, true);
						intProg.AddUsedBlock(codedChildBlock);
					}
				}
			}

			return SyncSourceName;
		}

		/// <summary>
		/// Chooses GetCodedBlockLegacyStyle in CompileMultiInstanceParam; it returns true.
		/// </summary>
		private bool KeepLegacySignature
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Looks up the exact-version coded block for the standard block using the FEngine
		/// selector. If the result is an F library proxy, it repeats the lookup with the IECPL
		/// selector. The out selector always holds the first selector, even when the second lookup
		/// is used. A null standard block yields null.
		/// </summary>
		private Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase GetCodedBlockLegacyStyle(Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase stdBlock, out string compilerSelector)
		{
			compilerSelector = "Siemens.Simatic.FPlus.FEngine";
			if (stdBlock != null)
			{
				IBlock block = stdBlock.ExtractEncapsulatedBlock<IBlock>();
				IIECPLObject iecplObject = CompileFactory.FailsafeLibraryService.ClassicService.GetCodedBlockLookupExactVersion(block, out VelvoTroLibElement _, compilerSelector);
				Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase block2 = CompileFactory.FailsafeObjectFactory.Create<IOfflineBlockBase>(iecplObject.CoreObject);
				if (CompileFactory.CreateClassicBlockHelper().IsFLibProxy(block2))
				{
					iecplObject = CompileFactory.FailsafeLibraryService.ClassicService.GetCodedBlockLookupExactVersion(block, out VelvoTroLibElement _, "Siemens.Simatic.IECPL");
					block2 = CompileFactory.FailsafeObjectFactory.Create<IOfflineBlockBase>(iecplObject.CoreObject);
				}

				return block2;
			}

			return null;
		}

		/// <summary>
		/// We have a valid block, now we need to see if it is a library block.
		/// In this case the version Guid is needed, so we look if it has a Lib instruction.
		/// </summary>
		/// <param name="codedChildBlock">A valid FBlock that already has been found</param>
		private string GetVersionGuidOfBlock(Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase codedChildBlock)
		{
			// Null when the block is not a code block, has no library instruction or has no
			// library info; otherwise the GUID is uppercased with the invariant culture.
			string versionGuid = null;
			if (codedChildBlock is IFCodeBlock fBlock && fBlock.HasLibInstruction)
			{
				VelvoTroLibraryInfo plInfo = ((IIECPLObject)fBlock.ExtractEncapsulatedBlock<IBlock>()).PlcLibraryInfo;
				if (plInfo == null)
				{
					return null;
				}

				versionGuid = plInfo.VersionGuid.ToString().ToUpper(CultureInfo.InvariantCulture);
			}

			return versionGuid;
		}

		/// <summary>
		/// Returns the cached byte count. When it is invalid, bulk mode is released before
		/// re-reading the block's lstack bits divided by 8, the new count is stored, and bulk mode
		/// is reopened so the caller's section walk continues in bulk mode.
		/// </summary>
		private uint GetLocalDataSize(Siemens.Welrator.Safety.Interface.FOM.IFBlock codedBlock)
		{
			uint result = m_LocaldataSize;
			if (m_LocaldataSize == InvalidLocalDataSize)
			{
				if (m_BulkMode != null)
				{
					m_BulkMode.Dispose();
					m_BulkMode = null;
				}

				IMemberView codedInterfaceView = CompileFactory.CreateClassicBlockHelper().GetMemberView(codedBlock);
				m_LocaldataSize = result = CompileFactory.CreateClassicBlockHelper().BlockInterfaceLstackBitSize(codedBlock) / BitsPerByte;
				if (codedInterfaceView != null)
				{
					m_BulkMode = ((IMemberRoot)codedInterfaceView).UseBulkMode();
				}
			}

			return result;
		}

		/// <summary>
		/// Dots in the member name become '©', so "a.b" with "_C" gives "a©b_C".
		/// </summary>
		private static string BuildCodedParamName(IMember item, string postfix)
		{
			string itemNameStd = item.Name.Replace('.', '©');
			return BuildCodedParamName(item, itemNameStd, postfix);
		}


		/// <summary>
		/// A name longer than 119 characters is cut to 119, and each element of the member ID path
		/// is appended as "_n"; for example a 130-character name with path {3, 7} becomes its first
		/// 119 characters plus "_3_7". The name is then trimmed and the postfix appended.
		/// </summary>
		internal static string BuildCodedParamName(IMember item, string itemNameStd, string postfix)
		{
			// Check, wether there is plenty of space for postfix and _123456789
			if (itemNameStd.Length > MaxLenParamName)
			{
				var memberID = item.MemberID;
				uint[] idArray = memberID.IdPathArray;
				itemNameStd = itemNameStd.Substring(0, MaxLenParamName);
				foreach (uint idPart in idArray)
				{
					itemNameStd += "_";
					itemNameStd += idPart.ToString(CultureInfo.InvariantCulture);
				}
			}


			string baseName = itemNameStd.Trim() + postfix;
			return baseName;
		}


		/// <summary>
		/// Cuts the ident name to 119 characters and appends a suffix by access kind: the absolute
		/// display string, or the RefId; other ident kinds get no suffix.
		/// </summary>
		private static string BuildCodedParamNameTooLong(IIdent item)
		{
			string name = F_Param.GetIdentName(item).Substring(0, MaxLenParamName);

			if (item is ISimpleAccess simpleAccess)
			{
				name += simpleAccess.AbsDispString;
			}
			else if (item is IInterfaceAccess interfaceAccess)
			{
				name += interfaceAccess.RefId.ToString(CultureInfo.InvariantCulture);
			}
			else if (item is ISimaticStorage storage)
			{
				int id = storage.RefId;
				name += id.ToString(CultureInfo.InvariantCulture);
			}

			return name;
		}

		internal static string BuildCodedParamName(IAccessObject item, string postfix)
		{
			return BuildCodedParamName(item.GetMember(), postfix);
		}

		/// <summary>
		/// For a global DB access with stdDb set, the name is built as
		/// "DB&lt;number&gt;_@Bit&lt;offset&gt;_Len&lt;bits&gt;". Otherwise the ident name is used,
		/// with dots replaced for simple and multi-instance accesses. Storage idents keep only the
		/// text after the last dot, so "Static.x" becomes "x". Names still over 119 characters go
		/// to BuildCodedParamNameTooLong before the postfix is appended.
		/// </summary>
		internal static string BuildCodedParamName(IIdent item, string postfix, bool stdDb)
		{
			string name = string.Empty;

			// Special treatment for standard global DBs. Their tag names are not supported in the binary.
			if (item is IGlobalAccess islobal && stdDb)
			{
				using (var registration = islobal.IdentManager.Register(IdentManagerRegisterMode.DoNothing))
				{
					{
						name = $"DB{((IGlobalAccess)islobal).DBNumber}_@Bit{((ISimaticStorageExtended)islobal).AbsOffset}_Len{((IOperand)islobal).BitSize}";
					}
				}
			}

			if (String.IsNullOrEmpty(name))
			{
				name = F_Param.GetIdentName(item);

				// No more dots in the name
				if (item is ISimpleAccess || item is IMultInstAccess)
				{
					name = name.Replace('.', '©');
				}
			}

			if (item is ISimaticStorage)
			{
				// Strip away the section
				int lastDot = name.LastIndexOf('.');
				if (lastDot >= 0)
				{
					name = name.Substring(lastDot + 1);
				}
			}


			if (name.Length > MaxLenParamName)
			{
				name = BuildCodedParamNameTooLong(item);
			}

			string baseName = name.Trim() + postfix;

			return baseName;
		}

		internal static string BuildCodedParamName(IIdent item, string postfix)
		{
			return BuildCodedParamName(item, postfix, false);
		}

		/// <summary>
		/// Walks the top-level sections of the standard block. Instance is skipped, Return is
		/// placed in the coded Output section, and Temp is checked against the budget with the
		/// parent and children sizes as reserve. For each section that has a matching coded
		/// container, the walk runs in bulk mode, released in finally. Returns true whenever both
		/// blocks are non-null, even if errors were logged.
		/// </summary>
		private bool CompileBlockInterface(IFailsafeProgram prog, Siemens.Welrator.Safety.Interface.FOM.IFRuntimegroup rtg, IFailsafeLibBlkDescr libBlkDescr,
			Siemens.Welrator.Safety.Interface.FOM.IFBlock rootStd, Siemens.Welrator.Safety.Interface.FOM.IFBlock coded, Siemens.Welrator.Safety.Interface.FOM.IFBlock algDb, uint lddsizeParent,
			uint lddsizeChildren, int lddMaxAllowed, IFailsafeProxyBlock proxy)
		{
			bool result = false;
			if ((rootStd != null) && (coded != null))
			{
				foreach (var member in ((IMemberRoot)CompileFactory.CreateClassicBlockHelper().GetMemberView(rootStd)).Children)
				{
					bool isLocalDB = false;
					// Top-level members that are not sections keep this default section.
					Section searchedSection = default(Section);
					uint lddsize = 0;
					if (((IMemberContainer)member).IsSection)
					{
						switch (member.Section)
						{
							case Section.Instance:
								continue;
							case Section.Input:
								searchedSection = Section.Input;
								break;
							case Section.Output:
								searchedSection = Section.Output;
								break;
							case Section.InOut:
								searchedSection = Section.InOut;
								break;
							case Section.Temp:
								isLocalDB = true;
								lddsize = lddsizeChildren + lddsizeParent;
								searchedSection = Section.Temp;
								break;
							case Section.Static:
								searchedSection = Section.Static;
								break;
							case Section.Return:
								searchedSection = Section.Output;
								break;
						}
					}

					IMemberView codedView = CompileFactory.CreateClassicBlockHelper().GetMemberView(coded);
					IMemberContainer codedContainerParent =
						CompileFactory.CreateClassicBlockHelper().GetSectionContainer(codedView, searchedSection);
					IMemberView algDbView = null;
					if (algDb != null)
					{
						algDbView = CompileFactory.CreateClassicBlockHelper().GetMemberView(algDb);
					}

					// The static section of algDb is where temp members go when they overflow the
					// local data budget.
					IMember dynMemberContainerDb = null;
					if (algDbView != null)
					{
						dynMemberContainerDb = (IMember)CompileFactory.CreateClassicBlockHelper().GetSectionContainer(algDbView, Section.Static);
					}

					if (codedContainerParent != null)
					{
						if (isLocalDB)
						{
							// Seeding from the coded block's current lstack size makes the budget
							// include temps added earlier, such as the path Int members added by
							// the proxy overload.
							m_LocaldataSize = CompileFactory.CreateClassicBlockHelper().BlockInterfaceLstackBitSize(coded) / BitsPerByte;
						}
						
						m_BulkMode = ((IMemberRoot)codedView).UseBulkMode();

						try
						{
							CompileInterfaceParam(libBlkDescr, member, coded, (IMember)codedContainerParent, dynMemberContainerDb, lddsize,
								lddMaxAllowed, isLocalDB, prog, rtg, proxy);
						}
						finally
						{
							if (m_BulkMode != null)
							{
								m_BulkMode.Dispose();
								m_BulkMode = null;
							}
						}
					}
				}

				result = true;
			}

			return result;
		}


		/// <summary>
		/// User DB entry: no library description, no algDb, zero reserves, a fixed large limit and
		/// no proxy.
		/// </summary>
		internal void CompileBlockInterface(IFailsafeProgram prog, Siemens.Welrator.Safety.Interface.FOM.IFRuntimegroup rtg,
			Siemens.Welrator.Safety.Interface.FOM.IFDataBlock userDb, Siemens.Welrator.Safety.Interface.FOM.IFBlock coded)
		{
			m_FeedbackContext = prog.FeedbackContext;
			if (coded != null)
			{
				CompileBlockInterface(prog, rtg, null, userDb, coded, null, 0, 0, 134217727, null);
			}
		}

		/// <summary>
		/// The limit comes from the global DB's MaxLocalData and is overridden by the F-CPU's
		/// LocaldataLength when the CPU is valid; 0 means no limit and becomes int.MaxValue.
		/// </summary>
		private int GetMaxLocalDateSize(IFailsafeProxyBlock proxy)
		{
			int lddMaxAllowed = proxy.ProgramIntern.GlobDB.MaxLocalData;
			if (proxy.Block.FCpu.IsValid)
			{
				lddMaxAllowed = proxy.Block.FCpu.FProgramSettings.LocaldataLength;
			}

			if (lddMaxAllowed == 0)
			{
				lddMaxAllowed = int.MaxValue;
			}

			return lddMaxAllowed;
		}


		/// <summary>
		/// Fixed input and temp members are added before the section walk so the temp budget counts
		/// them; the static HE_MINSTCORRECTION_A member is added after it.
		/// </summary>
		internal bool CompileBlockInterface(
			IFailsafeRuntimegroup rtg,
			IFailsafeProxyBlock proxy,
			Siemens.Welrator.Safety.Interface.FOM.IFBlock coded,
			Siemens.Welrator.Safety.Interface.FOM.IFBlock algDb,
			uint lddsizeParent, uint lddsizeChildren)
	{
		bool result = false;
		int lddMaxAllowed = GetMaxLocalDateSize(proxy);

		// Set before any step that logs errors or resolves multi-instances through m_Proxy.
		m_Proxy = proxy;
		m_FeedbackContext = m_Proxy.Program.FeedbackContext;
		if (coded != null)
		{
			IMemberView codedInterfaceView = CompileFactory.CreateClassicBlockHelper().GetMemberView(coded);
			IMemberContainer container =
				CompileFactory.CreateClassicBlockHelper().GetSectionContainer(codedInterfaceView, Section.Input);
			F_Param.AddInterfaceItem(container, "CTRL2_DB", "Block_DB", DevSettingService, null);

			container =
				CompileFactory.CreateClassicBlockHelper().GetSectionContainer(codedInterfaceView, Section.Temp);
			// Adds one Int temp per path number from 0 to MaxTeilpfadNr inclusive, named by
			// GetZwergName; a maximum of 2 gives three members.
			for (int i = 0; i <= m_Proxy.MaxTeilpfadNr; i++)
			{
				string pathName = F_Param.GetZwergName(i);
				F_Param.AddInterfaceItem(container, pathName, "Int", DevSettingService, null);
			}

			// Temp parameters of each node's macro in every net are registered on the proxy with
			// their top type; null entries are skipped.
			foreach (var oldNet in proxy.Nets)
			{
				foreach (var node in oldNet.Nodes)
				{
					var makro = node.GetMakro();
					if (makro != null)
					{
						var paramNamesAndInstRefs = makro.TempParameter;
						if (paramNamesAndInstRefs != null)
						{
							foreach (var key in paramNamesAndInstRefs.Keys)
							{
								var paramInst = paramNamesAndInstRefs[key];
								if (paramInst != null)
								{
									proxy.AddParam2Coded(key, paramInst.TopType);
								}
							}
						}
					}
				}
			}

			string codedBlockName = proxy.BlockWithoutShadow.HeaderName;
			string codedAuthor = proxy.BlockWithoutShadow.HeaderAuthor;
			IFailsafeLibBlkDescr libBlkDescr = null;
			IFailsafeLibDescr libDescr = null;

			if (proxy.ProgramIntern != null)
			{
				// The library description is found by the block header's author and the block
				// description by its header name; if either is missing, libBlkDescr stays null and
				// no parameter is exempt from the invalid operand error.
				libDescr = proxy.ProgramIntern.GetFLibDescrByAuthor(codedAuthor);
			}

			if (libDescr != null)
			{
				libBlkDescr = libDescr.GetFLibBlkDescrByName(codedBlockName);
			}

			// The runtime group passed on is rtg.AlgInfo.Group, which receives any local data
			// shortfall.
			result = CompileBlockInterface(proxy.Program, rtg.AlgInfo.Group, libBlkDescr, proxy.Block, coded, algDb, lddsizeParent,
				lddsizeChildren, lddMaxAllowed, proxy);

			container = CompileFactory.CreateClassicBlockHelper().GetSectionContainer(codedInterfaceView, Section.Static);
			F_Param.AddInterfaceItem(container, "HE_MINSTCORRECTION_A", "Word", DevSettingService, "W#16#7B35");
		}

		return result;
	}
	}
}

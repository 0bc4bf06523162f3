using System;
using System.Linq;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.MC7plus.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Utilities;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.PlcLanguages.Consistency;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Public Extension methods and extensionable
	/// </summary>
	public static class BlockLogicExtension
	{
		/// <summary>
		/// Proxy method to get the object state.
		/// </summary>
		/// <param name="iecplObject">the object</param>
		/// <param name="updateState">Update state before checking the object</param>
		/// <param name="forWrite">Ask only whether the object can be edited (no other prohibited action counts)</param>
		/// <returns><c>true</c>, if PLC supports the object.</returns>
		public static bool IsSupported(this IIECPLObject iecplObject, bool updateState = true, bool forWrite = false)
		{
			IMessageCell reason;
			return iecplObject.IsSupported(out reason, updateState, forWrite);
		}

		/// <summary>
		/// Proxy method to get the object state.
		/// </summary>
		/// <param name="iecplObject">the object</param>
		/// <param name="reason">the reason why it is not supported (if not supported)</param>
		/// <param name="updateState">Update state before checking the object</param>
		/// <param name="forWrite">Ask only whether the object can be edited (no other prohibited action counts)</param>
		/// <returns><c>true</c>, if PLC supports the object.</returns>
		public static bool IsSupported(this IIECPLObject iecplObject, out IMessageCell reason, bool updateState = true, bool forWrite = false)
		{
			// The iecplObject object parameter must not be null. This method is implemented as an extension method, so if invoked with a null object, the this parameter will be silently null.
			if (iecplObject == null)
			{
				throw new ArgumentNullException("iecplObject");
			}

			// Objects of this kind are never supported by plc
			reason = null;
			// reason stays null here although false is returned.
			if (iecplObject.Kind == BlockKind.TanmodScheme)
			{
				return false;
			}

			// update compatibility data if needed
			IObjectState objectState = iecplObject.ObjectState;
			if (updateState)
			{
				// Invalidated before IsSupported is read so that the result reflects current data.
				objectState.Invalidate();
			}

			// get the information
			if (forWrite ? objectState.CanEdit : objectState.IsSupported)
			{
				return true;
			}

			reason = objectState.Reason;
			return false;
		}

		/// <summary>
		/// Returns the DB block type from the instance
		/// </summary>
		/// <param name="iecplObject">Block object</param>
		/// <param name="throwOnError">Throw an exception if <paramref name="iecplObject"/> has wrong type</param>
		/// <returns>Defines the code of the block which is associated with type instance data</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="iecplObject"/> is null</exception>
		/// <exception cref="System.ArgumentException"><paramref name="iecplObject"/> has Blocktype other then DB or UDT</exception>
		/// <exception cref="Siemens.Automation.Basics.DataCorruptedException">value of expando data is null</exception>
		public static DataBlockTechnology GetDBTypeForTypeInstance(this IIECPLObject iecplObject, bool throwOnError = true)
		{
			// check arguments
			if (iecplObject == null)
			{
				throw new System.ArgumentNullException("iecplObject");
			}

			if ((iecplObject.Blocktype != BlockClass.IDB) &&
				(iecplObject.Blocktype != BlockClass.UDT) &&
				(iecplObject.Blocktype != BlockClass.BRIVOBEX_UDT) &&
				(iecplObject.Blocktype != BlockClass.DB_UNLINKED_BRIVOBEX) &&
				(iecplObject.Blocktype != BlockClass.DB_UNLINKED) &&
				(iecplObject.Blocktype != BlockClass.DB_MULTI))
			{
				// throwOnError only covers the type check; a null object or a missing core still
				// throws.
				if (throwOnError)
					throw new System.ArgumentException("iecpl object has wrong type");
				else
					return DataBlockTechnology.Undefined;
			}

			var objCore = iecplObject.CoreObject;
			if (objCore == null)
			{
				throw new DataCorruptedException("BL object without core instance");
			}

			// check if DataBlock is a TO and read expando info for the type
			var technology = objCore.GetTOBlockTechnology();
			if (technology != DataBlockTechnology.Undefined)
				return technology;

			// Undefined is mapped to Regular, so a block that passes the checks never returns
			// Undefined.
			return DataBlockTechnology.Regular;
		}

		/// <summary>
		/// determines the block technology for a type of a instance DB
		/// </summary>
		/// <param name="blockInstance">the block instance</param>
		/// <returns>the block technology</returns>
		public static DataBlockTechnology GetTOBlockTechnology(this ICoreObject blockInstance)
		{
			// check arguments
			if (blockInstance == null)
			{
				throw new ArgumentNullException("blockInstance");
			}

			var result = DataBlockTechnology.Undefined;

			// follow the is derived from link (of the type instance)
			var type = blockInstance.GetLinkedObject(SWObjectData.IsDerivedFrom);
			// The parent fallback is only used in a working context; elsewhere a missing link
			// leaves the result Undefined.
			if (type == null && blockInstance.Context.EnvironmentType == EnvironmentType.WorkingContext)
			{
				// In version AS the parent of a global Unified DB matches the corresponding type. 
				type = blockInstance.GetParent();
			}

			// retrieve the parent of the proxy, i.e. the instruction object itself in the instruction tree.
			if (type != null && type.IsTypeOf(IECPLInstructionProxyData.FullName))
			{
				// A proxy is replaced by the object its own IsDerivedFrom link points to.
				type = type.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
			}

			if (type != null)
			{
				// read the technology class maintained in expando data
				var techString = PLCLibraryUtilities.GetType(type);
				// Compared case-insensitively; any other value leaves the result Undefined.
				if (string.Compare(techString, "TO", StringComparison.InvariantCultureIgnoreCase) == 0)
					result = DataBlockTechnology.Optimized;
				else if (string.Compare(techString, "TA", StringComparison.InvariantCultureIgnoreCase) == 0)
					result = DataBlockTechnology.OptimizedAccess;
			}

			return result;
		}


		/// <summary>
		/// Reports the Know-How protection state of a PLC block IECPL object of an ST block
		/// </summary>
		/// <param name="iecplObject">Block object</param>
		/// <param name="ignoreIDBs">Report known how protection as inactive when block is an instance DB (requires further checks)</param>
		/// <returns>
		///   <c>true</c> if the block is know how protected and the block attributes are not unlocked; otherwise <c>false</c>.
		/// </returns>
		public static bool IsKnowHowProtectionActive(this IIECPLObject iecplObject, bool ignoreIDBs = false)
		{
			// check arguments
			if (iecplObject == null)
			{
				throw new System.ArgumentNullException("iecplObject");
			}

			// return that there is knowhow protection and therefore the pattern can't be used			
			if (iecplObject.IsKnowHowProtected && !(ignoreIDBs && iecplObject.Blocktype == BlockClass.IDB))
			{
				var iecplObjectProtection = iecplObject.GetLanguageService<IIecplObjectProtection>();
				// A missing protection service is treated as locked.
				if (iecplObjectProtection == null || !iecplObjectProtection.IsUnlocked)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Enforces the know how protection
		/// </summary>
		/// <param name="iecplObject">Block object</param>
		/// <returns>
		///   <c>true</c> if patching the interface is allowed; otherwise <c>false</c>.
		/// </returns>
		public static bool AllowKhpBlockPatching(this IIECPLObject iecplObject)
		{
			// the pattern may be used if it's allowed to patch the interface
			if (iecplObject is ICodeBlock)
			{
				var plcVersionInfo = iecplObject.PLC.VersionInfo;

				// Only classic PLCs, and M7SW targets older than version 4, block patching of
				// protected code blocks; all other targets and non-code blocks allow it.
				if (plcVersionInfo.IsClassicPLC || (plcVersionInfo.PlcScope == PlcScope.M7SW && plcVersionInfo.CheckVersion(4, -1) < 0))
				{
					return !iecplObject.IsKnowHowProtectionActive(false);
				}
			}
			return true;
		}

		/// <summary>Gets the boolean value.</summary>
		/// <param name="settings">The settings.</param>
		/// <param name="key">The key.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns></returns>
		public static bool GetBooleanValue(this ICompilerSettings settings, string key, bool defaultValue)
		{
			if (settings == null)
				return defaultValue;
			string s = settings.Get(key);
			if (string.IsNullOrEmpty(s))
				return defaultValue;
			// bool.Parse throws FormatException for anything other than "true" or "false"
			// (case-insensitive); only null or empty falls back to the default.
			return bool.Parse(s);
		}

		/// <summary>Gets the Programming Language value.</summary>
		/// <param name="settings">The settings.</param>
		/// <param name="key">The key.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns></returns>
		public static ProgrammingLanguage GetProgrammingLanguageValue(this ICompilerSettings settings, string key, ProgrammingLanguage defaultValue)
		{
			if (settings == null)
				return defaultValue;
			string s = settings.Get(key);
			if (!string.IsNullOrEmpty(s))
				return (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), s);
			return defaultValue;
		}

		/// <summary>
		/// Public helper function to create an IPI instance id (Guid).
		/// </summary>
		/// <param name="object">The compiler object.</param>
		/// <returns>Id of the given IEC Programming object</returns>
		public static Guid GetIpiInstanceId(this IIECPLObject @object)
		{
			// check arguments
			if (@object == null)
			{
				throw new System.ArgumentNullException("object");
			}

			// The CreationID bytes fill the start of a 16-byte buffer and the rest stays zero, so
			// equal CreationIDs always yield equal Guids.
			byte[] rgb1 = BitConverter.GetBytes(@object.CreationID);
			byte[] rgb2 = new byte[16];

			Array.Copy(rgb1, rgb2, rgb1.Length);

			return new Guid(rgb2);
		}

		/// <summary>Check the idents for compile.</summary>
		/// <param name="compileBlock">Block to compile</param>
		/// <param name="im">The ident manager.</param>
		/// <param name="checkedIdents">The return of the ident manager.</param>
		/// <param name="numberOfCheckedIdents">he number of the checked idents.</param>
		/// <param name="forMake">show errors in case of MakeLevel.Recompile not allowed</param>
		/// <returns></returns>
		public static bool CheckIdents4Compile(this IIECPLObject compileBlock, IBaseIdentManager im, IList<IdentCheckResult> checkedIdents, out int numberOfCheckedIdents, bool forMake = false)
		{
			if (compileBlock == null)
				throw new ArgumentNullException(nameof(compileBlock));

			if (im == null)
				throw new ArgumentNullException(nameof(im));

			if (checkedIdents == null)
				throw new ArgumentNullException(nameof(checkedIdents));

			numberOfCheckedIdents = checkedIdents.Count;
			if (numberOfCheckedIdents == 0)
			{
				// -1 marks an empty result list so callers can tell it apart from a list whose
				// entries were all skipped; no compile is requested.
				numberOfCheckedIdents = -1;
				return false;
			}

			var core = compileBlock.CoreObject;
			var codeBL = compileBlock as ICodeBlock;
			// The block service is only fetched for a make run on a code block that has
			// MakeLevel.Recompile. Otherwise the DB address lookup below is skipped, and any
			// changed instance DB forces a compile.
			var bsu = forMake && codeBL != null && MakeUtilities.HasMakeLevel(core, MakeLevel.Recompile) ? core.GetCommonService<IBlockService>(): null;

			int invalidAddressIdentCnt = 0;

			foreach (var result in checkedIdents)
			{
				var ident = im.Get(result.RefId);

				// Symbolized but internally unchanged idents are skipped and subtracted from the
				// count in the FC/FB, interface, DB/UDT and AufDB branches; the final comparison
				// relies on that.
				bool symbolizedAccessModified = (result.IdentState.HasAny(IdentStates.SymIsSymbolized) && !result.InternalStateModified);
				// Duplicates are counted but not subtracted from numberOfCheckedIdents, which is
				// what the final comparison tests.
				if (IdentIsTagAddressDuplicate(ident, result))
				{
					invalidAddressIdentCnt++;
					continue;
				}

				if (result.IdentState.HasAny(IdentStates.BlockIdMoved))
				{
					var typeOperand = ident as ITypeOperand;
					var blockIEC = typeOperand?.GetBlockBL();
					if (blockIEC != null && compileBlock.PLC.IsClassicPLC && ((IExpandoAttributeAccess)blockIEC).GetExpandoDataRaw("NotSupportedAfterUpload", false))
					{
						// unsupported block after upload => ignore
						continue;
					}
				}

				if (ident is IInterfaceAccess || ident is IGlobalAccess)
				{
					// Skip unknown globals with only hidden locations since we don't know if it is access or type operand
					if (result.IdentState.Has(IdentStates.ModIUnknown))
					{
						// All() is true for an empty location list, so an unknown global without
						// locations is skipped as well.
						if ((((IIdentXRefInfo)ident).Locations).All(loc => loc.Hidden))
							continue;
					}
					// check if code was modified in a way that can cause undefined global and check it:
					else if (result.IdentState.Has(IdentStates.ModIUndefinedGlobal))
					{
						// return true (you must change the code) if the block has attribute with info for compiler that warning is not nessesary even if the global is not defined
						if (codeBL != null && codeBL.GetBlockAttribute(BlockAttribute.LastCompileCannotReportIncompletenessOfGlobals))
						{
							// This return happens before the undefined-global skip below, so such
							// a block is always recompiled.
							return true;
						}
					}

					// && binds tighter than ||, so the BaseAccessObjects null test applies only to
					// ModILocationInvalid, while IsValid applies to both cases.
					if ((result.IdentState.Has(IdentStates.ModIUndefinedGlobal) || result.IdentState.Has(IdentStates.ModILocationInvalid) && ((ISimaticStorage)ident).BaseAccessObjects == null) && ident.IsValid())
					{
						continue;
					}

					// something has changed, compiling is needed
					return true;
				}

				if (ident is IFCBlock || ident is IFBBlock)
				{
					if (result.IdentState.HasAny(IdentStates.ModUpdatePlcCallsOnlyModified | IdentStates.ModILocationInvalid))
					{
						bool InvalidCallsOnly = true;
						if (compileBlock.PLC.IsClassicPLC)
						{
							foreach (var location in ((IIdentXRefInfo)ident).Locations)
							{
								if (location.AccessKind != CrossRefAccessKind.CallNoAccKind && location.AccessKind != CrossRefAccessKind.CallUnknownKind) 
								{
									InvalidCallsOnly = false;
									break;
								}
							}
							
							// Only classic PLCs skip idents whose locations are all plain or
							// unknown calls; every other target falls through to request a
							// compile.
							if (InvalidCallsOnly)
								continue;
						}
					}
					else if (symbolizedAccessModified)
					{
						--numberOfCheckedIdents;
						continue;
					}

					return true;
				}

				if (ident is IBlockInterfaceInfo)
				{
					if (symbolizedAccessModified)
					{
						--numberOfCheckedIdents;
						continue;
					}

					if (result.IdentState.HasAny(IdentStates.ModIParam4Enable))
					{
						continue;
					}

					// something has changed, compiling is needed
					return true;
				}

				var db = ident as IDepDBBlock;
				if (db != null || ident is IDataTypeBlock)
				{
					if (symbolizedAccessModified)
					{
						--numberOfCheckedIdents;
						continue;
					}

					// test IDB because UDT is always available...
					if (db != null && bsu != null)
					{
						// FBD wraps member starts
						if (((IBlockBase)codeBL).Language == ProgrammingLanguage.FBD)
						{
							// always complete because a compiler error will be issued
							return true;
						}

						// A changed instance DB is skipped only when no DB with its number exists
						// yet.
						if (result.IdentState.HasAny(IdentStates.ModUpdatePlcCallsOnlyModified | IdentStates.ModILocationInvalid)
							&& bsu.FindBlockByAddress(core, BlockClass.DB, ((ITypeOperand)db).Number).Length == 0)
						{
							continue;
						}
					}

					//something has changed, compiling is needed
					return true;
				}

				var aufDB = ident as IAufDBBlock;
				if (aufDB != null)
				{
					if (symbolizedAccessModified)
					{
						--numberOfCheckedIdents;
						continue;
					}

					// Skipped only for an unnamed DB whose location became invalid.
					if (result.IdentState.HasAny(IdentStates.ModILocationInvalid) && ((ITypeOperand)aufDB).BlockType == BlockClass.DB && string.IsNullOrEmpty(aufDB.Name))
					{
						continue;
					}

					//something has changed, compiling is needed
					return true;
				}

				var simpleAccess = ident as ISimpleAccess;
				if (simpleAccess != null)
				{
					// accessing a constant without constant section will not survive the compilation process (=> compile)
					// accessing a call parameter which became invalid at runtime, needs recompilation, e.g. for NOT parameter initialisation
					if (!result.IdentState.HasAny(IdentStates.ModIAccessInvalid) || simpleAccess.SimAccModifier != SimpleAccessModifier.Constant || compileBlock.Blocktype != BlockClass.DB)
					{
						//something has changed, compiling is needed
						return true;
					}
					// Skipped only when an invalid constant access occurs while the block being
					// compiled is itself a DB.
					continue;
				}

				//something changed, compiling is necessary
				return true;
			}

			// True only when every counted result was a tag-address duplicate and not every result
			// was one. numberOfCheckedIdents has been lowered by each symbolized-only skip.
			// Example: 5 results, 2 duplicates and 3 symbolized skips give a count of 2, which
			// equals 2, and 2 != 5, so true. If all 5 are duplicates, 5 == 5 but also equals
			// Count, so false.
			return invalidAddressIdentCnt == numberOfCheckedIdents && invalidAddressIdentCnt != checkedIdents.Count;
		}

        /// <summary>
        /// Helper method to detect invalid tag address identifiers (these are representing LAD/FBD operands but without a valid address)
        /// </summary>
        /// <param name="ident"></param>
        /// <param name="identCheckResult"></param>
        /// <returns></returns>
        private static bool IdentIsTagAddressDuplicate(IIdent ident, IdentCheckResult identCheckResult)
        {
            // IdentState must equal ModIAddressInvalid exactly; any additional flag makes the
            // ident a regular change.
            return ident is ISimpleAccess &&
                identCheckResult.IdentState == IdentStates.ModIAddressInvalid &&
                (identCheckResult.InternalState == IdentModified.Unsupported || !identCheckResult.InternalStateModified);
        }

		/// <summary>
		/// Get the 200pl block language level from expando data
		/// </summary>
		/// <param name="iecplObject">Block object</param>
		/// <returns></returns>
		public static PlcLanguageLevel GetBlockLanguageLevel(this IIECPLObject iecplObject)
		{
			object data = iecplObject?.GetExpandoBlockAttribute("BlockLanguageLevel");
			if (data == null)
			{
				return PlcLanguageLevel.None;
			}

			long languageLevel = System.Convert.ToInt64(data);
			// Values of zero or below read as None. The byte cast keeps only the low 8 bits, so a
			// stored 300 reads as 44.
			return (languageLevel > 0) ? (PlcLanguageLevel)(byte)languageLevel : PlcLanguageLevel.None;
		}

		/// <summary>
		/// Set the 200pl block language level
		/// </summary>
		/// <param name="iecplObject">Block object</param>
		/// <param name="languageLevel">Block language level</param>
		/// <param name="setOnlyIfHigher">Set to new value only if the new value is higher then the old one</param>
		public static void SetBlockLanguageLevel(this IIECPLObject iecplObject, PlcLanguageLevel languageLevel, bool setOnlyIfHigher = false)
		{
			IExpandoAttributeAccess _attributeAccess = iecplObject as IExpandoAttributeAccess;
			if (_attributeAccess == null)
			{
				throw new System.ArgumentException("The argument iecplObject is null or does not implement IExpandoAttributeAccess.", "iecplObject");
			}
			// An equal level also counts as not higher and leaves the stored value unchanged.
			if (setOnlyIfHigher && GetBlockLanguageLevel(iecplObject) >= languageLevel)
			{
				return;
			}
			// The level is stored widened to long, which GetBlockLanguageLevel reads back through
			// Convert.ToInt64.
			_attributeAccess.SetExpandoBlockAttribute("BlockLanguageLevel", (long)(uint)languageLevel);
		}
	}
}

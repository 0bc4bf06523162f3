using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.BlockGenerator.OptionServices.Domain;
using Siemens.Automation.CommonServices.BlockFlags.Interfaces;
using Siemens.Automation.CommonServices.OfflineOnlineLink.Interfaces;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.CommonTypeSystem;
using Siemens.Automation.DomainServices.Online.Int.OnlineConnection;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.AbstractionLayerInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockHandling.BlockInterface.Service;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Linq;

using Siemens.Welrator.PlcLanguages.Utilities.Containers;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.ObjectFrame.RuleManager;
using Siemens.Automation.ObjectFrame.RuleManager.Interfaces;
using DatablockType = Siemens.Welrator.Lang.Model.Blocks.DatablockType;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
   /// <summary>
   /// Utility class for editor block logic services.
   /// </summary>
   internal static class BlockUtil
   {
      #region Internal methods

      /// <summary>
      /// Resets the block interface tags regarding the target given by the two containment parents.
      /// </summary>
      /// <param name="obj1">The obj1.</param>
      /// <param name="obj2">The obj2.</param>
      /// <param name="dosType"></param>
      /// <param name="binariesRemoved"></param>
      internal static void ResetBlockInterfaceOffsets(ICoreObject obj1, ICoreObject obj2, BlockClass dosType, bool binariesRemoved)
      {
         if (obj1 == null) { throw new ArgumentNullException("obj1"); }
         if (obj2 == null) { throw new ArgumentNullException("obj2"); }
         // Offsets are kept for block classes that must not be reset. A data block in that case is
         // only flagged for a compile check, so a stale interface is still caught.
         if (!CanResetOffsets(obj1, dosType))
         {
            MarkIDBofLibElementForCompileCheck(dosType, obj2);
            return;
         }
         // Removed binaries always force a reset, whatever the targets are. Otherwise only targets
         // that are not interface compatible lead to a reset.
         if (binariesRemoved || !TargetsAreInterfaceCopyCompatible(obj1, obj2))
         {
            ResetOffsets(obj2, binariesRemoved);
         }
      }

      /// <summary>
      /// Returns false when the interface offsets cannot be reused on the second target. Missing
      /// target or version info counts as compatible. On some compatible paths the target is still
      /// flagged for revalidation.
      /// </summary>
      private static bool TargetsAreInterfaceCopyCompatible(ICoreObject sourceBlock, ICoreObject targetBlock)
      {
         ITargetInfoContainer targetInfo1 = IecplUtilities.GetTargetInfo(sourceBlock);
         ITargetInfoContainer targetInfo2 = IecplUtilities.GetTargetInfo(targetBlock);
         if (targetInfo1 == null || targetInfo2 == null)
            return true;

         VelvoTroVersionInfo versionInfo1 = targetInfo1.VersionInfo;
         VelvoTroVersionInfo versionInfo2 = targetInfo2.VersionInfo;
         if (versionInfo1 == null || versionInfo2 == null)
            return true;

         // Two classic controllers always share the interface layout. A scope change between them
         // only asks for revalidation.
         if (versionInfo1.IsClassicPLC && versionInfo2.IsClassicPLC)
         {
            if (versionInfo1.PlcScope != versionInfo2.PlcScope)
               ForceRevalidateBlockInterface(targetBlock);

            return true;
         }

         if (versionInfo1.PlcScope != versionInfo2.PlcScope)
         {
            // Across scopes, only a user data type moved between a classic controller and a 1500
            // stays compatible, with revalidation. Every other scope change needs a reset.
            if (targetBlock.IsExactTypeOf(UserTypeData.TypeId) &&
                ((versionInfo1.IsClassicPLC && versionInfo2.PlcScope == PlcScope.Plc1500) ||
                 (versionInfo2.IsClassicPLC && versionInfo1.PlcScope == PlcScope.Plc1500)))
            {
               ForceRevalidateBlockInterface(targetBlock);
               return true;
            }
            return false;
         }
         // Same scope but a different firmware: only the 1200 Motion split can break
         // compatibility. Otherwise the block is just revalidated. With equal firmware, a change
         // of the H-system flag also forces revalidation.
         if (versionInfo1.FwVersion != versionInfo2.FwVersion)
         {
            if (!Is1200PlcFirmwareInterfaceCompatible(targetBlock, versionInfo2, versionInfo1))
               return false;

            ForceRevalidateBlockInterface(targetBlock);
         }
         else if (targetInfo1.HSystem != targetInfo2.HSystem)
         {
            ForceRevalidateBlockInterface(targetBlock);
         }

         return true;
      }

      /// <summary>
      /// The switch decides per block class, and for data types per data block kind, whether
      /// offsets may be reset at all. Classes that are not listed fall through to true.
      /// </summary>
      private static bool CanResetOffsets(ICoreObject block, BlockClass dosType)
      {
         switch (dosType)
         {
            case BlockClass.OB:
            case BlockClass.DB:
            case BlockClass.Parameter:
               // Library elements do not require an update of the block interface
               if (block.IsLibElement())
                  return false;
               break;
            case BlockClass.Library:
               // LNKODxxx copies of master copies in the library and LDE copies for control blocks of the library do not update their offsets
               if (block.IsInsideMasterCopies() && block.GetLibraryRootPart() != null)
                  return false;
               break;
            case BlockClass.UserType:
            case BlockClass.OptionalDataType:
               return false;
            case BlockClass.DataType:
               DatablockType type = block.GetAttributeSet<IGeneralDataBlockSourceData>().Type;
               switch (type)
               {
                  case DatablockType.Instance:
                     return false;
                  case DatablockType.ArrayInstance:
                  case DatablockType.ArrayInstanceLocal:
                     // Array instances follow their generating block and local array instances
                     // follow their master. The offsets are reset only when that linked object is
                     // missing or is not a library element.
                     RelationId relationId = (type == DatablockType.ArrayInstance)
                        ? DataBlockData.IsGeneratedFrom
                        : DataBlockData.GeneratedFromMaster;
                     ICoreObject linkedObject = block.GetLinkedObject(relationId);
                     // Hint: LDEs and LDEs of array instances are always in the library
                     return linkedObject == null || linkedObject.IsLibElement() == false;
                  case DatablockType.GlobalNotOptimized:
                  case DatablockType.GlobalOptimized:
                     return false;
               }
               break;
            case BlockClass.SDB:
               break;
            case BlockClass.ORGANIZATIONDATABLOCK:
               break;
            case BlockClass.RetainData:
            case BlockClass.DiagnosticData:
               return false;
         }
         return true;
      }

      /// <summary>
      /// Forces an revalidation of the block interface by setting the corresponding flag.
      /// </summary>
      /// <param name="targetBlock">The target block where the flag should be set.</param>
      /// <param name="sourceBlock">
      /// An optional parameter for a source object. The PLC-Version of the source block 
      /// and the target block will be checked before setting the flag.</param>
      public static void ForceRevalidateBlockInterface(ICoreObject targetBlock, ICoreObject sourceBlock = null)
      {
         // When a source is given, nothing is flagged if the targets are compatible. Copies whose
         // offsets must be kept only get a compile check.
         if (sourceBlock != null)
         {
            if (TargetsAreInterfaceCopyCompatible(sourceBlock, targetBlock))
               return;

            // This method is trigged when a protocol with missing blocks is unrolled or if a library element with LDEs gets added to a program. 
            // When a library element gets added it will be copied including the LDEs.
            // If we are dealing with a special copy which does not receive a new offset (e.g. control blocks of FOLDERS of the library), we mark the
            // block for compile to avoid map errors
            BlockClass blockType = targetBlock.GetBlockType();
            if (!CanResetOffsets(targetBlock, blockType))
            {
               MarkIDBofLibElementForCompileCheck(blockType, targetBlock);
               return;
            }
         }

         // The flags are OR-ed into the existing state, so bits that are already set stay set.
         targetBlock.GetAttributeSet<IMakeData>().InterfaceState |= InterfaceState.OffsetsValid | InterfaceState.ResetHasBeenPerformed | InterfaceState.OffsetsAreValidPerDefault | InterfaceState.CompileCheck;
      }

      private static void MarkIDBofLibElementForCompileCheck(BlockClass blockType, ICoreObject targetBlock)
      {
         if (blockType == BlockClass.DataType)
            targetBlock.GetAttributeSet<IMakeData>().InterfaceState |= InterfaceState.CompileCheck;
      }

      internal static void ResetBlockInterfaceOffsets(VelvoTroVersionInfo sourceTargetVersionInfo, ICoreObject plc2, BlockClass blockType)
      {
         if (plc2 == null) { throw new ArgumentNullException("plc2"); }
         if (!CanResetOffsets(plc2, blockType))
         {
            MarkIDBofLibElementForCompileCheck(blockType, plc2);
            return;
         }
         // The source is given here only as version info, so only the firmware is compared and not
         // the scope.
         if (!TargetsAreInterfaceCompatible(sourceTargetVersionInfo, plc2))
         {
            ResetOffsets(plc2, false);
         }
      }

      private static bool TargetsAreInterfaceCompatible(VelvoTroVersionInfo version1, ICoreObject targetBlock)
      {
         ITargetInfoContainer targetInfo2 = IecplUtilities.GetTargetInfo(targetBlock);
         if (targetInfo2 == null)
            return true;
         VelvoTroVersionInfo version2 = targetInfo2.VersionInfo;
         if (version1 == null || version2 == null || 
             version1.FwVersion == version2.FwVersion)
            return true;
         return Is1200PlcFirmwareInterfaceCompatible(targetBlock, version2, version1);
      }

      /// <summary>
      /// Determines whether the second PLC targets a bigger/whether the two versions differ in having
      /// or not having Motion&amp;Technology.
      /// M&amp;T brings no interface relevant changes compared to an S7-1200 and S7-1200G device. So at the end
      /// those PLCs have identical interfaces, only M&amp;T blocks are not available on classic PLCs.
      /// </summary>
      /// <param name="targetBlock"></param>
      /// <param name="version2"></param>
      /// <param name="version1"></param>
      /// <returns></returns>
      private static bool Is1200PlcFirmwareInterfaceCompatible(ICoreObject targetBlock, VelvoTroVersionInfo version2, VelvoTroVersionInfo version1)
      {
         // Only an unprotected 1200 target can be incompatible. Firmware 4 and above counts as the
         // Motion variant. For example, V3.x against V4.x returns false.
         if (version2.PlcScope == PlcScope.Plc1200 && (!targetBlock.IsKnowHowProtected()))
         {
            bool isPlc1Mt;
            if (version1.CheckVersion(4, -1) >= 0)
            {
               isPlc1Mt = true;
            }
            else
            {
               isPlc1Mt = false;
            }
            bool isPlc2Mt;
            if (version2.CheckVersion(4, -1) >= 0)
            {
               isPlc2Mt = true;
            }
            else
            {
               isPlc2Mt = false;
            }

            if (isPlc1Mt != isPlc2Mt)
               return false;
         }

         return true;
      }

      /// <summary>
      /// Does the target dependent adaptation.
      /// </summary>
      /// <param name="blockForAdaptation">The object to check.</param>
      /// <param name="cpuKeysIdentical"><c>true</c> if oms keys are equal.</param>
      public static void DoTargetDependentAdaptation(ICoreObject blockForAdaptation, bool cpuKeysIdentical)
      {
         if (blockForAdaptation == null)
         {
            return;
         }

         IObjectTypeInfo objTypeInfo = blockForAdaptation.GetObjectType();
         bool isCodeBlock = objTypeInfo.IsTypeOf(CodeBlockData.FullName);
         if (!isCodeBlock && !objTypeInfo.IsTypeOf(DataBlockData.FullName) && !objTypeInfo.IsTypeOf(UserTypeData.FullName))
            return;

         // N.B. IECPL Open API code
         // Here we would not expect TargetInfo to be requested via Open API.
         IIECPLObject openApiIecplObject = null;
         // The ExtraIcon adapter is read from one object and put on a new object, because the
         // first object is disposed right after the read.
         if (blockForAdaptation.HasBusinessLogic("PlcLanguages.BlockLogic.BlockService"))
         {
            openApiIecplObject = blockForAdaptation.GetIECPLObject();
            var propAdapterDict = openApiIecplObject.GetLanguageService<IPropertyAdapterDictionary>();
            var extraIcon = propAdapterDict?.TryGetAdapter("ExtraIcon");
            ((IDisposable)openApiIecplObject).Dispose();
            openApiIecplObject = null;
            if (extraIcon is not null)
            {
               openApiIecplObject = blockForAdaptation.GetIECPLObject();
               (openApiIecplObject?.GetLanguageService<IIecplPropertyContainer>() as IPropertyAdapterDictionary)?.AddAdapter("ExtraIcon", extraIcon);
            }
         }

         // The open object's PLC info is used when it exists, otherwise the block's target info.
         VELVOTROInfo tempTInfo = openApiIecplObject?.PLC ?? IecplUtilities.GetTargetInfo(blockForAdaptation);

         var whoHasBeenNotified = blockForAdaptation.GetAttributeSet<IGeneralBlockSourceData>();

         // The first state is kept so that a write and a make-flag are only done when adaptation
         // changed it.
         ChangeState corrigendumCopyAndURLib = whoHasBeenNotified.CompileArtifacts.ToChangeState();
         ChangeState changeState = corrigendumCopyAndURLib;

         var iecplExpandoData = blockForAdaptation.GetIECPLExpandoData();

         bool targetfamilyWasSet = tempTInfo.IsPlusPLC;

         // An empty family is filled in now. The family compare below still only runs when a
         // family existed before.
         string targetFamilyBeforeAdapt = iecplExpandoData.GetAttribute("TargetFamily")?.ToString();
         if (string.IsNullOrEmpty(targetFamilyBeforeAdapt))
            iecplExpandoData.SetAttribute("TargetFamily", tempTInfo.VersionInfo?.PlcScopeAsString);

         if (targetfamilyWasSet)
         {
            var oldLanguageLevel = iecplExpandoData.GetAttribute("BlockLanguageLevel");
            if (oldLanguageLevel != null)
            {
               // The target's language level is lower than the block's stored level, so a
               // corrigendum compile is needed.
               if (changeState == ChangeState.None && (int)tempTInfo.GetFeatureSet<IInternalFeatureSet>().GetTargetLanguageLevel() < (byte)((long)oldLanguageLevel))
                  changeState = ChangeState.Corrigendum;
            }
            else
            {
               var newLanguageLevel = isCodeBlock ? PlcLanguageLevel.LNG_FB : PlcLanguageLevel.LNG_DB;
               iecplExpandoData.SetAttribute("BlockLanguageLevel", (long)(uint)newLanguageLevel);
            }

            // Setting a different target family will force an URLib! Required for the public API.
            if (targetFamilyBeforeAdapt != null && changeState == ChangeState.None)
            {
               if (tempTInfo.VersionInfo?.PlcScopeAsString != targetFamilyBeforeAdapt)
               {
                  changeState = ChangeState.Corrigendum;
               }
            }

         }

         if (changeState == ChangeState.None)
         {
            if (targetfamilyWasSet)
            {
               // When the keys differ, a protected block cannot be recompiled. Its know-how
               // protection is marked out of date and it is flagged for make. An unprotected block
               // gets a corrigendum. Library user data types are skipped.
               if (!cpuKeysIdentical && !IsLibraryUDT(blockForAdaptation))
               {
                  if ((int)blockForAdaptation.GetCoreAttributes().Protection >= (int)ProtectionMode.Protected)
                  {
                     iecplExpandoData.SetAttribute("KHP_OutOfDate", true);
                     blockForAdaptation.SetMakeBlock(true);
                  }
                  else
                  {
                     changeState = ChangeState.Corrigendum;
                  }
               }
            }
            else if (blockForAdaptation.GetCoreAttributes().Protection == ProtectionMode.Protected &&
                     !tempTInfo.GetFeatureSet<IInternalFeatureSet>().IsSecuritySupported() &&
                     (openApiIecplObject?.LoadableBinary ?? blockForAdaptation.GetIECPLObject().LoadableBinary)?.IsBlockSecure == true)
            {
               iecplExpandoData.SetAttribute("KHP_OutOfDate", true);
               blockForAdaptation.SetMakeBlock(true);
            }
         }


         if (changeState == ChangeState.None && targetfamilyWasSet)
         {
            var iec = openApiIecplObject ?? blockForAdaptation.GetIECPLObject() as IBlock;
            if (iec is IBlock iecplBlock)
            {
               // precondition for compile
               if (!ManageCopyProtectionBase.IsDynamicBindingWithPasswordSupported(iec) && ManageCopyProtectionBase.IsLightWeightDynamicBindingSupported(iec) &&
                   ManageCopyProtectionBase.IsCopyProtectionPasswordDefined(iecplBlock))
               {
                  changeState = ChangeState.Corrigendum;
               }
               else if (ManageCopyProtectionBase.Check4Compile(iecplBlock))
               {
                  iec.BuildInfo.SetMakeBlock(false);
               }
            }
         }

         // A corrigendum also resets the offsets and removes binaries, except for library blocks
         // and global or instance data blocks.
         if (changeState != corrigendumCopyAndURLib)
         {
            whoHasBeenNotified.CompileArtifacts = changeState.ToCompileNeededFor();
            blockForAdaptation.SetMakeBlock(true);
            if ((changeState == ChangeState.Corrigendum) && !IsLibraryBlockOrIDB(blockForAdaptation))
            {
               ResetOffsets(blockForAdaptation, true);
            }
         }
      }

      /// <summary>
      /// Resets the offsets.
      /// </summary>
      /// <param name="targetObject">The target object.</param>
      private static void ResetOffsets(ICoreObject targetObject, bool removeBinary)
      {
         // The full make level is set before the reset. When binaries are kept, only the control
         // data is marked as needing compile.
         targetObject.SetMakeLevel(MakeLevel.All, true);
         targetObject.GetBlockInterfaceInternal().ResetOffsetsDuringCopy();

         if (!removeBinary)
         {
            targetObject.GetAttributeSet<IGeneralBlockSourceData>().CompileArtifacts = CompileNeededFor.ControlData;
         }
         SetStructureRootAttributeIsValid(targetObject, false);
      }


      internal static void SetStructureRootAttributeIsValid(ICoreObject coreObject, bool isValidStructureRoot)
      {
         var attrSet = coreObject.TryGetAttributeSet<IStructureRoot>();
         if (attrSet != null)
         {
            // Don't wait for save or sort, set the validation state immediately
            attrSet.IsValid = isValidStructureRoot;
         }
      }

      private static bool IsLibraryBlockOrIDB(ICoreObject block)
      {
         if (block == null)
            return false;
         if (block.IsLibElement())
            return true;

         IGeneralBlockSourceData generalBlockSourceData = block.GetAttributeSet<IGeneralBlockSourceData>(false);
         if (generalBlockSourceData == null)
            return false;

         switch (generalBlockSourceData.BlockType.ToBlockClass())
         {
            case BlockClass.DataType:
               IGeneralDataBlockSourceData dataBlockData = block.GetAttributeSet<IGeneralDataBlockSourceData>(false);
               if (dataBlockData == null)
                  break;
               DatablockType datablockType = dataBlockData.Type;
               if (datablockType == DatablockType.Instance ||
                   datablockType == DatablockType.GlobalNotOptimized ||
                   datablockType == DatablockType.GlobalOptimized)
               {
                  return true;
               }
               break;
            case BlockClass.OptionalDataType:
            case BlockClass.RetainData:
            case BlockClass.DiagnosticData:
               return true;
         }
         return false;
      }

      private static bool IsLibraryUDT(ICoreObject coreObject)
      {
         return (coreObject.IsExactTypeOf(UserTypeData.TypeId) && coreObject.IsLibElement());
      }

      /// <summary>
      /// Compares the two OMS CPU family keys of two blocks.
      /// </summary>
      /// <param name="plc1">The block/target 1.</param>
      /// <param name="plc2">The block/target 2</param>
      /// <returns>
      /// <c>true</c> if OMS CPU family keys are equal
      /// <c>false</c> if they are not equal 
      /// or if only one block is OMS protected.
      /// </returns>
      public static bool CompareOmsCpuFamilyKeys(ICoreObject plc1, ICoreObject plc2)
      {
         if (plc1 == null || plc2 == null)
            return false;

         IOmsKeyProvider keyProvider = plc1.TryLoadDlc<IOmsKeyProvider>("Siemens.Simatic.HwConfiguration.Basics.OmsKeyManager.OmsKeyProvider");
         if (keyProvider == null)
            throw new InvalidOperationException("missing DLC for OmsKeyProvider.");

         byte[] key1;
         OmsKeyType keyType1 = keyProvider.GetCpuKey(plc1, OmsKeyType.CpuFamilyKey, out key1);
         byte[] key2;
         OmsKeyType keyType2 = keyProvider.GetCpuKey(plc2, OmsKeyType.CpuFamilyKey, out key2);

         // When neither side has a family key, the two are treated as equal.
         if (keyType1 == OmsKeyType.CpuFamilyKey || keyType2 == OmsKeyType.CpuFamilyKey)
         {
            // CPU families are not equal
            if (keyType1 != keyType2)
            {
               VELVOTROInfo info1 = IecplUtilities.GetTargetInfo(plc1);
               VELVOTROInfo info2 = IecplUtilities.GetTargetInfo(plc2);

               // special case: handle V1 dependencies to updated VPLC
               // (VPLCs were added in Step 7 V13, behavior is undefined for migrated projects)
               if ((keyType1 == OmsKeyType.Vplc1Key) && info1.IsVPlc)
               {
                  return info2 != null && info2.PlcScope == PlcScope.Plc1500;
               }

               // special case: handle V1 to updated VPLC dependencies
               // (VPLCs were added in Step 7 V13, behavior is undefined for migrated projects)
               if ((keyType2 == OmsKeyType.Vplc1Key) && info2.IsVPlc)
               {
                  return info1 != null && (info1.PlcScope == PlcScope.Plc1500);
               }

               return false;
            }
            else
            {
               // check for key
               if ((key1 == null) || (key2 == null))
                  return false;

               if (key1.Length != key2.Length)
                  return false;

               for (int i = 0; i < key1.Length; i++)
               {
                  if (key1[i] != key2[i])
                     return false;
               }
               return true;
            }
         }

         return true;
      }

      /// <summary>
      /// Returns the block interface plus business object of a given block.
      /// </summary>
      /// <param name="block">The block.</param>
      /// <returns>The block interface plus bl object.</returns>
      public static IBLBlockInterfaceInternal GetBusinessLogicBlockInterfacePlus(ICoreObject block)
      {
         if (block == null)
         {
            return null;
         }
         return block.GetBusinessLogic<IBLBlockInterfaceInternal>("BlockInterface.Factory");
      }

      /// <summary>
      /// Adds the program unit related params to the given ICreateParams class.
      /// </summary>
      /// <param name="creationParams">Given ICreateParams class.</param>
      /// <param name="unit">program unit.</param>
      /// <param name="access">ProgramUnit access.</param>
      internal static void AddProgramUnitRelatedParams(this ICreateParams creationParams, ICoreObject unit,
         UnitElementAccess access = UnitElementAccess.FromCode)
      {
         UnitUtilities.AddProgramUnitRelatedParams(creationParams, unit, access);
      }

      /// <summary>
      /// Remaps timestamps in the respective fields of the argument in place, according to the 3.0 to 4.0 staging.
      /// </summary>
      public static bool RemapTimestamps(this PEDictionary<Type, PEDictionary<string, object>> initializer)
      {
         PEDictionary<string, object> timestamps = initializer.TryGetValue<Type, PEDictionary<string, object>>(typeof(ITimestampData));
         if (timestamps == null)
            return false;

         // Remap OffsetRelevantModified to the OffsetsValid field of IMakeData
         if (timestamps.ContainsKey("OffsetRelevantModified"))
         {
            PEDictionary<string, object> makedata = new PEDictionary<string, object> {{ "OffsetsValid", true }};
            // This throws if the initializer already holds an entry for IMakeData.
            initializer.Add(typeof(IMakeData), makedata);
         }

         return true;
      }

      /// <summary>
      /// Checks whether the Retentivity featureset is enabled during a project is opened
      /// </summary>
      public static bool IsRetentivityFeatureEnabled()
      {
         return FeatureSet.Current.IsEnabled("Simatic-Lang-Retentivity");
      }

      public static Version TransformXmlExportVersion(this string exportVersionString)
      {
         // The major and minor parts each pack two two-digit parts. For example, 1503.204 gives
         // 15.3.2.4. A string that is not a version throws.
         Version toTransform = new Version(exportVersionString);

         int classicMajorTransformed = toTransform.Major / 100;
         int classicMinorTransformed = toTransform.Major - ((toTransform.Major / 100) * 100);
         int extensionMajorTransformed = toTransform.Minor / 100;
         int extensionMinorTransformed = toTransform.Minor - ((toTransform.Minor / 100) * 100);

         return new Version(classicMajorTransformed, classicMinorTransformed, extensionMajorTransformed, extensionMinorTransformed);
      }

      #endregion Internal methods
   }
}

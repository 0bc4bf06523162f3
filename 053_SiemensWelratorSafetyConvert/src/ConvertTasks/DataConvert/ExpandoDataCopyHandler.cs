/*
 * Moves values held in loosely typed expando attributes into typed attribute sets during
 * conversion. For each mapping entry whose expando holds a value, the value is read, checked
 * against the type of the target property, written by reflection onto the property the mapping
 * names, and then the expando is set to null. The targets are the block-info object linked to an
 * F-block (created when missing), the failsafe info of the block's CPU, and the info set of each
 * runtime group. A type mismatch raises an ArgumentException in TryGetExpandoValue; each copy loop
 * catches it, stops the remaining entries of that set and reports false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Types;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert;
using Siemens.Welrator.Safety.Core.ToolkitBridge.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    public class ExpandoDataCopyHandler : IExpandoDataCopyHandler
    {
        #region Private members

        /// <summary>
        /// Expando attribute names used as mapping keys. Lookup is by exact string, so each must
        /// match the name under which the value was stored.
        /// </summary>
        private const string AttributeNameFhwsConvert = "FHWSConvert";


        private const string TransientMergeChangeProgramState =
            "TransientMergeChangeProgrammeState_CFFA6563-B520-40A1-B900-3DECEA3BFF9C";


        private const string TransientUpgradeProgramState =
            "TransientUpgradeProgrammeState_FAD72D01-F2A2-4A0D-AC7F-1D64175417D5";


        private const string CreatedByConsistentUploadState = "FailsafeCreatedByConsistentUpload";


        private const string LastUpgradeTimeStamp = "FailsafeLastUpgradeTimeStamp";


        private const string AttributeNameFConvertLogStatus = "FConvertLogStatus";


        private const string AttributeNameOverallSignatureAfterConvert = "OverallSignatureAfterConvert";


        private const string UsePersistedBSignatureDescriptorAttribute =
            "Siemens.Simatic.FPlus.FEngine.UsePersistedBSignatureDescriptor";


        private const string OriginalBlockNameExpandoAttribute =
            "Siemens.Simatic.Safety.OriginalBlockNameExpandoAttribute";


        private const string HiddenFromUser = "Siemens.Simatic.FPlus.FEngine.HiddenFromUser";


        private const string LibraryBlockComment = "Siemens.Simatic.Safety.LibraryBlockComment";
        private const string Functionalsignature64Expando = "FunctionalSignature64";

        private const string BufferlenforCrcCalculationExpando = "BufferLenForCrcCalculation";


        private const string KhpCompileTimeOfPlainExpandoAttributeName =
            "Siemens.Simatic.Safety.Tia.FOM.Supplements.FCodedLogicBlock.KhpCompileTimeOfPlain";


        private const string KhpStoreConsistentExpandoAttributeName =
            "Siemens.Simatic.Safety.Tia.FOM.Supplements.FPlainSourceBlock.KhpStoreConsistentExpandoAttributeName";


        private const string LocalDataByteSizeExpandoAttributeName =
            "Siemens.Simatic.Safety.Tia.FOM.Supplements.FPlainSourceBlock.LocalDataByteSizeExpandoAttributeName";


        private const string CompileSignature64 = "FailsafeCompileSignature64";

        private const string PreProcessorBlockNameExpandoAttributeName = "PreProcessorName";

        private const string PostProcessorBlockNameExpandoAttributeName = "PostProcessorName";

        private const string BlockMainRoleExpandoAttributeName = "FailsafeBlockMainRole";

        private const string BlockOriginExpandoAttributeName = "FailsafeBlockOrigin";

        private const string BlockGroupExpandoAttributeName = "FailsafeBlockGroup";

        private const string BlockNameExpandoAttributeName = "FailsafeBlockName";

        private const string SafetyTagDataTypeErrorReasonExpando =
            "Siemens.Automation.DomainServices.TagService.SafetyTagDataTypeErrorReason";

        private const string IsTypeLibElementWithCodedExpando =
            "Siemens.Simatic.Safety.Tia.FOM.CoreObjects.Technical.Cores.TypeLibraryConnection.IsTypeLibElementWithCodedExpando";

        private const string BSignaturePersistenceExpandoName = "BSignaturePersistence";

        #endregion


        #region Mappings

        /// <summary>
        /// Each mapping pairs an expando name (key) with the name of a public property on the
        /// target attribute set (value), resolved by reflection at copy time. A key absent from the
        /// source set is simply skipped.
        /// </summary>
        public static readonly Dictionary<string, string> ExpandoToFBlockInfoExtensionAttributeSetMapping =
            new Dictionary<string, string>
            {
                {AttributeNameFhwsConvert, "FailsafeHardwareSignatureConvert"},
                {Functionalsignature64Expando, Functionalsignature64Expando}
            };


        public static readonly Dictionary<string, string> ExpandoToCompileStorageAttributeSetMapping =
            new Dictionary<string, string>
            {
                { CompileSignature64, CompileSignature64},
                {KhpCompileTimeOfPlainExpandoAttributeName, "KhpCompileTimeOfPlain"},
                {KhpStoreConsistentExpandoAttributeName, "KhpStoreConsistent"},
                {LocalDataByteSizeExpandoAttributeName, "LocalDataByteSize"},
                {BSignaturePersistenceExpandoName, "BSignaturePersistence"},
                { UsePersistedBSignatureDescriptorAttribute, "UsePersistedBSignatureDescriptor" },
                {"CodedTreeStorage_3226530A_F116_4B19_B31B_3D7EFA35EAA9", "CodedTreeStorage"},
                {"FunctionalSignatureStorage_A1B451AF_76F6_4C04_A3F7_4868C1E1C6BD", "FunctionalSignatureStorage"},
                {"PlainTreeStorage_DED849A1-C72A-4CE9-99BE-0A96CCD1AD3A", "PlainTreeStorage"},
                {"Siemens.Simatic.Safety.Tia.FOM.FBlock.CompilerBlockVersion", "CompilerBlockVersion"}
            };


        public static readonly Dictionary<string, string> ExpandoToFBlockFingerprintAttributeSetMapping =
            new Dictionary<string, string>
            {
                {BlockMainRoleExpandoAttributeName, "BlockMainRole"},
                {BlockOriginExpandoAttributeName, "BlockOrigin"},
                {BlockGroupExpandoAttributeName, "BlockGroup"},
                {BlockNameExpandoAttributeName, "BlockNameType"}
            };

        public static readonly Dictionary<string, string> ExpandoToLibraryBlockInfoAttributeSetMapping =
            new Dictionary<string, string>
            {
                {
                    IsTypeLibElementWithCodedExpando,
                    "IsTypeLibElementWithCoded"
                }
            };
        
        /// <summary>
        /// Which attribute set type these entries are written into is chosen by the caller through
        /// the generic parameter of CopyExpandoToFBlockInfoAttributeSet.
        /// </summary>
        public static readonly Dictionary<string, string> ExpandoToFBlockInfoAttributeSetMapping =
            new Dictionary<string, string>
            {
                { BufferlenforCrcCalculationExpando, BufferlenforCrcCalculationExpando },         
                { OriginalBlockNameExpandoAttribute, "OriginalBlockName" },
                { HiddenFromUser, "IsHiddenFromUser" },
                { LibraryBlockComment, "LibraryBlockComment" },
                {
                    "Siemens.Simatic.Safety.Tia.FOM.FBlock.OldOriginalBlockNameLookupTable",
                    "OldOriginalBlockNameLookupTable"
                },
                {
                    "Siemens.Simatic.Safety.Tia.FOM.FBlock.OldBlockNameLookupTable",
                    "OldBlockNameLookupTable"
                },
                {"GlobalEvtaLinndCallTreeStorage_F9D8F727-0C2F-4006-91CD-8C69BCE43359", "GlobalEvtaLinndCallTreeStorage"}
            };

        /// <summary>
        /// Used directly by CopyExpandoToFailSafeInfo; the values are written onto the CPU's
        /// IFailsafeInfo set.
        /// </summary>
        public static readonly Dictionary<string, string> ExpandoToFailsafeInfoAttributeSetMapping =
            new Dictionary<string, string>
            {
                {TransientMergeChangeProgramState, "TransientMergeChangeProgramState"},
                {TransientUpgradeProgramState, "TransientUpgradeProgramState"},
                {CreatedByConsistentUploadState, CreatedByConsistentUploadState},
                {LastUpgradeTimeStamp, LastUpgradeTimeStamp},
                {AttributeNameFConvertLogStatus, AttributeNameFConvertLogStatus},
                {AttributeNameOverallSignatureAfterConvert, AttributeNameOverallSignatureAfterConvert},
                {SafetyTagDataTypeErrorReasonExpando, "SafetyTagDataTypeErrorReason"}
            };

        /// <summary>
        /// Used by CopyExpandoToRuntimegroupInfo. The keys are written as literals here and have
        /// the same text as the PreProcessor and PostProcessor name constants above.
        /// </summary>
        public static readonly Dictionary<string, string> ExpandoToRuntimeGroupInfoAttributeSetMapping =
            new Dictionary<string, string>
            {
                {"PreProcessorName", "PreProcessorFCName"},
                {"PostProcessorName", "PostProcessorFCName"}
            };

        #endregion

        /// <summary>
        /// Runs the copy twice into the same target set T, first from the block's
        /// ExpandoInformationData, then from the generic ICoreExpandoAttributes set of the block's
        /// core object. The &amp;= operator does not short-circuit, so the second pass runs even
        /// when the first fails, and the result is true only when both passes return true. If a key
        /// holds a value in both sources, the second pass's value ends up on the property.
        /// </summary>
        public bool CopyExpandoToFBlockInfoAttributeSet<T>(IFBlock fBlock,
            IDictionary<string, string> expandoToAttributeSetMapping) where T : class, IAttributeSet
        {
            if (fBlock == null) throw new ArgumentNullException(nameof(fBlock));
            if (expandoToAttributeSetMapping == null)
                throw new ArgumentNullException(nameof(expandoToAttributeSetMapping));

            bool copyResult = true;
            copyResult &= CopyExpandoToFBlockInfoAttributeSet<T>(fBlock,
                expandoToAttributeSetMapping, fBlock.ExpandoInformationData);
            copyResult &= CopyExpandoToFBlockInfoAttributeSet<T>(fBlock, expandoToAttributeSetMapping,
                fBlock.ExtractEncapsulatedCoreObject().GetGenericAttributeSet<ICoreExpandoAttributes>(true));
            return copyResult;
        }


        /// <summary>
        /// Copies one source set into T on the block-info object. Returns true when that object has
        /// no set of type T. Example: with ExpandoToFBlockFingerprintAttributeSetMapping and only
        /// FailsafeBlockGroup set, the filter keeps one entry, its value goes to the BlockGroup
        /// property, and FailsafeBlockGroup is then set to null.
        /// </summary>
        private bool CopyExpandoToFBlockInfoAttributeSet<T>(IFBlock fBlock,
            IDictionary<string, string> expandoToAttributeSetMapping, IGenericAttributeSet expandoAttributeSet)
            where T : class, IAttributeSet
        {
            bool methodResult = true;
            T targetAttributeSet = GetTargetAttributeSet<T>(fBlock);

            if (targetAttributeSet == null) return true;

            // Only expandos that currently hold a value are processed. ToList fixes this list
            // before the loop sets those same expandos to null.
            var expandosWithAttributeSet = expandoToAttributeSetMapping.Where(expando =>
                    (expandoAttributeSet.GetAttribute(expando.Key) != null))
                .ToList();

            // The try encloses the whole loop, so the first mismatch ends the rest of this set.
            // Entries handled before it keep their copied values and cleared expandos.
            try
            {
                foreach (KeyValuePair<string, string> expandoToAttributeSetName in expandosWithAttributeSet)
                {
                    var propertyName = expandoToAttributeSetName.Value;
                    var expandoName = expandoToAttributeSetName.Key;
                    // GetProperty finds a public property by exact name on the runtime type of the
                    // target set, so the mapping value must match that name.
                    var propertyInfo = targetAttributeSet.GetType().GetProperty(propertyName);
                    if (TryGetExpandoValue(expandoAttributeSet, expandoName, out var expandoValue, propertyInfo.PropertyType))
                    {
                        // ChangeType receives the target type that TryGetExpandoValue has already
                        // matched exactly against the value.
                        propertyInfo.SetValue(targetAttributeSet, System.Convert.ChangeType(expandoValue, propertyInfo.PropertyType), null);
                        // Clearing the expando turns the copy into a move. A later run finds
                        // nothing left and does not write the property again.
                        expandoAttributeSet.SetAttribute(expandoName, null);
                    }
                }
            }
            catch (ArgumentException)
            {
                methodResult = false;
            }

            return methodResult;
        }


        /// <summary>
        /// Performs the same move as the block-info copy, but reads only the block's
        /// ExpandoInformationData and writes the failsafe info of the block's CPU. The target
        /// belongs to the CPU rather than the block, so if several blocks of one CPU carry the same
        /// expando, the block copied last sets the value.
        /// </summary>
        public bool CopyExpandoToFailSafeInfo(IFBlock fBlock)
        {
            if (fBlock == null) throw new ArgumentNullException(nameof(fBlock));

            bool methodResult = true;
            var expandoAttributeSet = fBlock.ExpandoInformationData;

            // The ?. gives null when the CPU model has no failsafe info core. That case returns
            // true below without touching the expandos.
            var failsafeInfoAttriuteSet = fBlock.Cpu.CpuModel.FailsafeInfoCore?.GetAttributeSet<IFailsafeInfo>();

            if (failsafeInfoAttriuteSet == null) return true;

            var expandosWithAttributeSet = ExpandoToFailsafeInfoAttributeSetMapping.Where(expando =>
                    (expandoAttributeSet.GetAttribute(expando.Key) != null))
                .ToList();

            try
            {
                foreach (KeyValuePair<string, string> expandoToAttributeSetName in expandosWithAttributeSet)
                {
                    var propertyName = expandoToAttributeSetName.Value;
                    var expandoName = expandoToAttributeSetName.Key;
                    var propertyInfo = failsafeInfoAttriuteSet.GetType().GetProperty(propertyName);
                    if (TryGetExpandoValue(expandoAttributeSet, expandoName, out var expandoValue, propertyInfo.PropertyType))
                    {
                        propertyInfo.SetValue(failsafeInfoAttriuteSet, System.Convert.ChangeType(expandoValue, propertyInfo.PropertyType), null);
                        expandoAttributeSet.SetAttribute(expandoName, null);
                    }
                }
            }
            catch (ArgumentException)
            {
                methodResult = false;
            }

            return methodResult;
        }

        /// <summary>
        /// Runs the move for every runtime group of the CPU's failsafe program, reading each
        /// group's IRuntimegroupInfoExpando set and writing its IRuntimegroupInfo set. The try sits
        /// inside the group loop, so a mismatch in one group sets the result to false while later
        /// groups are still processed.
        /// </summary>
        public bool CopyExpandoToRuntimegroupInfo(IFCpu fCpu)
        {
            if (fCpu == null) throw new ArgumentNullException(nameof(fCpu));

            bool methodResult = true;
            foreach (IFRuntimegroup fRuntimegroup in fCpu.FailsafeProgram.Runtimegroups)
            {
                var expandoAttributeSet =
                    fRuntimegroup.ExtractEncapsulatedCoreObject()
                        .GetGenericAttributeSet<IRuntimegroupInfoExpando>(true);

                var runtimeGroupAttributeSet =
                    fRuntimegroup.ExtractEncapsulatedCoreObject().GetAttributeSet<IRuntimegroupInfo>();

                // A group that has no typed info set is skipped, and the remaining runtime groups
                // are still processed.
                if (runtimeGroupAttributeSet == null) continue;

                // Example: if a group has only PreProcessorName set, its value goes to
                // PreProcessorFCName and the expando is cleared, while PostProcessorFCName stays
                // unchanged.
                var expandosWithAttributeSet = ExpandoToRuntimeGroupInfoAttributeSetMapping.Where(expando =>
                    (expandoAttributeSet.GetAttribute(expando.Key) != null)).ToList();

                try
                {
                    foreach (KeyValuePair<string, string> expandoToAttributeSetName in expandosWithAttributeSet)
                    {
                        var propertyName = expandoToAttributeSetName.Value;
                        var expandoName = expandoToAttributeSetName.Key;
                        var propertyInfo = runtimeGroupAttributeSet.GetType().GetProperty(propertyName);
                        if (TryGetExpandoValue(expandoAttributeSet, expandoName, out var expandoValue, propertyInfo.PropertyType))
                        {
                            propertyInfo.SetValue(runtimeGroupAttributeSet, System.Convert.ChangeType(expandoValue, propertyInfo.PropertyType), null);
                            expandoAttributeSet.SetAttribute(expandoName, null);
                        }
                    }
                }
                catch (ArgumentException)
                {
                    methodResult = false;
                }
            }

            return methodResult;
        }

        /// <summary>
        /// Returns the attribute set from the block information
        /// object, which is created first if it does not exist yet.
        /// </summary>
        private T GetTargetAttributeSet<T>(IFBlock fBlock) where T : class, IAttributeSet
        {
            // Creating the block info when the relation is missing lets GetLinkedObject below find
            // an object. As a result, every copy into a block leaves it with a linked block-info
            // object, even when nothing is copied.
            ICoreObject fBlockCO = fBlock.ExtractEncapsulatedCoreObject();
            if (!fBlockCO.HasLinkedObject(
                FBlockInfo.InRelations.GeneralBlockSourceDataToBlockInfo))
                FBlockInfo.CreateInstance(fBlockCO.Context, fBlockCO);

            return fBlockCO.GetLinkedObject(
                    FBlockInfo.InRelations.GeneralBlockSourceDataToBlockInfo)
                .GetAttributeSet<T>();
        }

        /// <summary>
        /// Reads the expando and returns true when it holds a value; a null set or an unset expando
        /// gives false with value null. The check compares exact runtime types, so a value of a
        /// derived type or of another numeric type (for example an int for a long property) throws
        /// the ArgumentException that the callers catch.
        /// </summary>
        private bool TryGetExpandoValue(IGenericAttributeSet expandoAttributeSet, string expandoName, out object value,
            Type valueType)
        {
            value = expandoAttributeSet?.GetAttribute(expandoName);

            // Special case string vs CoreXmlBlob: If the expando is a string and the target is a CoreXmlBlob,
            // we can convert it into a CoreXmlBlob (due to ODB all considered data might be read from the database as a string).
            // This specific case is needed because the upgradeHandling will cause issues by using non-specified data values on runtime object classes.
            if (value is string stringValue && valueType == typeof(CoreXmlBlob))
            {
                value = new CoreXmlBlob(stringValue);
            }

            // This check runs after the string-to-CoreXmlBlob wrap, so a string stored for a
            // CoreXmlBlob property passes it.
            if (value != null && !value.GetType().Equals(valueType))
                throw new ArgumentException($"The value type {value.GetType()} is not same as expected {valueType}!", nameof(value));


            return (value != null);
        }

    }

}

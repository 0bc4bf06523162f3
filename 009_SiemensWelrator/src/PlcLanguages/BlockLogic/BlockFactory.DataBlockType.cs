/*
 * Builds array data blocks and works out what kind of data block is being created, both from a
 * loosely typed init-data dictionary. CreateArrayDataBlock parses an XML interface string, picks a
 * Datatype attribute, pulls the bounds and element type out of it with a regex and passes them to
 * CreateArrayDB. GetDataBlockType fills its type, BlockId and guid outputs in stages, with each
 * later key rebuilding the BlockId from the values set so far, and then optionally checks that the
 * combination is consistent. The helpers below it inspect the referenced block to reject
 * unsupported instance targets or map a code block to FBData or FCData. Several checks apply only
 * in external application mode outside migration mode, as read from EngineeringState.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Platform;
using Siemens.Automation.ObjectFrame.Platform.Types;
using Siemens.Automation.Utilities.TIA.Communication;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.BlockHandling.DOL.BlockLogic.Exceptions;
using Siemens.Welrator.Lang.Load;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Openness.BlockProvider;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.IPI.TypeAccess.DataTypes;
using Siemens.Welrator.Lang.Types.IPI.TypeAccess.Instruction;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.BlockLogic.Serializer;
using Siemens.Welrator.PlcLanguages.BlockLogic.TIA.ResourceHandling.Internal;
using Siemens.Welrator.PlcLanguages.IPI.TypeAccess.Instruction.Internal;
using Siemens.Welrator.PlcLanguages.Resources;
using Siemens.Welrator.PlcLanguages.Utilities.ExceptionManager;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal partial class BlockFactory : IBlockLookupLegacy, IBlockEventsLegacy, IObjectChangedHook, ICoreHook,
        IDeletingHook, IDeleteHook, ICommandTarget, IBusinessLogicObjectFactory, IDlc, IBlockServiceInternal,
        IBlockService, IBlockFactoryLegacy, ICopyHook, ICanCopyHook, IMoveHook, ICanMoveHook, ICheckRepairHook,
        IIecplObjectReleaseState
    {
        /// <summary>
        /// Throws the InterfaceError UserException when the interface key is missing or its value
        /// is null, empty or not a string, because the "as" cast yields null for a non-string
        /// value.
        /// </summary>
        private IDataBlock CreateArrayDataBlock(Dictionary<string, object> initData,
            BlockCreateParams blockCreateParams)
        {
            IDataBlock dataBlock;
            object oInterface;
            if (initData.TryGetValue("PlcLanguages.BlockLogic.Block.EomXmlInterface", out oInterface))
            {
                string sInterface = oInterface as string;
                if (string.IsNullOrEmpty(sInterface))
                {
                    throw new UserException("FeedbackOpenness",
                        "Openness_FeedBack_InterfaceError");
                }

                string sDataType = null;
                var xmlReaderSettings = SecureXmlExtensions.CreateStandardXmlReaderSettings();
                var xmlReader = System.Xml.XmlReader.Create(new StringReader(sInterface), xmlReaderSettings);
                System.Xml.XPath.XPathDocument xPathDoc;
                // A parse failure becomes the user-facing InterfaceError only in external
                // application mode outside migration mode; otherwise the bare throw rethrows the
                // original exception with its stack intact.
                try
                {
                    xPathDoc = new System.Xml.XPath.XPathDocument(xmlReader);
                }
                catch
                {
                    if (!EngineeringState.MigrationMode && EngineeringState.ExternalApplicationMode)
                    {
                        throw new UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_InterfaceError");
                    }
                    throw;
                }

                // The expression selects every Datatype attribute anywhere in the document, in
                // document order, not only those on the root element.
                System.Xml.XPath.XPathNodeIterator iter = xPathDoc.CreateNavigator().Select("//@Datatype");
                if (OpnsSystemExportImportHelper.IsSystemExportImportExe(WorkingContext))
                {
                    // Advances until a value starts with "Array[" (a case-sensitive test, unlike
                    // the regex below) or the attributes run out. With "Int" then "Array[0..3] of
                    // Int", the second is taken. With only "Int" and "Bool", the loop ends holding
                    // "Bool", which then fails the regex.
                    while (sDataType == null || !sDataType.StartsWith("Array["))
                    {
                        if (iter.MoveNext())
                        {
                            sDataType = iter.Current.Value;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Outside that tool only the first Datatype attribute is used, whatever its
                    // value.
                    if (iter.MoveNext())
                    {
                        sDataType = iter.Current.Value;
                    }
                }

                if (string.IsNullOrEmpty(sDataType))
                {
                    throw new UserException("FeedbackOpenness",
                        "Openness_FeedBack_ArrayDBDatatypeError");
                }

                // Example: "Array[0..9] of Int" gives below "0", upper "9" and type "Int". Only
                // unsigned digits match, so a negative bound such as "Array[-1..5] of Int" does
                // not match at all. Each \s? allows at most one whitespace character, and a
                // literal single space must follow "of".
                Regex regex = new Regex(@"^array\s?\[(?<below>\d+)\s?\.\.\s?(?<upper>\d+)\]\s?of (?<type>.+)$",
                    RegexOptions.IgnoreCase);
                Match match = regex.Match(sDataType);
                int nBelow;
                int nUpper;
                // On a failed match the groups return empty strings, so a non-matching string is
                // reported as an index range error, because the bounds are checked before the
                // type.
                string sType = match.Groups[@"type"].ToString();
                string sBelow = match.Groups[@"below"].ToString();
                string sUpper = match.Groups[@"upper"].ToString();
                // int.TryParse also fails on a digit run that overflows int, such as
                // "99999999999", which gives the same error. Nothing here requires the lower bound
                // to be at most the upper bound.
                if ((string.IsNullOrEmpty(sBelow)) || !int.TryParse(sBelow, out nBelow))
                {
                    throw new UserException("FeedbackOpenness",
                        "Openness_FeedBack_ArrayDBIndexRangeError");
                }

                if ((string.IsNullOrEmpty(sUpper)) || !int.TryParse(sUpper, out nUpper))
                {
                    throw new UserException("FeedbackOpenness",
                        "Openness_FeedBack_ArrayDBIndexRangeError");
                }

                if (string.IsNullOrEmpty(sType))
                {
                    throw new UserException("FeedbackOpenness",
                        "Openness_FeedBack_ArrayDBDatatypeError");
                }

                // InternalData is optional, but when present the direct cast throws
                // InvalidCastException if the entry holds any other type.
                InternalData internalData = null;
                if (initData.ContainsKey("InternalData"))
                {
                    internalData = (InternalData)initData["InternalData"];
                }


                ArrayDBCreateParams arrayDBCreateParams =
                    new ArrayDBCreateParams(sType, nBelow, nUpper, false, internalData);
                dataBlock = CreateArrayDB(blockCreateParams, arrayDBCreateParams);
            }
            else
            {
                throw new UserException("FeedbackOpenness",
                    "Openness_FeedBack_InterfaceError");
            }

            return dataBlock;
        }

        /// <summary>
        /// Masks ActiveMode down to the RoundTrip, Import and Export bits and returns true only
        /// when that masked value equals ExternalSourceSync exactly; all other bits of ActiveMode
        /// are ignored.
        /// </summary>
        private bool IsOpnsCreateActionMode()
        {
            return (EngineeringState.ActiveMode &
                    (Automation.Openness.State.EngineeringMode.RoundTrip |
                     Automation.Openness.State.EngineeringMode.Import |
                     Automation.Openness.State.EngineeringMode.Export)) ==
                   Automation.Openness.State.EngineeringMode.ExternalSourceSync;
        }

        /// <summary>
        /// Resolves the data block type and the referenced block's class, number and name from init
        /// data. It may replace ofBlock with the block that the Openness instance name refers to.
        /// When throwException is true it validates the result, except for Other and SDT, or when a
        /// name was supplied.
        /// </summary>
        private void GetDataBlockType(
            Dictionary<string, object> initData,
            ICoreObject parent,
            ref ICoreObject ofBlock,
            out DatablockType datablockType,
            out BlockId blockId,
            out string typeVersionGuid,
            out string typeLibraryObjectGuid,
            bool throwException
            )
        {
            // Defaults: type value 0, block class 0, number int.MaxValue and an empty name. If no
            // key changes the number and no name is set, the final range check rejects
            // int.MaxValue whenever validation runs.
            datablockType = 0;
            blockId = new BlockId(0, int.MaxValue, string.Empty);
            typeLibraryObjectGuid = null;
            typeVersionGuid = null;
            object o;
            // The explicit Type key wins through short-circuit evaluation; DBSubtype is read only
            // when Type is absent and the code is in external application mode outside migration
            // mode.
            if (initData.TryGetValue("PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.Type", out o) ||
                (EngineeringState.ExternalApplicationMode && !EngineeringState.MigrationMode &&
                 initData.TryGetValue("DBSubtype", out o)))
            {
                if (o is string)
                {
                    // With a string, Enum.IsDefined matches a member name exactly,
                    // case-sensitively, so only an exact name reaches Enum.Parse.
                    if (Enum.IsDefined(typeof(DatablockType), o))
                    {
                        datablockType = (DatablockType)Enum.Parse(typeof(DatablockType), (string)o);
                    }
                    else if ((EngineeringState.ExternalApplicationMode && !EngineeringState.MigrationMode) &&
                             o.Equals("InstanceDB"))
                    {
                        // "InstanceDB" is not parsed as a member, so the type is derived from the
                        // block that the instance type name refers to; only the key's presence is
                        // tested at this point.
                        if (initData.TryGetValue("PlcLanguages.BlockLogic.DataBlock.InstanceTypeName", out o))
                        {
                            ofBlock = GetOfBlockForOpns(parent, initData, 0);
                            if (IsOpnsCreateActionMode())
                            {
                                CheckIfInstanceDbCreationPossibleForGivenBlock(ofBlock);
                            }

                            // The block kinds are tested in this order and the first match wins;
                            // an object matching none of them causes a BlockLogicException.
                            if (ofBlock.IsTypeOf(FunctionBlockTemplateData.FullName))
                            {
                                datablockType = DatablockType.FBInstance;
                            }
                            else if (ofBlock.IsTypeOf(SystemDatatypeData.FullName))
                            {
                                datablockType = DatablockType.SDTInstance;
                            }
                            else if (ofBlock.IsTypeOf(CodeBlockData.FullName))
                            {
                                // This may set ofBlock to null and the type to 0, which clears the
                                // caller's reference too because ofBlock is passed by ref.
                                GetDataBlockTypeForCodeBlockData(ref ofBlock, out datablockType);
                            }
                            else if (ofBlock.GetObjectType().IsTypeOf(UserTypeData.FullName))
                            {
                                datablockType = DatablockType.GlobalUDTData;
                            }
                            else
                            {
                                throw new BlockLogicException(@"ObjectType: " + ofBlock.GetObjectType() +
                                                              @"is unknown!");
                            }
                        }
                        else
                        {
                            throw new UserException("FeedbackOpenness",
                                "Openness_FeedBack_MissingInstanceOfNameTag");
                        }
                    }
                }
                else if (o is DatablockType)
                {
                    // A boxed DatablockType is taken as is; any other value type leaves the type
                    // at 0.
                    datablockType = (DatablockType)o;
                }

                // Only real instance types read reference details here. Other, SDT and the
                // unresolved value 0 go to the else branch, which rejects a non-empty instance
                // name.
                if (datablockType != DatablockType.Other && (int)datablockType != 0 &&
                    datablockType != DatablockType.SDT)
                {
                    if (initData.TryGetValue("PlcLanguages.BlockLogic.DataBlock.InstanceTypeName", out o))
                    {
                        if (o is string)
                        {
                            // Keeps the current class and number and replaces only the name.
                            blockId = new BlockId((blockId == null) ? 0 : blockId.BlockClass,
                                (blockId == null) ? 0 : blockId.Number, (string)o);
                        }

                        // Outside migration mode a null or empty instance name is rejected after
                        // it has been stored.
                        if (!EngineeringState.MigrationMode && string.IsNullOrEmpty((string)o))
                        {
                            throw new UserException("FeedbackOpenness",
                                "Openness_FeedBack_MissingInstanceOfNameValue");
                        }
                    }
                    else if ((!EngineeringState.MigrationMode) && (datablockType == DatablockType.SDTInstance))
                    {
                        throw new UserException("FeedbackOpenness",
                            "Openness_FeedBack_MissingInstanceOfNameTag");
                    }

                    if (initData.TryGetValue("TypeVersionGuid", out o))
                    {
                        typeVersionGuid = (string)o;
                    }

                    if (initData.TryGetValue("TypeTypeGuid", out o))
                    {
                        typeLibraryObjectGuid = (string)o;
                    }

                    // A string number is parsed, and an unparsable one becomes 0, so "12" gives 12
                    // while "x12" gives 0. A boxed int is used directly, and values of any other
                    // type leave the number unchanged.
                    if (initData.TryGetValue("PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfNumber", out o))
                    {
                        if (o is string)
                        {
                            if (int.TryParse((string)o, out int value))
                            {
                                blockId = new BlockId((blockId == null) ? 0 : blockId.BlockClass, value,
                                    blockId == null ? null : blockId.Name);
                            }
                            else
                            {
                                blockId = new BlockId((blockId == null) ? 0 : blockId.BlockClass, 0,
                                    blockId == null ? null : blockId.Name);
                            }
                        }
                        else if (o is int)
                        {
                            blockId = new BlockId((blockId == null) ? 0 : blockId.BlockClass, (int)o,
                                blockId == null ? null : blockId.Name);
                        }
                    }

                    // A string must name a BlockClass member exactly or it is ignored; a
                    // non-string value is cast to BlockClass.
                    if (initData.TryGetValue("PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType", out o))
                    {
                        if (o is string)
                        {
                            if (Enum.IsDefined(typeof(BlockClass), o))
                            {
                                BlockClass blockClass = (BlockClass)Enum.Parse(typeof(BlockClass), (string)o);
                                blockId = new BlockId(blockClass, (blockId == null) ? 0 : blockId.Number,
                                    blockId == null ? null : blockId.Name);
                            }
                        }
                        else if (Enum.IsDefined(typeof(BlockClass), (BlockClass)o) || o is int)
                        {
                            blockId = new BlockId((BlockClass)o, (blockId == null) ? 0 : blockId.Number,
                                blockId == null ? null : blockId.Name);
                        }
                    }
                }
                else
                {
                    if (initData.TryGetValue("PlcLanguages.BlockLogic.DataBlock.InstanceTypeName", out o))
                    {
                        if (o is string && !string.IsNullOrEmpty((string)o))
                        {
                            throw new UserException("FeedbackOpenness",
                                "Openness_Fbk_Invalid_Attribute_Value",
                                new MultilingualText[] { (MultilingualText)"InstanceOfName", (MultilingualText)(string)o });
                        }
                    }
                }
            }

            // Validation is skipped when the caller passes throwException false and always for
            // Other and SDT.
            if (!throwException || datablockType == DatablockType.Other ||
                datablockType == DatablockType.SDT)
            {
                return;
            }

            // A supplied name ends validation early, so a named reference is accepted without
            // checks on its class or number range.
            if (!string.IsNullOrEmpty(blockId.Name))
            {
                return;
            }

            // Each instance type requires a matching block class: FCData needs Function, FBData
            // needs FunctionBlock, and GlobalUDTData needs Datablock. SDTInstance instead compares
            // the class numerically with its own DatablockType value.
            if (datablockType == DatablockType.FCData && blockId.BlockClass != BlockClass.Function)
            {
                throw new ArgumentException("Instance type '" + datablockType +
                                            "' and block type '" + blockId.BlockClass +
                                            "' are not valid initial values");
            }

            if (datablockType == DatablockType.FBData && blockId.BlockClass != BlockClass.FunctionBlock)
            {
                throw new ArgumentException("Instance type '" + datablockType +
                                            "' and block type '" + blockId.BlockClass +
                                            "' are not valid initial values");
            }

            if (datablockType == DatablockType.GlobalUDTData && blockId.BlockClass != BlockClass.Datablock)
            {
                throw new ArgumentException("Instance type '" + datablockType +
                                            "' and block type '" + blockId.BlockClass +
                                            "' are not valid initial values");
            }

            if (datablockType == DatablockType.SDTInstance && (int)blockId.BlockClass != (int)DatablockType.SDTInstance)
            {
                throw new ArgumentException("Instance type '" + datablockType +
                                            "' and block type '" + blockId.BlockClass +
                                            "' are not valid initial values");
            }

            // The number must lie in 0 to 65535 inclusive, so 65536 throws, and so does the
            // default int.MaxValue.
            if (blockId.Number < 0 || blockId.Number > ushort.MaxValue)
                throw new ArgumentException("Invalid number '" + blockId.Number + "'for instance type");
        }

        /// <summary>
        /// Runs the block type test first, then the protection test, so a block failing both
        /// reports the unsupported-block message.
        /// </summary>
        private void CheckIfInstanceDbCreationPossibleForGivenBlock(ICoreObject ofBlock)
        {
            var generalBlockSourceData = ofBlock.GetAttributeSet<IGeneralBlockSourceData>();
            if (IsBlockTypeInvalid(generalBlockSourceData.BlockType))
            {
                throw new DataBlockCreationNotAllowedException("FeedbackOpenness",
                    "Openness_Fbk_CreateActionNotSupportedForUnsupportedBlocks",
                    new MultilingualText[] { (MultilingualText)ofBlock.GetName() });
            }

            ProgrammingLanguage programmingLanguage = generalBlockSourceData.BlockLanguage;
            if (IsGivenBlockAutoGenerated(programmingLanguage, ofBlock))
            {
                throw new DataBlockCreationNotAllowedException("FeedbackOpenness",
                    "Openness_Fbk_CreateActionNotSupportedSystemDataBlock",
                    new MultilingualText[] { (MultilingualText)ofBlock.GetName() });
            }
        }

        /// <summary>
        /// Returns true for every block type except FB and FC.
        /// </summary>
        private bool IsBlockTypeInvalid(BlockType blockType)
        {
            return blockType != BlockType.FB && blockType != BlockType.FC;
        }

        private bool IsGivenBlockAutoGenerated(ProgrammingLanguage programmingLanguage, ICoreObject ofBlock)
        {
            // The result depends only on whether the block's business-logic object has
            // ProtectionLevel ActiveIsolation; the cast throws if GetBlockBL returns something
            // other than an IecplObjectBase.
            return ((IecplObjectBase)IecplUtilities.GetBlockBL(ofBlock)).ProtectionLevel == ProtectionLevel.ActiveIsolation;
        }

        /// <summary>
        /// Maps FB to FBData and FC to FCData. For any other block type,
        /// IgnoreMissingReferencedObject chooses between assuming FBData and clearing both ofBlock
        /// and the type to 0.
        /// </summary>
        private static void GetDataBlockTypeForCodeBlockData(ref ICoreObject ofBlock, out DatablockType datablockType)
        {
            var generalBlockSourceData = ofBlock.GetAttributeSet<IGeneralBlockSourceData>();
            if (generalBlockSourceData.BlockType == BlockType.FB)
            {
                datablockType = DatablockType.FBData;
            }
            else if (generalBlockSourceData.BlockType == BlockType.FC)
            {
                datablockType = DatablockType.FCData;
            }
            else
            {
                // When the flag is set, a block that is neither FB nor FC is still treated as an
                // FB instance and keeps its reference.
                if (IgnoreMissingReferencedObject)
                {
                    datablockType = DatablockType.FBData;
                }
                else
                {
                    ofBlock = null;
                    datablockType = 0;
                }
            }
        }
    }
}

/*
 * Static helpers for the ident manager. They find blocks and data types, work out member offsets
 * and check indices, and convert between structure paths, access objects and block interface
 * access paths. They also check constants and addresses against PLC limits and store literal
 * constants as XML. Apart from two static read-only values, they keep no state of their own and
 * work only on their arguments. In a typical lookup, ConvertPathElementToAccessPath or
 * AccessObjects2AccessPath turns index ident ref ids into integers, writing Int32.MinValue
 * wherever no usable constant exists and recording constant Int32.MinValue positions in
 * IndicesToCheck. BlockInterfaceLookup then resolves the path and uses HasValidMemberIndices to
 * reject members that lack the placeholder at those positions. The offset and index checks report
 * problems by clearing IdentValid and adding specific IdentStates flags, which CleanUpIdentState
 * can later reduce to a single verdict.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Process.Threading;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.CommonTypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.ValueParser;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.XRef;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.Target.Context;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Tags.LegacySupport;
using Siemens.Welrator.Lang.Types.DOLExternal.BlobHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Archiving;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Blockorganisation;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.LegacyAdapters;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.XmlUtilities;
using JetBrains.Annotations;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using FormatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags;
using AccessPath = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath;
using AccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;
using TemplateParameter = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;
using OperandWidth = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth;
using OperandRange = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange;
using ParentSpecificStatement = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ParentSpecificStatement;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using XmlConvert = Siemens.Welrator.PlcLanguages.XmlUtilities.XmlConvert;
using static Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IdentManagerStaticHelper;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Utilities
{
    /// <summary>
    /// Internal helpers for IdentManager.
    /// </summary>
    internal static class IdentManagerInternalHelper
    {
        #region Fields
        /// <summary>
        /// Maps both the interface and the concrete class of each ident kind to its business logic
        /// enum value, and IdentType2IdentBL reads it. Keys are exact Type objects and no
        /// inheritance walk happens, so a subclass of a listed class is not found unless it has its
        /// own entry. For example, CBBlock and MTHBlock appear only as concrete classes, so a
        /// lookup by a derived type fails even though its base class is listed.
        /// </summary>
        private static readonly IDictionary<Type, IdentBusinessLogics> IdentType_To_IdentBusinessLogic =
            new Dictionary<Type, IdentBusinessLogics>
                {
                    {typeof (IIdent), IdentBusinessLogics.Ident},
                    {typeof (IFBBlock), IdentBusinessLogics.FBBlock},
                    {typeof (IFCBlock), IdentBusinessLogics.FCBlock},
                    {typeof (IOBBlock), IdentBusinessLogics.OBBlock},
                    {typeof (IDBBlock), IdentBusinessLogics.DBBlock},
                    {typeof (IDepDBBlock), IdentBusinessLogics.DepDBBlock},
                    {typeof (IAufDBBlock), IdentBusinessLogics.AufDBBlock},
                    {typeof (IDataTypeBlock), IdentBusinessLogics.DataTypeBlock},
                    {typeof (IFBTBlock), IdentBusinessLogics.FBTBlock},
                    {typeof (FBTBlock), IdentBusinessLogics.FBTBlock},
                    {typeof (ISimaticStorage), IdentBusinessLogics.SimaticStorage},
                    {typeof (IInterfaceAccess), IdentBusinessLogics.InterfaceAccess},
                    {typeof (IMultInstAccess), IdentBusinessLogics.MultInstAccess},
                    {typeof (IGlobalAccess), IdentBusinessLogics.GlobalAccess},
                    {typeof (IDataTypeAccess), IdentBusinessLogics.DataTypeAccess},
                    {typeof (IIndirectDBAccess), IdentBusinessLogics.IndirectDBAccess},
                    {typeof (ISimpleAccess), IdentBusinessLogics.SimpleAccess},
                    {typeof (IStructuredTagAccess), IdentBusinessLogics.StructuredTagAccess},
                    {typeof (IConstant), IdentBusinessLogics.Constant},
                    {typeof (IAddress), IdentBusinessLogics.Address},
                    {typeof (ILocalConstant), IdentBusinessLogics.LocalConstant},
                    {typeof (ILiteralConstant), IdentBusinessLogics.LiteralConstant},
                    {typeof (IGlobalConstant), IdentBusinessLogics.GlobalConstant},
                    {typeof (IAlarm), IdentBusinessLogics.Alarm},
                    {typeof (IInstruction), IdentBusinessLogics.Instruction},
                    {typeof (IBlockInterfaceInfo), IdentBusinessLogics.BlockInterfaceInfo},
                    {typeof (ILabel), IdentBusinessLogics.Label},
                    {typeof (Ident), IdentBusinessLogics.Ident},
                    {typeof (FBBlock), IdentBusinessLogics.FBBlock},
                    {typeof (CBBlock), IdentBusinessLogics.CBBlock},
                    {typeof (FCBlock), IdentBusinessLogics.FCBlock},
                    {typeof (MTHBlock), IdentBusinessLogics.MTHBlock},
                    {typeof (OBBlock), IdentBusinessLogics.OBBlock},
                    {typeof (DBBlock), IdentBusinessLogics.DBBlock},
                    {typeof (DepDBBlock), IdentBusinessLogics.DepDBBlock},
                    {typeof (AufDBBlock), IdentBusinessLogics.AufDBBlock},
                    {typeof (DataTypeBlock), IdentBusinessLogics.DataTypeBlock},
                    {typeof (SimaticStorage), IdentBusinessLogics.SimaticStorage},
                    {typeof (InterfaceAccess), IdentBusinessLogics.InterfaceAccess},
                    {typeof (MultInstAccess), IdentBusinessLogics.MultInstAccess},
                    {typeof (GlobalAccess), IdentBusinessLogics.GlobalAccess},
                    {typeof (DataTypeAccess), IdentBusinessLogics.DataTypeAccess},
                    {typeof (IndirectDBAccess), IdentBusinessLogics.IndirectDBAccess},
                    {typeof (SimpleAccess), IdentBusinessLogics.SimpleAccess},
                    {typeof (StructuredTagAccess), IdentBusinessLogics.StructuredTagAccess},
                    {typeof (Constant), IdentBusinessLogics.Constant},
                    {typeof (Address), IdentBusinessLogics.Address},
                    {typeof (LocalConstant), IdentBusinessLogics.LocalConstant},
                    {typeof (GlobalConstant), IdentBusinessLogics.GlobalConstant},
                    {typeof (Alarm), IdentBusinessLogics.Alarm},
                    {typeof (LiteralConstant), IdentBusinessLogics.LiteralConstant},
                    {typeof (Instruction), IdentBusinessLogics.Instruction},
                    {typeof (BlockInterfaceInfo), IdentBusinessLogics.BlockInterfaceInfo},
                    {typeof (Label), IdentBusinessLogics.Label},
                    {typeof (IExpression), IdentBusinessLogics.Expression},
                    {typeof (IThisBlock), IdentBusinessLogics.ThisBlock},
                    {typeof (ThisBlock), IdentBusinessLogics.ThisBlock},
                    {typeof (Expression), IdentBusinessLogics.Expression},
                    {typeof (DirectType), IdentBusinessLogics.DirectType},
                    {typeof (IDirectType), IdentBusinessLogics.DirectType},
                    {typeof (NamedValueIdent), IdentBusinessLogics.NamedValue},
                    {typeof (INamedValueIdent), IdentBusinessLogics.NamedValue},
                    {typeof (NamedValueTypeIdent), IdentBusinessLogics.NamedValueType},
                    {typeof (INamedValueTypeIdent), IdentBusinessLogics.NamedValueType}
                };
        #endregion Fields

        #region InternalType
        /// <summary>
        /// Holds a literal constant in one of three stored forms chosen from its type class: a
        /// 64-bit number, a binary blob, or encoded string bytes with two flags. It can be written
        /// to and read from an XML element, and converted to and from IInitInfo, so a constant can
        /// be rebuilt without parsing its display text again.
        /// </summary>
        internal struct CodeLiteralConstant
        {
            /// <summary>
            /// Undef is declared first, so it is the enum's default value. Both WriteToStorage and
            /// ReadFromStorage throw NotImplementedException for it.
            /// </summary>
            internal enum StoredAs
            {
                Undef,
                String,
                Number,
                Binary
            }
            /// <summary>
            /// Never assigned, so it holds the default struct value with every field zero or null.
            /// FromIInitInfo returns it when no init info is given.
            /// </summary>
            public static readonly CodeLiteralConstant NullCodeLiteralConstant;

            private readonly TypeClass m_Type;
            private readonly StoredAs m_StoredAs;
            private readonly long m_LongValue;
            private readonly CoreBlob m_Binary;
            private readonly string m_StringValue;
            /// <summary>
            /// The encoded string bytes for String-stored constants. Unlike the readonly fields,
            /// this and the two flags below can be set after construction through
            /// SetAdditionalStringInformation, and they stay null and false until then.
            /// </summary>
            private byte[] m_StringValIncludingMaxTazLength;
            private bool m_HasInvalidChar;
            private bool m_StrEncodingFailed;

            /// <summary>
            /// Chooses the stored form from the type class. Date-and-time, pointer, Any, DTL and
            /// ConstAny go into a blob, the four character and string types go into bytes, and
            /// everything else, including undefined or invalid types, counts as a number. It never
            /// returns Undef.
            /// </summary>
            internal static StoredAs StorageTypeOfOperandType(TypeClass ot)
            {
                switch (ot)
                {
                    case TypeClass.TypeDateAndTime:
                    case TypeClass.TypePointer:
                    case TypeClass.TypeAny:
                    case TypeClass.TypeDtl:
                    case TypeClass.ConstAny:
                        return StoredAs.Binary;

                    case TypeClass.TypeChar:
                    case TypeClass.TypeString:
                    case TypeClass.TypeWChar:
                    case TypeClass.TypeWString:
                        return StoredAs.String;

                    default:
                        return StoredAs.Number;
                }
            }

            #region Properties
            public long LongValue
            {
                get { return m_LongValue; }
            }

            public CoreBlob Binary
            {
                get { return m_Binary; }
            }

            public string StringValue
            {
                get { return m_StringValue; }
            }

            /// <summary>
            /// Computed once in the constructor from the type, so it always matches
            /// StorageTypeOfOperandType(Type).
            /// </summary>
            private StoredAs StoredAsValue
            {
                get { return m_StoredAs; }
            }

            public TypeClass Type
            {
                get { return m_Type; }
            }
            #endregion
            #region ctor
            /// <summary>
            /// Private, so instances come only from FromIInitInfo and ReadFromStorage. The stored
            /// form is derived from the type rather than passed in, and the string extras start
            /// cleared so that a String-stored value needs a later SetAdditionalStringInformation
            /// call.
            /// </summary>
            CodeLiteralConstant(
                long longValue,
                CoreBlob binaryValue,
                string stringValue,
                TypeClass type)
            {
                m_LongValue = longValue;
                m_StringValue = stringValue;
                m_Binary = binaryValue;
                m_Type = type;
                m_StringValIncludingMaxTazLength = null;
                m_HasInvalidChar = false;
                m_StrEncodingFailed = false;
                m_StoredAs = StorageTypeOfOperandType(m_Type);
            }
            #endregion
            #region Operations
            /// <summary>
            /// Writes one element with the attributes ST (stored form), T (type class), SV (display
            /// text) and V (value). V holds bin-hex text for binary values, decimal text for
            /// numbers and Base64 for string bytes, and string constants may add HIC and SEF.
            /// ReadFromStorage reads the same attribute names back, so renaming any of them breaks
            /// existing stored data.
            /// </summary>
            public void WriteToStorage(string elementName, XmlWriter writer)
            {
                writer.WriteStartElement(elementName);

                // EncodeName turns arbitrary display text into a form that can be stored as an
                // attribute value, and ReadFromStorage reverses it with DecodeName.
                string sv = XmlConvert.Instance.EncodeName(StringValue);

                StoredAs st = StorageTypeOfOperandType(Type);
                writer.WriteAttributeString("ST", st.ToString());
                writer.WriteAttributeString("T", Type.ToString());
                writer.WriteAttributeString("SV", sv);

                switch (st)
                {
                    case StoredAs.Binary:
                        writer.WriteAttributeString("V", Binary.ToBinHex());
                        break;

                    case StoredAs.Number:
                        writer.WriteAttributeString("V", LongValue.ToString());
                        break;

                    case StoredAs.String:
                        // The string bytes must already be set, because Convert.ToBase64String
                        // throws ArgumentNullException on a null array. FromIInitInfo and
                        // ReadFromStorage set them for String-stored constants.
                        writer.WriteAttributeString("V", Convert.ToBase64String(m_StringValIncludingMaxTazLength));
                        // The two flags are written only when true, which keeps the element short.
                        // ReadFromStorage reads them back through ParseBoolAttribute.
                        if (m_HasInvalidChar)
                            writer.WriteAttributeString("HIC", "1");
                        if (m_StrEncodingFailed)
                            writer.WriteAttributeString("SEF", "1");
                        break;

                    // Here st comes from StorageTypeOfOperandType, which never yields Undef, so
                    // this branch is not reached from this method.
                    case StoredAs.Undef:
                        throw new NotImplementedException();
                }
                writer.WriteEndElement();
            }

            /// <summary>
            /// Reads the attributes of the element the reader is positioned on and does not move
            /// the reader. A missing ST gives Undef, which throws below, and a missing T gives
            /// TypeVoid. Only the value slot named by ST is parsed; the others stay 0 or null.
            /// </summary>
            public static CodeLiteralConstant ReadFromStorage(XmlReader reader)
            {
                var st = reader.ParseEnum("ST", StoredAs.Undef);
                var type = reader.ParseEnum("T", TypeClass.TypeVoid);
                string sv = XmlConvert.Instance.DecodeName(reader["SV"]);
                string v = reader["V"];

                long longValue = 0;
                CoreBlob binaryValue = null;
                byte[] stringVal = null;

                switch (st)
                {
                    case StoredAs.Binary:
                        binaryValue = v.ToCoreBlobBinHex();
                        break;

                    case StoredAs.Number:
                        longValue = Convert.ToInt64(v);
                        break;

                    case StoredAs.String:
                        stringVal = Convert.FromBase64String(v);
                        break;

                    case StoredAs.Undef:
                        throw new NotImplementedException();
                }

                // The constructor derives the stored form again from the type it read. ST only
                // decides which value slot was filled from V.
                var readCc = new CodeLiteralConstant(longValue, binaryValue, sv, type);
                if (st == StoredAs.String)
                {
                    bool hasInvalidChar = reader.ParseBoolAttribute("HIC");
                    bool strEncodingFailed = reader.ParseBoolAttribute("SEF");
                    // The call is made on the local variable, so the string bytes and flags end up
                    // in the returned copy.
                    readCc.SetAdditionalStringInformation(stringVal, hasInvalidChar, strEncodingFailed);
                }
                return readCc;
            }

            /// <summary>
            /// A mutating method on a struct. It only takes effect when called on a variable; on a
            /// copy, such as a value returned from a property or a readonly field, the change is
            /// lost.
            /// </summary>
            public void SetAdditionalStringInformation(byte[] stringVal, bool hasInvalidChar, bool strEncodingFailed)
            {
                m_StringValIncludingMaxTazLength = stringVal;
                m_HasInvalidChar = hasInvalidChar;
                m_StrEncodingFailed = strEncodingFailed;
            }

            /// <summary>
            /// Converts parsed constant data into the stored form. The long and blob values come
            /// from GetConstantValues, which creates a blob for every type; for example, a Dint
            /// constant gets LongValue equal to its Value64 bits and an empty blob. String-stored
            /// types also take the encoded bytes and both flags from the init info.
            /// </summary>
            public static CodeLiteralConstant FromIInitInfo(IInitInfo info, string stringValue)
            {
                if (info == null)
                    return NullCodeLiteralConstant;

                long longValue;
                CoreBlob binary;
                GetConstantValues(info, out longValue, out binary);

                var result = new CodeLiteralConstant(longValue, binary, stringValue, info.DataType);

                if (result.StoredAsValue == StoredAs.String)
                    result.SetAdditionalStringInformation(info.StringVal, info.HasInvalidChar, info.StrEncodingFailed);
                return result;
            }

            /// <summary>
            /// The inverse of FromIInitInfo, creating a fresh init info through the parser service.
            /// Format and flags come from the caller because the struct does not keep them. A
            /// Number value goes back through an unchecked cast, so -1 becomes Value64
            /// 0xFFFFFFFFFFFFFFFF, the same bits. For Undef, nothing beyond the type and format is
            /// set.
            /// </summary>
            internal IInitInfo ToInitInfo(FormatFlags flags, Format format, IParseConstants parseConstants)
            {
                var constVal = parseConstants.CreateInitInfo();
                constVal.DataType = m_Type;
                constVal.ConstantFormatFlags = flags;
                constVal.ConstantFormat = format;
                switch (m_StoredAs)
                {
                    case StoredAs.Number:
                        constVal.Value64 = (ulong)m_LongValue;
                        break;
                    case StoredAs.Binary:
                        ConstantValueUtilities.FillInitInfoFromCoreBlob(constVal, m_Binary);

                        break;
                    case StoredAs.String:
                        constVal.StringVal = m_StringValIncludingMaxTazLength;
                        constVal.HasInvalidChar = m_HasInvalidChar;
                        constVal.StrEncodingFailed = m_StrEncodingFailed;
                        break;
                }

                return constVal;
            }
            #endregion
        }

        /// <summary>
        /// Carries the outcome of the extension method CheckAccessModifier. That method may rewrite
        /// the structure path and the modifier while resolving slice access, so the possibly
        /// changed values travel back together with the lookup result and the validity flag.
        /// </summary>
        internal sealed class CheckAccessModifierResult
        {
            public CheckAccessModifierResult(AccessResult result, PathElement[] structurePath, AccessModifier modifier, bool modifierIsValid)
            {
                Result = result;
                StructurePath = structurePath;
                Modifier = modifier;
                ModifierIsValid = modifierIsValid;
            }

            internal AccessResult Result { get; }
            internal PathElement[] StructurePath { get; }
            internal AccessModifier Modifier { get; }
            internal bool ModifierIsValid { get; }
        }
        #endregion InternalType

        /// <summary>
        /// Reads the list as consecutive pairs and compares only the second entry of each pair
        /// (indices 1, 3, 5 and so on) with refId. For example, a list of four idents checks
        /// positions 1 and 3 only. An empty or one-element list gives false.
        /// </summary>
        internal static bool IsIdentMerged(IList<IIdent> mergedIdentList, int refId)
        {
            for (int i = 1; i < mergedIdentList.Count; i += 2)
            {
                if (mergedIdentList[i].RefId == refId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the type operand that the ident repository holds under the block's name, in
        /// DirectLiteral scope, optionally among temporary idents. The cast to BaseIdentManager
        /// throws InvalidCastException for any other implementation. A ref id of 0 means nothing
        /// was found.
        /// </summary>
        internal static TypeOperand FindBlockInCache(IBaseIdentManager identManager, ICoreObject blockObj, bool searchForTemp)
        {
            if (blockObj == null)
            {
                return null;
            }

            string blockName = blockObj.GetName();
            var searchMode = searchForTemp ? IdentSearchMode.Temporary : IdentSearchMode.Default;
            int refId = ((BaseIdentManager)identManager).IdentRepository.FindIdentByName(blockName, OperandScope.DirectLiteral, searchMode);
            var typeOperand = refId != 0 ? identManager.Get(refId) as TypeOperand : null;
            if (typeOperand == null)
            {
                return null;
            }

            var block = typeOperand.GetBlock();
            // Two blocks can share a name, for example across searches, so the cached operand
            // counts only if its block is the same object that was asked for.
            if (block != null && block.Equals(blockObj))
            {
                return typeOperand;
            }

            return null;
        }

        /// <summary>
        /// Creates a new BlockLookup on every call; nothing is cached between calls.
        /// </summary>
        internal static ICoreObject FindBlock(ICoreObject someCoreObject, bool online, string blockName, BlockClass blockType, bool searchLib, bool withinTransaction)
        {
            IBlockLookup blockLookup = new BlockLookup(someCoreObject);
            return blockLookup.FindBlock(blockName, blockType, searchLib, withinTransaction, online);
        }

        /// <summary>
        /// Searches with BlockClass.Undef so that the name alone decides. Any result that is not a
        /// user data type or a system data type, such as a code block with that name, is dropped,
        /// and null is returned.
        /// </summary>
        internal static ICoreObject FindDataType(ICoreObject someCoreObject, bool online, string dataTypeName, bool searchLib, bool withinTransaction)
        {
            var dataType = FindBlock(someCoreObject, online, dataTypeName, BlockClass.Undef, searchLib, withinTransaction);
            if (!IsUserOrSystemDataType(dataType))
            {
                return null;
            }

            return dataType;
        }

        /// <summary>
        /// Compares the object's type id against exactly two type ids, the user data type and the
        /// system data type; null gives false.
        /// </summary>
        private static bool IsUserOrSystemDataType(ICoreObject blockObj)
        {
            if (blockObj == null)
            {
                return false;
            }

            TypeId typeId = blockObj.GetObjectType().Id;
            return typeId == UserTypeData.TypeId || typeId == SystemDatatypeData.TypeId;
        }

        /// <summary>
        /// The number-based lookup returns a list because one number can match several blocks. The
        /// lookup also reports its state through identState.
        /// </summary>
        internal static IList<ICoreObject> FindBlock(ICoreObject someCoreObject, bool online, BlockClass blockType, int number, bool searchLib, bool withinTransaction, out IdentStates identState)
        {
            IBlockLookup blockLookup = new BlockLookup(someCoreObject);
            return blockLookup.FindBlock(online, blockType, number, searchLib, withinTransaction, out identState);
        }

        /// <summary>
        /// Only the five listed ranges map to ClassicArea; every other range, including ranges
        /// without a fixed area, gives Undef.
        /// </summary>
        public static ParameterArea SimpleAccessRange2ParameterArea(OperandRange range)
        {
            switch (range)
            {
                case OperandRange.IpAccess:
                case OperandRange.QpAccess:
                case OperandRange.MpAccess:
                case OperandRange.TimerRange:
                case OperandRange.CounterRange:
                    return ParameterArea.ClassicArea;

                default:
                    return ParameterArea.Undef;
            }
        }

        /// <summary>
        /// Returns null, through the null-conditional calls, when the working context has no
        /// resolver or no tag service factory is registered. The service is scoped to the object's
        /// target.
        /// </summary>
        public static ITagService GetTagService(this ICoreObject coreObject)
        {
            var workingContext = coreObject.GetWorkingContext();
            var target = coreObject.GetTarget();
            var serviceFactory = workingContext.DlcResolver?.Get<ITagServiceFactory>();
            return serviceFactory?.CreateTagService(TargetScope.CreateCoreObjectBasedScope(target));
        }

        /// <summary>
        /// Resolves IParserUtilities from the working context and hands over to the overload below,
        /// so both overloads give the same results.
        /// </summary>
        public static void GetConstantAttributes(
            IWorkingContext workingContext, string display, IInitInfo value,
            out IImType type, out uint bitSize, out OperandWidth width)
        {
            IParserUtilities parserUtilities = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.WorkingContextExtensions.GetCommonService<IParserUtilities>(workingContext);
            GetConstantAttributes(parserUtilities, display, value, out type, out bitSize, out width);
        }

        /// <summary>
        /// Takes the type and default bit size from the type class. For the four character and
        /// string types, it parses the display text again to find the real byte length, and only
        /// then derives the width, so a string's width follows its parsed length.
        /// </summary>
        public static void GetConstantAttributes(
            IParserUtilities parserUtilities, string display, IInitInfo value, out IImType type,
            out uint bitSize,
            out OperandWidth width)
        {
            type = ImTypeFactory.CreateImTypeFromOperandType(value.DataType);
            bitSize = value.DataType.TypeToBitsize();
            if (value.DataType == TypeClass.TypeWString ||
                value.DataType == TypeClass.TypeString ||
                value.DataType == TypeClass.TypeChar ||
                value.DataType == TypeClass.TypeWChar)
            {
                GetAndSetStringCharConstantInfo(parserUtilities, display, value, ref bitSize);
            }

            width = bitSize.BitsizeToWidth();
        }

        /// <summary>
        /// Chooses ParseString for Char and String and ParseWString for WChar and WString. Only a
        /// valid String or WString changes bitSize, to bytes times 8: for example, 5 parsed bytes
        /// give 40 bits. Char and WChar keep their type size. The invalid-character and encoding
        /// flags are written back to value even when the parse is not valid, but the parsed bytes
        /// themselves are not stored in value.
        /// </summary>
        private static void GetAndSetStringCharConstantInfo(IParserUtilities parserUtilities, string display,
            IInitInfo value, ref uint bitSize)
        {
            bool isValidString;
            bool strEncodingFailed;
            bool hasInvalidChar;
            char chr;
            byte[] stringVal = value.DataType == TypeClass.TypeChar || value.DataType == TypeClass.TypeString
                ? parserUtilities.ParseString(display, out isValidString, out strEncodingFailed, out chr,
                    out hasInvalidChar)
                : parserUtilities.ParseWString(display, out isValidString, out strEncodingFailed, out chr,
                    out hasInvalidChar);

            if (isValidString)
            {
                if (value.DataType == TypeClass.TypeString || value.DataType == TypeClass.TypeWString)
                    bitSize = (uint)(stringVal.Length * 8);
            }

            value.HasInvalidChar = hasInvalidChar;
            value.StrEncodingFailed = strEncodingFailed;
        }

        /// <summary>
        /// For String and WString constants whose encoded bytes are present, the size is the byte
        /// count times 8; for example, 12 bytes give 96 bits. Every other case returns the given
        /// default. A null constantValue is tolerated through the null-conditional despite the
        /// NotNull annotation.
        /// </summary>
        public static uint RecalculateBitSizeForConstant(
            TypeClass operandType, uint defaultTypeBitSize, [NotNull] IInitInfo constantValue)
        {
            if (operandType == TypeClass.TypeString || operandType == TypeClass.TypeWString)
                if (constantValue?.StringVal != null)
                    return (uint)(constantValue.StringVal.Length * 8);

            return defaultTypeBitSize;
        }

        /// <summary>
        /// simpleValue starts as the raw Value64 bits reinterpreted as signed, and complexValue is
        /// a new blob for every type, left empty for types not listed. For the listed composite
        /// types, the fields are written one after another with BinaryWriter, in little-endian
        /// order and each at its own field width, so the write order is the blob layout and must
        /// not change for data that has already been stored.
        /// </summary>
        public static void GetConstantValues(IInitInfo initinfo, out long simpleValue, out CoreBlob complexValue)
        {
            simpleValue = (long)initinfo.Value64;
            complexValue = new CoreBlob();
            switch (initinfo.DataType)
            {
                case TypeClass.TypeAny:
                case TypeClass.ConstAny:
                    using (var stream = complexValue.GetStream(default(BlobMode), FileAccess.Write))
                    using (var writer = new BinaryWriter(stream))
                    {
                        writer.Write(initinfo.AnyVal.syntax_id);
                        writer.Write(initinfo.AnyVal.datatyp);
                        writer.Write(initinfo.AnyVal.count);
                        writer.Write(initinfo.AnyVal.pointer_val.DbNumber);
                        writer.Write(initinfo.AnyVal.pointer_val.Ptr);
                        writer.Flush();
                        // For Any values, the plain number is replaced by the pointer part, so
                        // LongValue of an Any constant holds its pointer value rather than
                        // Value64.
                        simpleValue = initinfo.AnyVal.pointer_val.Ptr;
                    }
                    break;
                case TypeClass.TypeDateAndTime:
                    using (var stream = complexValue.GetStream(default(BlobMode), FileAccess.Write))
                    using (var writer = new BinaryWriter(stream))
                    {
                        writer.Write(initinfo.DateAndTimeVal.year);
                        writer.Write(initinfo.DateAndTimeVal.month);
                        writer.Write(initinfo.DateAndTimeVal.day);
                        writer.Write(initinfo.DateAndTimeVal.hours);
                        writer.Write(initinfo.DateAndTimeVal.minutes);
                        writer.Write(initinfo.DateAndTimeVal.seconds);
                        writer.Write(initinfo.DateAndTimeVal.msecs);
                        writer.Write(initinfo.DateAndTimeVal.ms_wd);
                        writer.Flush();
                    }
                    break;
                case TypeClass.TypeDtl:
                    using (var stream = complexValue.GetStream(default(BlobMode), FileAccess.Write))
                    using (var writer = new BinaryWriter(stream))
                    {
                        writer.Write(initinfo.DateAndLTimeVal.year);
                        writer.Write(initinfo.DateAndLTimeVal.month);
                        writer.Write(initinfo.DateAndLTimeVal.day);
                        writer.Write(initinfo.DateAndLTimeVal.weekday);
                        writer.Write(initinfo.DateAndLTimeVal.hours);
                        writer.Write(initinfo.DateAndLTimeVal.minutes);
                        writer.Write(initinfo.DateAndLTimeVal.seconds);
                        writer.Write(initinfo.DateAndLTimeVal.nanoseconds);
                        writer.Flush();
                    }
                    break;
                case TypeClass.TypePointer:
                    using (var stream = complexValue.GetStream(default(BlobMode), FileAccess.Write))
                    using (var writer = new BinaryWriter(stream))
                    {
                        writer.Write(initinfo.PointerVal.DbNumber);
                        writer.Write(initinfo.PointerVal.Ptr);
                        writer.Flush();
                    }
                    break;
            }
        }

        /// <summary>
        /// Packs a storage ident into a ConstRef DWORD: the offset in the low bits, a range code
        /// ORed in from bit 24, and the top bit set for some kinds. A null storage gives a null Any
        /// pointer instead. Storage kinds other than the three handled here throw
        /// IdentManagerException.
        /// </summary>
        public static IInitInfo GetAddressConstantValue(ISimaticStorageExtended simaticStorage, IParseConstants parseConstants)
        {
            short range = 0;
            var constantValue = parseConstants.CreateInitInfo();

            if (simaticStorage == null)
            {
                constantValue.DataType = TypeClass.TypeAny;
                constantValue.ConstantFormat = Format.Sfix_Sfix;
                constantValue.ConstantFormatFlags = FormatFlags.DefaultFormatFlags;
                constantValue.AnyVal = S7Any.Null;

                return constantValue;
            }

            uint simaticStorageValue = simaticStorage.AbsOffset;
            bool isDDorQX = false;

            constantValue.DataType = TypeClass.ConstRef;
            constantValue.ConstantFormat = Format.D_XX;

            // Global access uses range code 4 with the top bit. For example, AbsOffset 0x10 gives
            // 0x10 | 0x04000000 | 0x80000000 = 0x84000010.
            if (simaticStorage is IGlobalAccess)
            {
                range = 4;
                isDDorQX = true;
            }
            else if (simaticStorage is IInterfaceAccess)
            {
                var intfAcc = (IInterfaceAccess)simaticStorage;
                IMember member = intfAcc.GetMember();
                // For an interface member that is not a parameter, the value becomes ParaNum times
                // 2, with range 0 and no top bit; for example, ParaNum 3 gives 6. Every other
                // interface member keeps its offset and gets the top bit, with range 6 for the
                // Temp section and 5 otherwise.
                if (member != null &&
                    member.ParameterAccess == ParameterAccess.NoParameter)
                {
                    simaticStorageValue = intfAcc.ParaNum;
                    simaticStorageValue *= 2;
                }
                else
                {
                    isDDorQX = true;

                    if (intfAcc.Section == Section.Temp)
                    {
                        range = 6;
                    }
                    else
                    {
                        range = 5;
                    }
                }
            }
            else if (simaticStorage is ISimpleAccess)
            {
                var simpAcc = (ISimpleAccess)simaticStorage;
                isDDorQX = true;
                // For simple access, the range code is the OperandRange enum value minus one.
                range = (short)((int)simpAcc.Range - 1);
            }
            else
            {
                throw new IdentManagerException("Invalid storage ident");
            }

            if (isDDorQX)
                simaticStorageValue |= 0x80000000u;

            // The range is ORed in, not masked, so any offset bits already at bit 24 and above
            // combine with the range code.
            simaticStorageValue |= (uint)(range << 24);            
            constantValue.DwordVal = simaticStorageValue;

            return constantValue;
        }

        /// <summary>
        /// Builds init info from a numeric constant value: signed values go into LIntVal with
        /// format SFIXHEX64, and unsigned values into Value64 with UFIXHEX64. A null or non-numeric
        /// input returns the fresh init info unchanged, without even a data type.
        /// </summary>
        public static IInitInfo GetConstantValue(IParseConstants parseConstants, IConstantValueInfo constantValueInfo)
        {
            var result = parseConstants.CreateInitInfo();

            if (constantValueInfo == null || !(constantValueInfo is INumericConstantValueInfo))
                return result;

            var numericValueInfo = (INumericConstantValueInfo)constantValueInfo;
            if (numericValueInfo.IsSignedValue)
            {
                result.LIntVal = numericValueInfo.SignedValue64;
                result.ConstantFormat = Format.SFIXHEX64;
            }
            else
            {
                result.Value64 = numericValueInfo.UnsignedValue64;
                result.ConstantFormat = Format.UFIXHEX64;
            }

            result.DataType = constantValueInfo.DataType;
            return result;
        }

        // Determines the new type by applying the modfier if necessary.
        public static bool RecalculateType(
            ref TypeClass type, AccessModifier accessModifier)
        {
            // A modifier whose numeric value is 0 means no modifier, so the type stays as it is
            // and the call succeeds.
            if ((short)accessModifier == 0)
            {
                return true;
            }

            // These three types carry no bits to slice, so the call fails and leaves type
            // unchanged.
            if (type == TypeClass.Undef ||
                type == TypeClass.TypeInvalid ||
                type == TypeClass.TypeVoid)
            {
                return false;
            }
            // Get the bit size of the type.
            var typeBitsize = type.TypeToBitsize();
            // Bitsize can be zero - possible for DBs.
            if (typeBitsize == 0)
            {
                throw new InvalidOperationException("RecalculateType: bitsize=0 for an unknown type: " +
                                                    type);
            }
            // The new type is undef.
            type = TypeClass.Undef;
            // Get the bit size of the set value of the modifier.
            var accessModifierInfo = AccessModifierInfo.FromAccessModifier(accessModifier);

            // The accessed offset must lie inside the type. For a 16-bit Word, offset indices 0 to
            // 15 pass and 16 fails.
            if (accessModifierInfo.AccessedOffsetIndex > typeBitsize - 1)
            {
                return false;
            }

            // The slice must be strictly smaller than the type it is taken from, so a 16-bit slice
            // of a Word fails and an 8-bit slice of a Word passes.
            if (typeBitsize <= accessModifierInfo.AccessedBitsize)
            {
                return false;
            }
            // Success! The new type can be applied.
            type = accessModifierInfo.CorrespondingOperandType;
            return true;
        }

        /// <summary>
        /// Only the last access object decides whether a reference is dereferenced. If it is
        /// indexed with the DerefIndexed flag, or carries DerefReference, the result is the
        /// referenced type; otherwise the input type comes back unchanged. With no access objects,
        /// or a non-reference type, nothing changes.
        /// </summary>
        internal static IImType ApplyDereferencesToType(IImType type,
            IBaseAccessObject[] accessObjects,
            IMember member)
        {
            if (accessObjects == null || accessObjects.Length == 0)
                return type;

            // This actually should not happen, anyway.
            if (!type.IsReferenceType)
                return type;

            // A type that claims to be a reference but has no reference software type cannot be
            // dereferenced, so this is reported as an exception rather than passed through.
            var refType = type.SplType as ISplReferenceType;
            if (refType == null)
                throw new IdentManagerException("ImType.IsReferenceType is true but SplType is no ISplReferenceType");

            var lastPart = accessObjects[accessObjects.Length - 1];
            if ((IsIndexed(lastPart) && (lastPart.DerefFlagsValue & DerefFlags.DerefIndexed) != 0)
                || (lastPart.DerefFlagsValue & DerefFlags.DerefReference) != 0)
            {
                // When the member's type data references a named value type, the element type of
                // the member is used instead of the reference's target type.
                if (member != null && member.TypeData.ReferencesNamedValueType)
                    return ImTypeFactory.CreateImTypeFromSplType(member.TypeData.ElementType.OperandSoftwareType());
                return ImTypeFactory.CreateImTypeFromSplType((ISplSwType)refType.ReferencedType);
            }

            return type;
        }

        internal static bool IsIndexed(IBaseAccessObject accessObject)
        {
            // Null-safe: a null access object, or one without index ref ids, counts as not
            // indexed.
            return accessObject?.RefIdIndices != null && accessObject.RefIdIndices.Length > 0;
        }

        public static BitByteAddress ConvertBitAddressToBitByteAddress(OperandRange range, UInt32 address)
        {
            return TagServiceEncapsulatingModule.ConvertBitAddressToBitByteAddress(range, address);
        }

        /// <summary>
        /// Gets the relative offset of an IMember, depending on the given parameter area kind.
        /// </summary>
        public static UInt32 GetRelOffset(this IMember member, ParameterArea area)
        {
            // A multi-instance layout takes priority and gives the start of the requested area;
            // otherwise the member's relative offset is used; with neither layout the result is 0.
            var memoryLayout = member.MemoryLayout;

            if (memoryLayout.MultiFB != null)
                return (UInt32)memoryLayout.MultiFB.StartOfArea(area);

            if (memoryLayout.Member != null)
                return (UInt32)memoryLayout.Member.Relative;

            return 0;
        }

        /// <summary>
        /// Returns the updated state, because identState is passed by value; callers must use the
        /// return value. The three flags cleared first are the ones this call can set, so leftovers
        /// from an earlier call do not survive. Offsets come from GetCurrentOffsets and index flags
        /// from CheckIndex. When an index is not constant, the element position cannot be fixed, so
        /// relOffset is reset to 0.
        /// </summary>
        public static IdentStates CalculateOffsets(this IBaseIdentManager identManager,
            [NotNull] IMember member,
            [NotNull] PathElement[] structurePath,
            bool cutAwayFirstElement,
            IdentStates identState,
            out UInt32 baseOffset,
            out UInt32 relOffset,
            out HasIndex hasIndex)
        {
            if (member == null)
                throw new IdentManagerException("We got something unexpected as member!");

            if (structurePath == null)
                throw new IdentManagerException("The structurePath is null !");

            identState &= ~(IdentStates.IdentNotReferenceFreeAccess |
                            IdentStates.IdentNotMemoryLayout |
                            IdentStates.IdentIndexOutOfRange);

            GetCurrentOffsets(member, ref identState, out baseOffset, out relOffset);
            hasIndex = CheckIndex(identManager, member, structurePath, cutAwayFirstElement, ref identState);

            if (hasIndex == HasIndex.HasIndexNotConstant)
                relOffset = 0;

            return identState;
        }

        /// <summary>
        /// Works out the base offset and the offset relative to it. Members without reference-free
        /// access or without offsets get both offsets set to 0, IdentValid cleared and a specific
        /// flag added. Members without a member layout take the scalar path below, and all other
        /// members are measured against their nearest unindexed ancestor at base depth.
        /// </summary>
        private static void GetCurrentOffsets(IMember member, ref IdentStates identState, out uint baseOffset, out uint relOffset)
        {
            if (!member.IsReferenceFreeAccess())
            {
                identState = (identState & ~IdentStates.IdentValid) | IdentStates.IdentNotReferenceFreeAccess;

                baseOffset = 0;
                relOffset = 0;
                return;
            }

            var memoryLayout = member.MemoryLayout;

            if (!memoryLayout.HasOffsets)
            {
                identState = (identState & ~IdentStates.IdentValid) | IdentStates.IdentNotMemoryLayout;

                baseOffset = 0;
                relOffset = 0;
                return;
            }

            var area = MemberUtilities.GetRemanenceForCompiler(member);

            // Single scalar variable.
            if (memoryLayout.Member == null)
            {
                // The scalar path starts from the member's own multi-instance area start. An
                // indexed member is first re-based onto its parent, so relOffset becomes its own
                // start minus the parent's start.
                baseOffset = GetStartOfAreaOfMultiFb(memoryLayout, area);
                relOffset = 0;

                if (member.MemberID.HasIndices)
                {
                    var dataViewParentLayout = ((IMember)member.Parent).MemoryLayout;

                    relOffset = baseOffset;
                    baseOffset = GetStartOfAreaOfMultiFb(dataViewParentLayout, area);
                    relOffset = relOffset - baseOffset;
                }

                // Climbs to depth 1, skipping section nodes, adding each level's base to relOffset
                // and taking the parent's area start as the new base. For example, a depth-2
                // member with its own start 100 and a top-level start 0 ends with base 0 and rel
                // 100.
                while (member.MemberID.Depth != 1)
                {
                    member = (IMember)member.Parent;

                    if (member.IsSection)
                        member = (IMember)member.Parent;

                    relOffset += baseOffset;

                    memoryLayout = member.MemoryLayout;
                    baseOffset = GetStartOfAreaOfMultiFb(memoryLayout, area);
                }

                return;
            }

            // The absolute offset includes the reference offset and is later made relative to the
            // ancestor found below.
            var memberOffset = (uint)memoryLayout.Member.AbsoluteOffsetIncludingMRef;
            var memberBaseDepth = BaseDepth(member.MemberID);

            var dataViewItem = member;
            // Climbs until it reaches a node at the member's base depth that has no indices, so an
            // array element is measured against the array's containing data view item rather than
            // against itself.
            while (dataViewItem.MemberID.Depth != memberBaseDepth || dataViewItem.MemberID.HasIndices)
                dataViewItem = (IMember)dataViewItem.Parent;

            if (dataViewItem != member)
                memoryLayout = dataViewItem.MemoryLayout;

            if (memoryLayout.Member != null)
                baseOffset = (uint)memoryLayout.Member.Relative;
            else if (memoryLayout.MultiFB != null)
                baseOffset = (uint)memoryLayout.MultiFB.StartOfArea(area);
            else
                baseOffset = 0;

            // For example, an absolute offset of 160 and a base of 128 give relOffset 32.
            relOffset = memberOffset - baseOffset;
        }

        private static uint GetStartOfAreaOfMultiFb(IMemoryLayout memoryLayout, ParameterArea parameterArea)
        {
            if (memoryLayout.MultiFB != null)
                return (uint)memoryLayout.MultiFB.StartOfArea(parameterArea);

            return 0;
        }

        /// <summary>
        /// Starts at level 1 and returns the first level whose id in the path is neither 49 nor
        /// uint.MaxValue, or the member's own depth if every level before it has one of those two
        /// ids. For example, ids [49, 7, 3] at depth 3 give 2.
        /// </summary>
        private static int BaseDepth(MemberID mid, int level = 1)
        {
            if (mid.Depth == level)
            {
                return level;
            }

            var id = mid.IdPathArray[level - 1];
            if (id != 49u &&
                id != uint.MaxValue)
            {
                return level;
            }

            return BaseDepth(mid, level + 1);
        }

        /// <summary>
        /// Walks the member hierarchy upward while walking structurePath backward from its last
        /// element. The result of the last level examined wins, which is the one nearest the root.
        /// If the member chain and the path run out at different times, it throws
        /// IdentManagerException.
        /// </summary>
        private static HasIndex CheckIndex(
            [NotNull] IBaseIdentManager identManager,
            [NotNull] IMember member,
            [NotNull] PathElement[] structurePath,
            bool cutAwayFirstElement,
            ref IdentStates identState)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            if (!member.MemberID.HasIndices)
            {
                return HasIndex.HasNoIndex;
            }

            if (cutAwayFirstElement)
            {
                // Drops the leading element so that the path lines up with the member hierarchy
                // below the block.
                structurePath = RemoveFirstPathElement(structurePath);
            }

            var structurePathIndex = structurePath.Length - 1;

            var hasIndex = HasIndex.HasNoIndex;

            while (structurePathIndex >= 0 && member.MemberID.HasIndices)
            {
                var isArrayElement = false;

                if (member.MemberID.IsArrayElement)
                {
                    // An array element and the array member above it share one path element,
                    // because a PathElement holds both the name and its indices, so the path index
                    // is not moved for this level.
                    isArrayElement = true;

                    var typeData = member.Parent.TypeData;

                    if (typeData.IsArray)
                    {
                        hasIndex = CheckIndex(identManager, member, structurePath[structurePathIndex], ref identState);
                    }
                    else if (typeData.IsAnyString)
                    {
                        hasIndex = CheckIndex(identManager, member, structurePath[structurePathIndex], ref identState);

                        // For strings, the loop climbs through every character-element level to
                        // the string member and checks each level against the same path element;
                        // it then allows the path index to move.
                        while (member.MemberID.IsArrayElement)
                        {
                            hasIndex = CheckIndex(identManager, member, structurePath[structurePathIndex], ref identState);
                            member = (IMember)member.Parent;
                        }

                        isArrayElement = false;
                    }
                    else
                    {
                        hasIndex = HasIndex.HasNoIndex;
                    }
                }

                if (!isArrayElement)
                {
                    structurePathIndex--;
                }

                // Moves to the next relevant member above; any section levels are handled inside
                // GetAccessObjectsRelevantMember.
                member = member.Parent.GetAccessObjectsRelevantMember();

                if (member == null && structurePathIndex > 0 ||
                    member != null && structurePathIndex < 0)
                {
                    throw new IdentManagerException("StructurePath and Member-hierarchy are out of sync!");
                }
            }

            return hasIndex;
        }

        /// <summary>
        /// Timer and counter type classes map to their statements and String or WString maps to
        /// BrivobexStringOrWstring; any other type gives None.
        /// </summary>
        private static ParentSpecificStatement OperandTypeToParentSpecificStatement(TypeClass operandType)
        {
            switch (operandType)
            {
                case TypeClass.TypeIecTimer:
                case TypeClass.TypeIecLTimer:
                    return ParentSpecificStatement.BrivobexIecTimer;

                case TypeClass.TypeIecCounter:
                case TypeClass.TypeIecSCounter:
                case TypeClass.TypeIecDCounter:
                case TypeClass.TypeIecLCounter:
                case TypeClass.TypeIecUSCounter:
                case TypeClass.TypeIecUCounter:
                case TypeClass.TypeIecUDCounter:
                case TypeClass.TypeIecULCounter:
                    return ParentSpecificStatement.BrivobexIecCounter;

                case TypeClass.TypeString:
                case TypeClass.TypeWString:
                    return ParentSpecificStatement.BrivobexStringOrWstring;
            }

            return ParentSpecificStatement.None;
        }

        /// <summary>
        /// Only the timer and counter ranges have a statement; every other range gives None.
        /// </summary>
        internal static ParentSpecificStatement OperandRangeToParentSpecificStatement(this OperandRange range)
        {
            switch (range)
            {
                case OperandRange.TimerRange:
                    return ParentSpecificStatement.BrivobexIecTimer;

                case OperandRange.CounterRange:
                    return ParentSpecificStatement.BrivobexIecCounter;
            }
            
            return ParentSpecificStatement.None;
        }

        /// <summary>
        /// Each listed location maps to one fixed type class; any other location gives Undef.
        /// </summary>
        internal static TypeClass LocationToOperandType(Location location)
        {
            switch (location)
            {
                case Location.AddressInvariant:
                    return TypeClass.TypePointer;

                case Location.SdtAreaMarker:
                    return TypeClass.TypeBool;

                case Location.SdtAreaTimer:
                    return TypeClass.TypeByte;

                case Location.SdtAreaCounter:
                    return TypeClass.TypeWord;

                case Location.SdtAreaPointer:
                    return TypeClass.TypeDWord;

                case Location.SdtAreaAny:
                    return TypeClass.TypeLWord;

                case Location.SdtAreaBlock:
                    return TypeClass.TypeReal;

                default:
                    return TypeClass.Undef;
            }

        }

        /// <summary>
        /// Index idents only read their operand, so the xref keeps every field except that the
        /// access kind is forced to Read. A null name becomes the default name. The temporary xref
        /// is returned unchanged so that IsTemporaryXRef still recognizes it.
        /// </summary>
        internal static Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation ReplaceWriteByReadAccessKind_ForXRef_UsedInsideIndexIdents(
            Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation xref)
        {
            if (IsTemporaryXRef(xref))
                return xref;
            
            return new Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation(
                CrossRefAccessKind.Read,
                xref.LineNo,
                xref.Name ?? Siemens.Welrator.Lang.IdentManager.DOL.Utilities.Normalized.IIdentXRefLocation_DefaultName,
                xref.NetId,
                xref.OperationId,
                xref.UId,
                xref.Hidden);
        }

        /// <summary>
        /// Copies every field but forces Hidden to true, so the derived data type reference is
        /// recorded as hidden.
        /// </summary>
        internal static Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation StructuredTagCrossRefToDataTypeCrossRef(
            this Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation structuredTagCrossRef)
        {
            return new Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation(
                structuredTagCrossRef.AccessKind, 
                structuredTagCrossRef.LineNo,
                structuredTagCrossRef.Name,
                structuredTagCrossRef.NetId,
                structuredTagCrossRef.OperationId,
                structuredTagCrossRef.UId, 
                true);
        }

        /// <summary>
        /// Returns a new sentinel location on every call. It is told apart from real locations only
        /// by the field-by-field comparison in IsTemporaryXRef, not by reference identity.
        /// </summary>
        internal static Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation GetTemporaryXRef()
        {
            return new Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation
            {
                AccessKind = CrossRefAccessKind.Undefined,
                LineNo = 0,
                Name = Siemens.Welrator.Lang.IdentManager.DOL.Utilities.Normalized.IIdentXRefLocation_DefaultName,
                NetId = 0,
                OperationId = 0,
                UId = 5,
                Hidden = true,
            };
        }

        /// <summary>
        /// All seven fields must match the sentinel. A real location that happens to carry exactly
        /// these values would also be treated as temporary.
        /// </summary>
        internal static bool IsTemporaryXRef(
            Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation xRef)
        {
            var checkXRef = GetTemporaryXRef();

            return
                    xRef.AccessKind == checkXRef.AccessKind &&
                    xRef.LineNo == checkXRef.LineNo &&
                    xRef.Name == checkXRef.Name &&
                    xRef.NetId == checkXRef.NetId &&
                    xRef.OperationId == checkXRef.OperationId &&
                    xRef.UId == checkXRef.UId &&
                    xRef.Hidden == checkXRef.Hidden;
        }

        /// <summary>
        /// A DB that is still a textual reference cannot be searched, so it gets UInt32.MaxValue
        /// with IdentIsFromCrossCompilationUnit. Otherwise, the discrete alarms of the DB are
        /// searched for an exact, case-sensitive name match and the first match's id is returned as
        /// valid. With no alarm manager, or no match, the same result as for a textual reference is
        /// returned.
        /// </summary>
        internal static uint GetAlarmNumberByName([NotNull] string name, ICoreObject dbCoreObject, IAlarmServices alarmServices, out IdentStates identState)
        {
            if (dbCoreObject.IsTRef)
            {
                identState = IdentStates.IdentIsFromCrossCompilationUnit;
                return UInt32.MaxValue;
            }

            ICoreObjectCollection coreObjects = null;
            if (alarmServices?.AlarmManager != null)
            {
                coreObjects = alarmServices.AlarmManager.GetAlarmsByParent(dbCoreObject, Siemens.Welrator.AlarmServices.Interfaces.Alarms.AlarmGroup.Discrete, null, CollectionFlag.None);
            }
            if (coreObjects != null)
            {
                foreach (ICoreObject coreObject in coreObjects)
                {
                    var alarm = (Siemens.Welrator.AlarmServices.Interfaces.Alarms.IAlarm)coreObject.GetBusinessLogic("Siemens.Simatic.AlarmServices.AlarmBusinessLogicFactory");
                    if (alarm.Name == name)
                    {
                        identState = IdentStates.IdentValid;
                        return alarm.Id;
                    }
                }
            }
            identState = IdentStates.IdentIsFromCrossCompilationUnit;
            return UInt32.MaxValue;
        }

        /// <returns>
        /// item1 = valid
        /// item2 = Message with description about why it is not valid.
        /// </returns>
        public static Tuple<bool, string> Idents_AreValid_IndexIdents(IBaseIdentManager im, [CanBeNull] PathElement[] pes)
        {
            // Gathers the index ref ids of every path element that has indices, resolves each
            // through im.Get and hands the sequence to the overload below; the resolution is lazy
            // and runs while that overload filters. A null path counts as valid with an empty
            // message.
            if (im == null)
            {
                throw new ArgumentNullException("im");
            }

            if (pes == null)
            {
                return new Tuple<bool, string>(true, "");
            }

            return Idents_AreValid_IndexIdents(
                pes.Where(pe => pe.Indices != null).SelectMany(pe => pe.Indices.Select(im.Get)));
        }

        /// <returns>
        /// item1 = valid
        /// item2 = Message with description about why it is not valid.
        /// </returns>
        [SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
        public static Tuple<bool, string> Idents_AreValid_IndexIdents([NotNull] IEnumerable<IIdent> indexIdents)
        {
            // The filters combine to this: a fault is a literal constant that is not an address,
            // whose type class is Word, that lacks the IsNotArray format flag and whose constant
            // format lacks the DC flag. Other idents, including non-literals, pass. All faults are
            // listed, one per line, in the message.
            if (indexIdents == null)
            {
                throw new ArgumentNullException("indexIdents");
            }

            var faults = indexIdents
                .OfType<ILiteralConstant>()
                .Where(lc => !(lc is IAddress))
                .Where(
                    lc => lc.Type.TypeClass != TypeClass.TypeDint &&
                          !lc.FormatFlags.HasFlag(FormatFlags.IsNotArray))
                .Where(
                    lc => lc.Type.TypeClass == TypeClass.TypeWord &&
                          !lc.ConstantFormat.HasFlag(Format.DC)).ToList();

            if (faults.Count == 0)
            {
                return new Tuple<bool, string>(true, "");
            }

            var fStr = String.Join(Environment.NewLine, faults.Select(LC2String));

            return new Tuple<bool, string>(false, fStr);
        }

        /// <summary>
        /// Formats a literal constant's name, type class, format flags and constant format for the
        /// fault message.
        /// </summary>
        private static string LC2String(ILiteralConstant lc)
        {
            return String.Format("Name=[{0}], Type=[{1}], FormatFlags=[{2}], ConstantFormat=[{3}]", lc.Name,
                lc.Type.TypeClass, lc.FormatFlags,
                lc.ConstantFormat);
        }

        /// <summary>
        /// Only IpAccess and QpAccess ranges can take the modifier. Composite or undefined widths
        /// are rejected, and on classic PLCs the Bit width is rejected as well.
        /// </summary>
        public static bool CheckForValidPeripheryModifier(
            Boolean usedOnClassicPlc, OperandRange range, OperandWidth width)
        {
            if ((range != OperandRange.IpAccess) &&
                (range != OperandRange.QpAccess))
            {
                return false;
            }

            if (usedOnClassicPlc && width == OperandWidth.Bit)
            {
                // X-Modifier is not allowed on classic modules
                return false;
            }

            if ((width == OperandWidth.Undefined) ||
                (width == OperandWidth.Struct) ||
                (width == OperandWidth.Array) ||
                (width == OperandWidth.String))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The same rules as the overload above, without the classic-PLC check, so the Bit width
        /// passes here.
        /// </summary>
        public static bool CheckForValidPeripheryModifier(
            OperandRange range, OperandWidth width)
        {
            if ((range != OperandRange.IpAccess) &&
                (range != OperandRange.QpAccess))
            {
                return false;
            }

            if ((width == OperandWidth.Undefined) ||
                (width == OperandWidth.Struct) ||
                (width == OperandWidth.Array) ||
                (width == OperandWidth.String))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null member counts as not a local constant.
        /// </summary>
        internal static bool IsLocalConstantMember(this IMember member)
        {
            if (member == null)
            {
                return false;
            }

            return member.Section == Section.Constant;
        }

        /// <summary>
        /// Structured access is invalid when the member's parameter attributes set NoComplexAccess.
        /// For a structured type in the reference area, the same attribute on the first-level
        /// member also counts. A null member gives false.
        /// </summary>
        internal static bool IsInvalidStructuredAccess([CanBeNull] IMemberContainer member,
            ParameterArea parameterArea,
            TypeClass operandType)
        {
            var paAttributes = member?.GetService<IParameterAttributesInternal>();
            if (paAttributes != null && paAttributes.NoComplexAccess)
                return true;

            if (parameterArea == ParameterArea.ReferenceArea && (operandType.IsStructuredType_IdentInfo()))
            {
                paAttributes = (member as IMember)?.FirstLevelMember?.GetService<IParameterAttributesInternal>();
                if (paAttributes != null && paAttributes.NoComplexAccess)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Null blocks, uncompiled textual references and objects that are not block sources all
        /// give false. A block source without its business logic object throws instead, because its
        /// access mode cannot be read.
        /// </summary>
        public static bool IsSymbolicOnlyBlock([CanBeNull] ICoreObject block)
        {
            if (block == null)
                return false;

            if (block.IsTRef) // Still not compiled.
                return false;

            if (block.IsTypeOf(GeneralBlockSourceData.FullName) == false)
                return false;

            var iiecpl = block.GetIECPLObject();
            if (iiecpl == null)
                throw new IdentManagerException("Block without BusinessLoogic");

            return iiecpl.OnlySymbolicAccess;
        }

        /// <summary>
        /// A textual reference is accepted without checks because its state is not yet known;
        /// otherwise the block's object state decides.
        /// </summary>
        public static bool CanBlockBeUsedInProgram(
            IIECPLObject blockObject)
        {
            if (((IBusinessLogicObject)blockObject).CoreObject.IsTRef)
                return true;

            return blockObject.ObjectState.CanUseInProgram;
        }

        /// <summary>
        /// Builds an AccessPath from access objects, skipping the first one when
        /// cutAwayFirstElement is set. invalidIndex is ORed across all elements, so one bad index
        /// marks the whole path. identManager is needed only when some element has indices, because
        /// GetBlockInterfaceIndicesFromRefIdIndices throws on null.
        /// </summary>
        public static AccessPathLookupInformation AccessObjects2AccessPath(
            [NotNull] [ItemNotNull] IAccessObject[] accessObjects, bool cutAwayFirstElement, out bool invalidIndex,
            [CanBeNull] IBaseIdentManager identManager)
        {
            invalidIndex = false;
            var accessPath = new AccessPath();

            IList<Tuple<int, int>> indicesToCheck = null;

            for (int i = cutAwayFirstElement ? 1 : 0; i < accessObjects.Length; i++)
            {
                IndexLookupInformation indices = new IndexLookupInformation();
                var ao = accessObjects[i];
                if (ao.RefIdIndices != null && ao.RefIdIndices.Length > 0)
                {
                    bool currentInvalidIndex;
                    indices = GetBlockInterfaceIndicesFromRefIdIndices(ao.RefIdIndices, out currentInvalidIndex, identManager);
                    invalidIndex |= currentInvalidIndex;
                }

                // Elements without indices add their name with the Indices of a freshly
                // constructed IndexLookupInformation.
                accessPath.Add(ao.Name, indices.Indices);

                if (indices.IndicesToCheck != null)
                {
                    if (indicesToCheck == null)
                        indicesToCheck = new PEList<Tuple<int, int>>();

                    // Positions are shifted by one when the first element is cut, so they match
                    // the AccessPath. For example, with the cut, access object 2 is recorded as
                    // position 1, paired with the dimension to check.
                    foreach (var indexToCheck in indices.IndicesToCheck)
                        indicesToCheck.Add(new Tuple<int, int>(i - (cutAwayFirstElement ? 1 : 0), indexToCheck));
                }
            }

            return new AccessPathLookupInformation()
            {
                AccessPath = accessPath,
                IndicesToCheck = indicesToCheck,
            };
        }

        /// <summary>
        /// Code block operands, expressions, constants and operands of an index type can act as an
        /// index; any other ident cannot.
        /// </summary>
        private static bool IsPotentialIndex(IIdent ident)
        {
            return ident is ICodeBlockOperand ||
                   ident is IExpression ||
                   ident is IConstant ||
                   ident is IOperand && IsIndexType((IOperand)ident); // DB Indices
        }

        // only used to determining, if structured access is possible or not.
        public static bool IsPotentialVariableIndex(IIdent ident)
        {
            // An expression counts as variable when it has no constant value, or when its constant
            // value is the Int32.MinValue placeholder.
            return ident is ICodeBlockOperand
                   || ident is Expression &&
                   (((Expression)ident).ConstantValue.HasValue == false ||
                    ((Expression)ident).ConstantValue.Value == Int32.MinValue)
                   || ident is Address // addresses are not structured on classic modules.            
                   || ident is IOperand && IsIndexType((IOperand)ident); // DB Indices    
        }

        /// <summary>
        /// Accepts the bit-string types from Byte to LWord and the signed and unsigned integers
        /// from 8 to 64 bits. Bool, characters, reals and every composite type give false.
        /// </summary>
        public static bool IsSimpleDataType(
           TypeClass operandType)
        {
            switch (operandType)
            {
                case TypeClass.TypeByte:
                case TypeClass.TypeWord:
                case TypeClass.TypeDWord:
                case TypeClass.TypeLWord:
                case TypeClass.TypeUlint:
                case TypeClass.TypeInt:
                case TypeClass.TypeDint:
                case TypeClass.TypeUint:
                case TypeClass.TypeUdint:
                case TypeClass.TypeSint:
                case TypeClass.TypeLint:
                case TypeClass.TypeUsint:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// ORs together the per-index states of every index ident in every access object. The cast
        /// to AccessObject throws for other implementations. A member that cannot be resolved
        /// returns IdentNotValid at once and drops whatever was gathered so far. A null array gives
        /// IdentOk.
        /// </summary>
        public static IdentStates CheckIndexState(IAccessObject[] accessObjects,
            IBaseIdentManager identManager, bool checkTempState)
        {
            IdentStates identState = IdentStates.IdentOk;
            if (accessObjects == null)
            {
                return identState;
            }

            foreach (var accessObject in accessObjects)
            {
                var iaccessObject = (AccessObject)accessObject;
                for (int indexOfIdentInChain = 0, numOfIdentInChain = iaccessObject.RefIdIndices.Length; indexOfIdentInChain < numOfIdentInChain; indexOfIdentInChain++)
                {
                    // The ident is null when the ref id is unknown or is not an Ident; the
                    // per-ident overload turns null into IdentIndexNotValidType.
                    var ident = identManager.Get(iaccessObject.RefIdIndices[indexOfIdentInChain]) as Ident;

                    var navigatorItem = iaccessObject.GetMember() ?? iaccessObject.GetMemberByName();


                    if (navigatorItem == null)
                    {
                        return IdentStates.IdentNotValid;
                    }

                    // The last index in the chain is flagged, because the string character check
                    // in the per-ident overload treats the final index differently.
                    identState |= CheckIndexState(navigatorItem, ident, indexOfIdentInChain, checkTempState, (indexOfIdentInChain == numOfIdentInChain - 1));
                }
            }

            return identState;
        }

        /// <summary>
        /// Without an MDD service, every number passes. System blocks must appear as keys in the
        /// version dictionary, and OB, FC and FB numbers must fall into the configured ranges.
        /// Block classes not listed pass unchecked.
        /// </summary>
        public static IdentStates CheckBlockNumberRange(int blockNumber, BlockClass blockType, IMDDService mddService)
        {
            if (mddService == null)
            {
                return IdentStates.IdentOk;
            }

            switch (blockType)
            {
                case BlockClass.Sfb:
                    if (mddService.EditAttributes.SfbVersionDictionary.ContainsKey(blockNumber))
                        return IdentStates.IdentOk;
                    break;

                case BlockClass.Sfc:
                    if (mddService.EditAttributes.SfcVersionDictionary.ContainsKey(blockNumber))
                        return IdentStates.IdentOk;
                    break;

                case BlockClass.Ob:
                    if (MDDMinMax.IsNumberInsideRange(blockNumber, mddService.EditAttributes.OBRangeList))
                    {
                        return IdentStates.IdentOk;
                    }
                    break;

                case BlockClass.Fc:
                    if (mddService.EditAttributes.FCRange.Contains(blockNumber))
                        return IdentStates.IdentOk;
                    break;

                case BlockClass.Fb:
                    if (mddService.EditAttributes.FBRange.Contains(blockNumber))
                        return IdentStates.IdentOk;
                    break;

                case BlockClass.Db:
                    // For DBs, -1 passes. A number below the configured minimum fails at once. The
                    // upper limit is the larger of the static maximum and, for Plus edit
                    // attributes, the dynamic range maximum; for example, a static range of 1 to
                    // 1000 with a dynamic maximum of 60000 lets 5000 pass.
                    if (blockNumber == -1) // Instance DBs called without name
                    {
                        return IdentStates.IdentOk;
                    }
                    var dbRange = mddService.EditAttributes.DBRange;
                    if (blockNumber < dbRange.MinValue)
                    {
                        return IdentStates.IdentInvalidRange;
                    }
                    var maxValue = Math.Max(dbRange.MaxValue, mddService.EditAttributes is IMDDPlusServiceEdit ? ((IMDDPlusServiceEdit)mddService.EditAttributes).DBnumberDynRange.MaxValue : 0);
                    if (blockNumber <= maxValue)
                    {
                        return IdentStates.IdentOk;
                    }
                    break;

                default:
                    return IdentStates.IdentOk;
            }

            return IdentStates.IdentInvalidRange;
        }

        /// <summary>
        /// A null member counts as simple. Strings are never simple even though they have no
        /// children, and DTL is always simple even though it has them. For other types, a member is
        /// simple when it has no children.
        /// </summary>
        public static bool IsSimpleMemberNavigator(this IMember member)
        {
            if (member == null)
            {
                return true;
            }

            var imType = ImTypeFactory.CreateImTypeForMember(member);

            switch (imType.TypeClass)
            {
                case TypeClass.TypeString:
                case TypeClass.TypeWString:
                    return false;
                case TypeClass.TypeDtl:
                    return true;

                default:
                    return member.ChildrenCount == 0;
            }
        }

        /// <summary>
        /// Resolves each index ref id to an operand. An unresolved ident or one that cannot act as
        /// an index aborts with invalidIndex set and a default result. Constants of up to 32 bits
        /// and constant expressions give their value, and anything else gets the Int32.MinValue
        /// placeholder. Only constants whose value is itself Int32.MinValue are listed in
        /// IndicesToCheck; non-constant indices are not.
        /// </summary>
        public static IndexLookupInformation GetBlockInterfaceIndicesFromRefIdIndices([NotNull] int[] refIdIndices
                , out bool invalidIndex, IBaseIdentManager identManager)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            if (refIdIndices == null)
            {
                invalidIndex = false;
                return default(IndexLookupInformation);
            }

            int[] indices = new int[refIdIndices.Length];
            IList<Tuple<int, int>> indicesToCheck = null;

            for (int i = 0; i < refIdIndices.Length; i++)
            {
                var ident = identManager.Get(refIdIndices[i]) as IOperand;
                if (ident == null)
                {
                    invalidIndex = true;
                    return default(IndexLookupInformation);
                }
                if (IsPotentialIndex(ident))
                {
                    var constantValue = GetConstantValueFromCurrentIndex(ident);
                    indicesToCheck = GetUpdatedIndicesToCheck(i, indicesToCheck, 0, constantValue);
                    UpdateIndices(constantValue, indices, i);
                }
                else
                {
                    invalidIndex = true;
                    return default(IndexLookupInformation);
                }
            }

            invalidIndex = false;
            return new IndexLookupInformation()
            {
                Indices = indices,
                IndicesToCheck = indicesToCheck != null ? indicesToCheck.Select(index => index.Item2).ToList() : null
            };
        }

        /// <summary>
        /// Maps the type's validity onto IdentInvalidType or IdentOk.
        /// </summary>
        public static IdentStates CheckForValidType(this IImType type)
        {
            if (type.IsValidType == false)
                return IdentStates.IdentInvalidType;

            return IdentStates.IdentOk;
        }

        /// <summary>
        /// GetParentSpecificStatement for Tags 
        /// </summary>
        public static ParentSpecificStatement GetParentSpecificStatement([NotNull] IImTag tag)
        {
            // Only the tag's own type class counts: Timer and Counter map to their statements, and
            // everything else gives None.
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            var operandType = tag.TypeAndBitsize.TypeClass;
            if (operandType == TypeClass.TypeTimer)
            {
                return ParentSpecificStatement.BrivobexIecTimer;
            }

            if (operandType == TypeClass.TypeCounter)
            {
                return ParentSpecificStatement.BrivobexIecCounter;
            }

            return ParentSpecificStatement.None;
        }
        /// <summary>
        /// Gets the member's specific statement for certain known timer/counter types
        /// Should be applied to structure members or array elements right away
        /// Like MyIecTimer.PT or MyArrOfIecTimers[4].IN
        /// </summary>
        public static ParentSpecificStatement GetParentSpecificStatement(this IMember member, ITypeOperand blockIdent = null)
        {
            // The member's own Timer or Counter type wins; otherwise CheckParent decides from its
            // name and parent. A null member throws.
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            var operandType = member.TypeData.OperandType;
            if (operandType == TypeClass.TypeTimer)
            {
                return ParentSpecificStatement.BrivobexIecTimer;
            }

            if (operandType == TypeClass.TypeCounter)
            {
                return ParentSpecificStatement.BrivobexIecCounter;
            }

            return CheckParent(member, blockIdent);
        }

        /// <summary>
        /// Decides from the member name and its parent whether the member belongs to a timer or
        /// counter instance or to a string. blockIdent narrows the search: data type blocks may
        /// give the statement straight from their system data type, and DBs of the system data type
        /// kind use the master block they were generated from.
        /// </summary>
        private static ParentSpecificStatement CheckParent(IMember member, ITypeOperand blockIdent)
        {
            if (member == null)
            {
                return ParentSpecificStatement.None;
            }

            ITypeData parentsTypeData = null;

            // Parent type data is gathered only when no block is given, for a DB that is not of
            // the system data type kind, or for a data type block not linked to a timer or
            // counter. In all other cases it stays null, which lets a data type block take the
            // statement from its system data type below.
            if (blockIdent == null ||
                (blockIdent is DBBlock && (int)((DBBlock)blockIdent).TypeOfDB != (int)BlockClass.SysDataType) ||
                (blockIdent is DataTypeBlock && IsLinkedToIecTimerCounter((IDataTypeBlock)blockIdent) == false))
            {
                var parent = member.Parent as IMember;
                if (parent == null)
                {
                    return ParentSpecificStatement.None;
                }

                parentsTypeData = parent.TypeData;
            }

            var result = ParentSpecificStatement.None;

            var upperCasedMemberName = member.Name.ToUpper(CultureInfo.InvariantCulture);

            // Upper-casing with the invariant culture makes these names match regardless of case;
            // for example, "et" and "Et" both match "ET".
            switch (upperCasedMemberName)
            {
                case "ET":
                case "Q":
                case "CD":
                case "CU":
                case "LD":
                case "QD":
                case "QU":
                case "R":
                    if (blockIdent == null)
                    {
                        result = ParentIsIecTimerOrIecCounter(member);
                    }
                    else if (blockIdent is DataTypeBlock)
                    {
                        var sdtBlock = blockIdent.GetBlockBL();
                        if (parentsTypeData == null)
                        {
                            result = GetParentSpecificStatementFromSDT(sdtBlock);
                        }
                        else
                            result = ParentIsIecTimerOrIecCounter(member);
                    }
                    else
                    {
                        var block = blockIdent.GetBlockBL();
                        if (block == null)
                            return result;

                        var dbBlock = block as IDataBlock;
                        if (dbBlock != null)
                        {
                            // For DBs of the system data type kind, the statement comes from the
                            // operand type of the master block the DB was generated from, not from
                            // the member's parent.
                            if ((int)dbBlock.DatablockType.Type == (int)BlockClass.SysDataType)
                                return OperandTypeToParentSpecificStatement(GetOperandTypeOfIecplObjectBlock(GetGeneratedFromMasterCoreObject(dbBlock)));
                        }

                        return ParentIsIecTimerOrIecCounter(member);
                    }
                    break;            
                default:
                    // For other names, only members whose parent is a string are checked, so a
                    // character element inside a string can be reported.
                    if (parentsTypeData != null && parentsTypeData.IsAnyString)
                        result = ParentIsIecTimerOrIecCounter(member);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Linked means the data type block's system data type maps to the timer or counter
        /// statement; a string mapping does not count.
        /// </summary>
        private static bool IsLinkedToIecTimerCounter(IDataTypeBlock typeOperand)
        {
            var parentSpecificStatementFromSDT = GetParentSpecificStatementFromSDT(typeOperand.GetBlockBL());
            return parentSpecificStatementFromSDT == ParentSpecificStatement.BrivobexIecCounter ||
                   parentSpecificStatementFromSDT == ParentSpecificStatement.BrivobexIecTimer;
        }

        /// <summary>
        /// A null object gives Undef. Blocks that are not system data types map through their block
        /// class. System data types parse their original part name and fall back to TypeStruct when
        /// it does not parse.
        /// </summary>
        internal static TypeClass GetOperandTypeOfIecplObjectBlock(this IIECPLObject iecplObject)
        {
            if (iecplObject == null)
                return TypeClass.Undef;

            if (iecplObject.Blocktype != BlockClass.SysDataType)
                return iecplObject.Blocktype.BlockType2OperandType();

            return ((IGeneralBlockSourceData)((IBusinessLogicObject)iecplObject).CoreObject.GetAttributeSet(typeof(IGeneralBlockSourceData))).OriginalPartName.ParseOperandType().GetValueOrDefault(TypeClass.TypeStruct);
        }

        /// <summary>
        /// Only system data type blocks give a statement, taken from their software type's class;
        /// null or other blocks give None.
        /// </summary>
        private static ParentSpecificStatement GetParentSpecificStatementFromSDT(IIECPLObject sdtBlock)
        {
            if (sdtBlock == null || sdtBlock.Blocktype != BlockClass.SysDataType)
                return ParentSpecificStatement.None;

            return OperandTypeToParentSpecificStatement(sdtBlock.SwType.TypeClass);
        }

        /// <summary>
        /// Takes the DB number from a Pointer or Any constant; other types, and DB 0, pass at once.
        /// The DB lookup runs without searching libraries and outside a transaction, and a DB is
        /// used only when exactly one matches. A symbolic-only DB turns the result into
        /// IdentSymbolicAccessOnlyToSymbolicBlock, except for Any constants or when the lookup
        /// reported a unit access violation. Otherwise the lookup's state is returned.
        /// </summary>
        public static IdentStates CheckAbsAnyPointerConstant(TypeClass operandType, IInitInfo initInfo, ICoreObject target, bool hasOnlineParent)
        {
            int dbNumber = 0;
            if (operandType == TypeClass.TypePointer)
            {
                dbNumber = initInfo.PointerVal.DbNumber;
            }
            else if (operandType == TypeClass.TypeAny)
            {
                dbNumber = initInfo.AnyVal.pointer_val.DbNumber;
            }

            if (dbNumber == 0)
            {
                return IdentStates.IdentOk;
            }

            // Now we really have to check if the DB-Number is valid
            ICoreObject dbBlock = null;

            var numOfDBBlocks = FindBlock(target, hasOnlineParent, BlockClass.Db, dbNumber, false, false, out IdentStates identState);
            if (numOfDBBlocks != null && numOfDBBlocks.Count == 1)
            {
                dbBlock = numOfDBBlocks[0];
            }

            if (dbBlock != null
                && (identState & IdentStates.IdentNotUnitAccess) != IdentStates.IdentNotUnitAccess
                && operandType != TypeClass.TypeAny
                && IsSymbolicOnlyBlock(dbBlock))
            {
                identState = IdentStates.IdentSymbolicAccessOnlyToSymbolicBlock;
            }

            return identState;
        }

        /// <summary>
        /// Evaluate consttant A-Ref's and check, if the range of the referenced address value is allowed on the given PLC. 
        /// </summary>
        /// <param name="constantValue">Constant value with data type 'ARef'.</param>
        /// <param name="mddService"> Used to determine MAx.I/Q/... </param>
        /// <returns>IdentStates Value of the compiled constant. </returns>
        internal static IdentStates CheckARefConstant(IInitInfo constantValue, IMDDService mddService)
        {
            // Builds the PLC limits from the MDD service and checks against them in the overload
            // below.
            var tagInfo = MddTagInfo.FromMddService(mddService);

            return CheckARefConstant(constantValue, tagInfo);
        }

        /// <summary>
        /// Evaluate consttant A-Ref's and check, if the range of the referenced address value is allowed on the given PLC. 
        /// </summary>
        /// <param name="constantValue">Constant value with data type 'ARef'.</param>
        /// <param name="tagInfo">Used to determine MAx.I/Q/... </param>
        internal static IdentStates CheckARefConstant(IInitInfo constantValue, MddTagInfo tagInfo)
        {
            // Only ConstRef constants are checked. The range comes from bits 24 to 26 of the value
            // and the bit address from its low bits, so any top flag set by
            // GetAddressConstantValue is ignored.
            if (constantValue.DataType != TypeClass.ConstRef)
                return IdentStates.IdentOk;

            var rangeOfARef = GetRangeOfARefValue(constantValue.Value64);
            uint bitAddress = GetBitAddressOfARefValue(constantValue.Value64);

            switch (rangeOfARef)
            {
                case OperandRange.IpAccess:
                case OperandRange.QpAccess:
                case OperandRange.MpAccess:
                    // Without limit data, I, Q and M addresses pass. With it, a 1-bit access must
                    // fit below the configured maximum for its range.
                    if (tagInfo == null)
                        return IdentStates.IdentOk;

                    if (EamtzOutOfRange(rangeOfARef, bitAddress, tagInfo, 1))
                        return IdentStates.IdentInvalidRange;

                    break;

                case OperandRange.DbAccess:
                    // DB addresses may reach at most 65535 times 8, or 524280, bits.
                    if (bitAddress > (65535 * 8))
                        return IdentStates.IdentInvalidRange;

                    break;
            }

            return IdentStates.IdentOk;
        }

        /// <summary>
        /// Range codes 1 to 3 map to the OperandRange with the code's value plus one; for example,
        /// 0x02000000 gives code 2 and OperandRange value 3. Code 6 gives DbAccess, and any other
        /// code gives NoOperand.
        /// </summary>
        private static OperandRange GetRangeOfARefValue(ulong aRefValue)
        {
            uint rangeCode = (uint)((aRefValue >> 24) & 0x7);
            if (rangeCode >= 1 && rangeCode <= 3)
                return (OperandRange)(rangeCode + 1);
            if (rangeCode == 6)
                return OperandRange.DbAccess;

            return OperandRange.NoOperand;
        }

        /// <summary>
        /// Bits 3 to 18 hold the byte number and bits 0 to 2 the bit number. For example, 0x53
        /// gives byte 10 and bit 3, so bit address 10 * 8 + 3 = 83.
        /// </summary>
        private static uint GetBitAddressOfARefValue(ulong aRefValue)
        {
            return (uint)(((aRefValue >> 3) & 0xFFFF) * 8 + (aRefValue & 0x7));
        }

        /// <summary>
        /// Looks at the member's parent, skipping a section node, and maps its operand type to a
        /// statement. A parent that is an array gives None, so array elements are not reported as
        /// timer or counter parts.
        /// </summary>
        public static ParentSpecificStatement ParentIsIecTimerOrIecCounter(IMember member)
        {
            if (member == null)
            {
                return ParentSpecificStatement.None;
            }

            var grandParentMember = member.Parent;

            if (grandParentMember.IsSection)
                grandParentMember = grandParentMember.Parent;

            if (grandParentMember.TypeData.IsArray)
                return ParentSpecificStatement.None;

            return OperandTypeToParentSpecificStatement(grandParentMember.TypeData.OperandType);            
        }

        /// <summary>
        /// Splits the path into three parallel arrays of the same length. The indices arrays are
        /// shared with the path elements, not copied.
        /// </summary>
        public static void FractionizeStructurePath(
            PathElement[] structurePath,
            out string[] pathStrings, out int[][] indexRefIds, out DerefFlags[] derefFlags)
        {
            pathStrings = new string[structurePath.Length];
            indexRefIds = new int[structurePath.Length][];
            derefFlags = new DerefFlags[structurePath.Length];

            for (int i = 0; i < structurePath.Length; i++)
            {
                pathStrings[i] = structurePath[i].Element;
                indexRefIds[i] = structurePath[i].Indices;
                derefFlags[i] = structurePath[i].DerefFlagsValue;
            }
        }

        /// <summary>
        /// Wraps the ident manager's Get in a resolver; the cast to IIdentPrivate throws for idents
        /// that do not implement it.
        /// </summary>
        internal static AccessPathLookupInformation ConvertPathElementToAccessPath(this PathElement[] structurePath, bool cutAwayFirstElement, IBaseIdentManager bim)
        {
            if (bim == null)
            {
                throw new ArgumentNullException("bim");
            }

            return ConvertPathElementToAccessPath(structurePath, cutAwayFirstElement,
                refId => (IIdentPrivate)bim.Get((int)refId));
        }

        /// <summary>
        /// Builds an AccessPath from path elements, skipping the first one when cutAwayFirstElement
        /// is set. Each index ref id resolves to an integer, with non-constant indices getting the
        /// Int32.MinValue placeholder. Constants whose value is itself Int32.MinValue are recorded
        /// as (path position, dimension) pairs in IndicesToCheck, which BlockInterfaceLookup passes
        /// to HasValidMemberIndices. Elements without indices get a null index array.
        /// </summary>
        public static AccessPathLookupInformation ConvertPathElementToAccessPath(this PathElement[] structurePath, bool cutAwayFirstElement, Func<RefId, IIdentPrivate> getIdentFunc)
        {
            var accessPath = new AccessPath();

            int upperBound = cutAwayFirstElement ? structurePath.Length - 1 : structurePath.Length;

            IList<Tuple<int, int>> indicesToCheck = null;

            for (int i = 0; i < upperBound; i++)
            {
                var pathElement = structurePath[cutAwayFirstElement ? i + 1 : i];
                int[] arrayOfIndices = null;

                if (pathElement.Indices != null &&
                    pathElement.Indices.Length > 0)
                {
                    var arrayLength = pathElement.Indices.Length;
                    arrayOfIndices = new int[arrayLength];
                    for (var j = 0; j < arrayLength; j++)
                    {
                        int refIdOfCurrentElement = pathElement.Indices[j];
                        // first get the Index:
                        IIdentPrivate currentIndex = getIdentFunc.Invoke((RefId)refIdOfCurrentElement);
                        if (currentIndex == null)
                        {
                            // An index ref id that does not resolve means the path is out of step
                            // with the ident manager, so this throws rather than guessing an
                            // index.
                            throw new InvalidOperationException("currentIndex");
                        }

                        var constantValue = GetConstantValueFromCurrentIndex(currentIndex);
                        indicesToCheck = GetUpdatedIndicesToCheck(j, indicesToCheck, i, constantValue);

                        UpdateIndices(constantValue, arrayOfIndices, j);
                    }
                }

                accessPath.Add(pathElement.Element, arrayOfIndices);
            }

            return new AccessPathLookupInformation()
            {
                AccessPath = accessPath,
                IndicesToCheck = indicesToCheck
            };
        }

        /// <summary>
        /// A null input gives an empty array, never null. Each parameter is copied with its
        /// position and type converted to the ident enums.
        /// </summary>
        [NotNull]
        public static TemplateParameter[] ConvertArrayOfTemplateParameter([CanBeNull] ArrayOfTemplateParameter arrayOfTemplateParameter)
        {
            if (arrayOfTemplateParameter == null)
                return new TemplateParameter[0];

            var result = new TemplateParameter[arrayOfTemplateParameter.Count];

            for (int i = 0; i < arrayOfTemplateParameter.Count; i++)
            {
                var tp = arrayOfTemplateParameter[i];

                result[i] = new TemplateParameter(
                    tp.Max,
                    tp.Min,
                    tp.Name,
                    tp.Pos.ToIdentTemplatePos(),
                    tp.Type.ToIdentTemplateType(),
                    tp.Visible);
            }
            return result;
        }

        /// <summary>
        /// ReadOnly maps to Public with readOnly set, and unknown values also fall back to Public.
        /// </summary>
        public static Accessibility RuntimeAccessibilityToAccessibilityType(RuntimeAccessibility runtimeAccessibility, out bool readOnly)
        {
            readOnly = false;
            switch (runtimeAccessibility)
            {
                case RuntimeAccessibility.Protected:
                    return Accessibility.Protected;

                case RuntimeAccessibility.ReadOnly:
                    readOnly = true;
                    return Accessibility.Public;

                case RuntimeAccessibility.Public:
                    return Accessibility.Public;

                case RuntimeAccessibility.Private:
                    return Accessibility.Private;

                default:
                    return Accessibility.Public;
            }
        }

        /// <summary>
        /// Turns the byte maximum into the last bit address where an access of bitSize still fits:
        /// (Max + 1) * 8 - bitSize. For example, MaxI 127 with bitSize 8 gives 1016, so 1016 passes
        /// and 1017 fails. Timer and counter numbers are compared with MaxT and MaxC directly.
        /// </summary>
        internal static bool EamtzOutOfRange(OperandRange range, uint bitAddress, [NotNull] IMDDService mddService, uint bitSize)
        {
            if ((range == OperandRange.IpAccess) && (bitAddress > ((mddService.EditAttributes.MaxI + 1) * 8) - bitSize))
                return true;
            else if ((range == OperandRange.QpAccess) && (bitAddress > ((mddService.EditAttributes.MaxQ + 1) * 8) - bitSize))
                return true;
            else if ((range == OperandRange.MpAccess) && (bitAddress > ((mddService.EditAttributes.MaxM + 1) * 8) - bitSize))
                return true;
            else if ((range == OperandRange.TimerRange) && (bitAddress > (mddService.EditAttributes.MaxT)))
                return true;
            else if ((range == OperandRange.CounterRange) && (bitAddress > (mddService.EditAttributes.MaxC)))
                return true;

            return false;
        }

        /// <summary>
        /// The same rules as the overload above, but a maximum of 0 in the tag info means the range
        /// is not available, so any address in it is out of range.
        /// </summary>
        internal static bool EamtzOutOfRange(OperandRange range, uint bitAddress, MddTagInfo info, uint bitSize)
        {
            if ((range == OperandRange.IpAccess) && (info.MaxI == 0 || bitAddress > (info.MaxI + 1) * 8 - bitSize))
                return true;
            else if ((range == OperandRange.QpAccess) && (info.MaxQ == 0 || bitAddress > (info.MaxQ + 1) * 8 - bitSize))
                return true;
            else if ((range == OperandRange.MpAccess) && (info.MaxM == 0 || bitAddress > (info.MaxM + 1) * 8 - bitSize))
                return true;
            else if ((range == OperandRange.TimerRange) && (info.MaxT == 0 || bitAddress > (info.MaxT)))
                return true;
            else if ((range == OperandRange.CounterRange) && (info.MaxC == 0 || bitAddress > (info.MaxC)))
                return true;

            return false;
        }

        /// <summary>
        /// Only the volatile and classic areas are limited. Without an MDD service, a fixed bit
        /// limit applies. A 1500 PLC with Plus edit attributes uses the per-block maximum;
        /// otherwise the larger of the cycle and event maxima is used. Either value, plus one,
        /// counts in bytes. For example, a maximum of 255 gives 2048 bits, so an 8-bit access at
        /// 2040 fits and a 16-bit one does not.
        /// </summary>
        internal static bool LocalAddressOutOfRange(uint bitAddress, IMDDService mddService, uint bitSize, ParameterArea accessedArea, bool is1500Plc)
        {
            if (accessedArea != ParameterArea.VolatileArea && accessedArea != ParameterArea.ClassicArea)
                return false;

            if (mddService == null)
                return (bitAddress + bitSize) > 52429688u;

            int localMaxInBits = (mddService.EditAttributes is IMDDPlusServiceEdit && is1500Plc ? ((IMDDPlusServiceEdit)mddService.EditAttributes).MaxLperBlock + 1 : (Math.Max(mddService.EditAttributes.MaxLCycle, mddService.EditAttributes.MaxLEvent) + 1)) * 8;

            return (bitAddress + bitSize) > localMaxInBits;
        }

        /// <summary>
        /// A path of one element or fewer has nothing to look up and comes back as IsTemplate, with
        /// the path and modifier unchanged. Otherwise slice access is resolved first, which may
        /// rewrite the path and the modifier, and then the path is converted without cutting and
        /// looked up in the block interface.
        /// </summary>
        internal static CheckAccessModifierResult CheckAccessModifier(
            this IIECPLObject block,
            [NotNull] Func<RefId, IIdentPrivate> identByRefId,
            PathElement[] structurePath,
            AccessModifier modifier,
            bool modifierIsValid)
        {
            if (structurePath.Length <= 1)
                return new CheckAccessModifierResult(
                    result: new AccessResult(AccessLookupResult.IsTemplate),
                    structurePath: structurePath,
                    modifier: modifier,
                    modifierIsValid: modifierIsValid);

            modifierIsValid = CheckAccessModifier(block, ref structurePath, ref modifier);

            var ailookupResult = ConvertPathElementToAccessPath(structurePath, false, identByRefId);

            var result = BlockInterfaceLookup(block, ailookupResult.AccessPath, ailookupResult.IndicesToCheck);

            // For a simple array result, the modifier must apply to the array's element type: that
            // type must be a simple integer or bit string, and RecalculateType must accept the
            // modifier on it.
            if (result.State == AccessLookupResult.IsSimpleArray)
            {
                var opType = result.Member.TypeData.GetArrayOperandType();
                if (!IsSimpleDataType(opType) || !RecalculateType(
                    ref opType,
                    modifier)
                        )
                {
                    modifierIsValid = false;
                }
            }

            return new CheckAccessModifierResult(
                    result: result,
                    structurePath: structurePath,
                    modifier: modifier,
                    modifierIsValid: modifierIsValid);
        }

        /// <summary>
        /// Resolves slice access either inside the given path or, when the complete path is passed,
        /// inside a cut path. Both ref parameters receive the rewritten path and modifier. It
        /// returns false when there is no modifier, when the modifier is invalid, or when a
        /// non-zero modifier is used on a classic PLC.
        /// </summary>
        internal static bool CheckAccessModifier(IIECPLObject block, ref PathElement[] structurePath,
            ref AccessModifier modifier, PathElement[] completePathElements = null)
        {
            var structureAccess = completePathElements != null
                ? new StructuredPath(structurePath).ResolveSliceAccess_InsideCuttedPath(modifier, completePathElements)
                : new StructuredPath(structurePath).ResolveSliceAccess_InsidePath(modifier);
            structurePath = structureAccess.Item2.Elements;
            modifier = structureAccess.Item3;

            var modifierCheckResult = structureAccess.Item1;
            if (modifierCheckResult == ModifierCheck.IsNoModifier)
            {
                return false;
            }

            if ((short)modifier != 0 && block.PLC.IsClassicPLC
                || modifierCheckResult == ModifierCheck.InvalidModifier)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An element counts as an index navigator when its parent is an array, String or WString.
        /// A null member, or a parent that is a section or the root, gives false.
        /// </summary>
        public static bool IsIndexNavigator(
            [CanBeNull] IMember member)
        {
            if (member == null)
                return false;

            var parentMember = member.Parent;
            if (parentMember.IsSection || parentMember is IMemberRoot)
                return false;

            var sdtType = parentMember.TypeData.GetArrayOperandType();
            switch (sdtType)
            {
                case TypeClass.TypeArray:
                case TypeClass.TypeString:
                case TypeClass.TypeWString:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Chooses the array or string check from the parent's type data; any other parent gives
        /// HasNoIndex without changing the state.
        /// </summary>
        private static HasIndex CheckIndex(IBaseIdentManager identManager, IMember member, PathElement pathElement, ref IdentStates identState)
        {
            var hasIndex = HasIndex.HasNoIndex;

            var typeData = member.Parent.TypeData;

            if (typeData.IsArray)
            {
                hasIndex = CheckArrayIndex(identManager, member, pathElement, ref identState);
            }
            else if (typeData.IsAnyString)
            {
                hasIndex = CheckStringIndex(identManager, member, pathElement, ref identState);
            }

            return hasIndex;
        }

        /// <summary>
        /// Checks at most as many dimensions as both the declaration and the path provide. Null
        /// idents are skipped. A non-constant index sets HasIndexNotConstant, and later constant
        /// indices cannot undo that. For constants of up to 32 bits on non-dynamic arrays, the
        /// constant must equal the member's own index (unless it is the Int32.MinValue
        /// placeholder), or IdentManagerException is thrown.
        /// </summary>
        private static HasIndex CheckArrayIndex(IBaseIdentManager identManager, IMember member, PathElement pathElement, ref IdentStates identState)
        {
            var hasIndex = HasIndex.HasNoIndex;

            if (!member.MemberID.HasIndices)
            {
                return hasIndex;
            }

            var dimensions = member.Parent.TypeData.ArrayDimensions;
            var dyn = dimensions.Any(dim => dim.IsDynamic);
            for (var currentDimension = 0; currentDimension < Math.Min(dimensions.Length, pathElement.Indices.Length); currentDimension++)
            {
                var currentIndexIdent = identManager.Get(pathElement.Indices[currentDimension]);
                if (currentIndexIdent == null)
                    continue;

                var currentConstantIndex = currentIndexIdent as IConstant;

                if (currentConstantIndex == null)
                {
                    hasIndex = HasIndex.HasIndexNotConstant;
                    continue;
                }

                if (hasIndex != HasIndex.HasIndexNotConstant)
                    hasIndex = HasIndex.HasIndexConstant;

                var initInfo = currentConstantIndex.ConstantValue;
                if (initInfo.DataType.TypeToBitsize() <= 32)
                {
                    if (dyn == false)
                    {
                        var memberIndex = member.MemberID.LastIndex[currentDimension];
                        if (initInfo.DintVal > Int32.MinValue &&
                            initInfo.DintVal != memberIndex)
                        {
                            throw new IdentManagerException("different indices");
                        }

                        // The placeholder on a dimension with a finite lower bound marks the ident
                        // as not valid.
                        if ((initInfo.DintVal == Int32.MinValue) && (dimensions[currentDimension].LowerBound > Int32.MinValue))
                        {
                            identState = (identState & ~IdentStates.IdentValid) | IdentStates.IdentNotValid;
                        }

                        // For example, with bounds 1 to 10, a member index of 11 clears IdentValid
                        // and sets IdentIndexOutOfRange.
                        if (memberIndex < dimensions[currentDimension].LowerBound ||
                            memberIndex > dimensions[currentDimension].UpperBound)

                        {
                            identState = (identState & ~IdentStates.IdentValid) | IdentStates.IdentIndexOutOfRange;
                        }
                    }
                }
                else
                {
                    // Wider constants are flagged as an unsuitable index type without clearing
                    // IdentValid.
                    identState = identState | IdentStates.IdentIndexNotValidType;
                }
            }

            return hasIndex;
        }

        /// <summary>
        /// Checks only the last index of the path element, compared with the last entry of the
        /// member's last index group. A mismatch for a constant of up to 32 bits that is not the
        /// placeholder throws. A non-constant index gives HasIndexNotConstant, and an unresolved
        /// ident gives HasNoIndex.
        /// </summary>
        private static HasIndex CheckStringIndex(IBaseIdentManager identManager, IMember member, PathElement pathElement, ref IdentStates identState)
        {
            var hasIndex = HasIndex.HasNoIndex;
            if (member.MemberID.HasIndices == false)
                return hasIndex;

            var currentIndexIdent = identManager.Get(pathElement.Indices[pathElement.Indices.GetUpperBound(0)]); // the last index item is the char index
            if (currentIndexIdent == null)
                return hasIndex;

            // if last dimension is accessed, it is possible to access string level otherwise it is possible to access char level
            var currentConstantIndex = currentIndexIdent as IConstant;
            if (currentConstantIndex != null)
            {
                var memberIndex = member.MemberID.IndicesArray.Last().Last();
                var initInfo = currentConstantIndex.ConstantValue;
                if (initInfo.DintVal > Int32.MinValue &&
                    initInfo.DintVal != memberIndex &&
                    initInfo.DataType.TypeToBitsize() <= 32)
                {
                    throw new IdentManagerException("different indices");
                }

                if (hasIndex != HasIndex.HasIndexNotConstant)
                    hasIndex = HasIndex.HasIndexConstant;

                if (initInfo.DintVal == Int32.MinValue)
                //the compiler returns integer.min_value for constants that can't be indexed (explicit index are handled as indices here)
                //because they are not inside valid ranges. strings[true], arrays[call fb()]
                {
                    identState = (identState & ~IdentStates.IdentValid) | IdentStates.IdentNotValid;
                }
                // The character position must equal the member's index and lie from 1 to the
                // string's maximum length; for example, index 11 on a String[10] clears IdentValid
                // and sets IdentIndexOutOfRange.
                if (initInfo.DintVal != memberIndex ||
                    memberIndex < 1 ||
                    memberIndex > member.Parent.TypeData.MaxStringLength)
                {
                    identState = (identState & ~IdentStates.IdentValid) | IdentStates.IdentIndexOutOfRange;
                }
            }
            else
                hasIndex = HasIndex.HasIndexNotConstant;

            return hasIndex;
        }

        /// <summary>
        /// Only instance DBs, of an FB or of an FB template, are compared; null objects, textual
        /// references, other DBs and missing or unresolved source blocks all pass. The DB's
        /// structure timestamp must differ from its source block's by fewer than 4 ticks; for
        /// example, 1000 against 1003 passes and 1000 against 1004 fails. A missing business logic
        /// or timestamp throws.
        /// </summary>
        internal static bool CheckDbOfFbUdtTimestamp(ICoreObject instanceDb)
        {
            if (instanceDb == null || instanceDb.IsTRef)
                return true;

            var dataBlock = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(instanceDb) as IDataBlock;
            if (dataBlock == null)
                throw new IdentManagerException("Block without BusinessLogic");

            if (dataBlock.DatablockType.Type != DatablockType.IsInstanceDB &&
                dataBlock.DatablockType.Type != DatablockType.IsInstanceDBofFBTemplate)
            {
                return true;
            }

            var sourceBlock = instanceDb.GetSourceBlockOfIDB(false);
            if (sourceBlock == null || sourceBlock.IsTRef)
                return true;

            var sourceTimeStamps = sourceBlock.GetIECPLObject()?.TimeStamps;
            if (sourceTimeStamps == null)
                throw new IdentManagerException("Block does not provide time stamp BL.");

            return Math.Abs(sourceTimeStamps.StructureModified.Ticks - dataBlock.TimeStamps.StructureModified.Ticks) < 4;
        }

        /// <summary>
        /// Each recorded (path position, dimension) pair must hold the Int32.MinValue placeholder
        /// in the resolved member's indices. For example, pair (0, 1) with member indices [[3,
        /// MinValue]] passes, while [[3, 4]] fails. No list means nothing to check, a null member
        /// fails, and a member without indices throws.
        /// </summary>
        internal static bool HasValidMemberIndices(this IMember member, IList<Tuple<int, int>> indicesToCheck)
        {
            if (indicesToCheck == null)
                return true;

            if (member == null)
            {
                return false;
            }

            if (!member.MemberID.HasIndices)
            {
                throw new IdentManagerException("unexpected member with no array indices: " +
                    MemberUtilities.GetFullName(member, ':', null) + "[" + member.MemberID + "]");
            }
            var indicesArray = member.MemberID.IndicesArray;
            foreach (var indexToCheck in indicesToCheck)
            {
                if (indicesArray[indexToCheck.Item1][indexToCheck.Item2] != Int32.MinValue)
                    return false;

            }
            return true;
        }

        /// <summary>
        /// The cast throws InvalidCastException for member implementations that do not implement
        /// IMemberInternal.
        /// </summary>
        internal static bool IsReferenceFreeAccess(this IMember member)
        {
            return ((IMemberInternal)member).IsReferenceFreeAccess;
        }

        /// <summary>
        /// Looks up the exact runtime type in the table. By default an unknown type throws; with
        /// throwIfNotFound false it gives Undef.
        /// </summary>
        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        internal static IdentBusinessLogics IdentType2IdentBL(Type identType, bool throwIfNotFound = true)
        {
            if (IdentType_To_IdentBusinessLogic.ContainsKey(identType))
                return IdentType_To_IdentBusinessLogic[identType];

            if (throwIfNotFound)
                throw new InvalidOperationException("unknown ident type: " + identType.FullName);

            return IdentBusinessLogics.Undef;
        }

        /// <summary>
        /// Converts framework access objects into ident access objects, keeping their order; the
        /// backward loop fills each slot independently. Index lists are copied, and an object
        /// without indices gets a one-element array holding 0. Types are rebuilt through the
        /// compatibility wrapper factory, and the dereference flags are always DerefNone.
        /// </summary>
        [CanBeNull]
        public static IAccessObject[] ArrayOfAccessObjToAccessObjects(
            ArrayOfAccessObj frameAccessObjs, ISimaticStorage simaticStorage = null)
        {
            if (frameAccessObjs == null)
                return null;

            var accessObjects = new IAccessObject[frameAccessObjs.Count];

            for (var it = frameAccessObjs.Count - 1; it >= 0; --it)
            {
                int[] index;

                var oldao = frameAccessObjs[it];
                if (oldao.Index != null)
                {
                    index = new int[oldao.Index.Count];
                    for (var i = 0; i < oldao.Index.Count; ++i)
                        index[i] = oldao.Index[i];
                }
                else
                {
                    //none indexed access.
                    index = new int[1];
                }

                var splType = SplTypes.GetCompatibilityWrapperFactory().CreateType(
                    oldao.Type.Type.ToTypeClass(), (uint)oldao.Type.Number, oldao.Type.TypeName);

                var splArrayType = SplTypes.GetCompatibilityWrapperFactory().CreateType(
                    oldao.ArrayType.Type.ToTypeClass(), (uint)oldao.ArrayType.Number, oldao.ArrayType.TypeName);

                var identAccessObj = new AccessObject(
                    oldao.Name,
                    index,
                    ImTypeFactory.CreateImTypeFromSplType(splType),
                    ImTypeFactory.CreateImTypeFromSplType(splArrayType),
                    oldao.RelBitOffset,
                    oldao.RelBitSize,
                    DerefFlags.DerefNone,
                    simaticStorage);

                accessObjects[it] = identAccessObj;
            }
            return accessObjects;
        }

        /// <summary>
        /// Changes the given objects in place and returns the same array. Every element must be an
        /// AccessObject or the cast throws.
        /// </summary>
        public static IAccessObject[] SetSimaticStorageIdentForAccessObjects(
            this IAccessObject[] accessObjects,
            ISimaticStorage simaticStorage)
        {
            if (accessObjects == null)
                return null;

            foreach (var accessObj in accessObjects)
            {
                var ao = (AccessObject)accessObj;
                ao.SimaticStorageIdent = simaticStorage;
            }
            return accessObjects;
        }

        /// <summary>
        /// Makes new AccessObjects with copied index arrays, so the clones and the source do not
        /// share them. The dereference flags and sizes are kept, while the storage ident is
        /// replaced by the argument, which defaults to null. An object without indices gets a
        /// one-element array holding 0.
        /// </summary>
        [CanBeNull]
        public static IAccessObject[] Clone_AccessObjects_AndExchangeIdent(
            IAccessObject[] frameAccessObjs, ISimaticStorage simaticStorage = null)
        {
            if (frameAccessObjs == null)
                return null;

            IAccessObject[] accessObjects = new AccessObject[frameAccessObjs.Length];

            for (var i = frameAccessObjs.Length - 1; i >= 0; i--)
            {
                int[] index;

                var oldao = (AccessObject)frameAccessObjs[i];
                var oldIndex = oldao.RefIdIndices;
                if (oldIndex != null)
                {
                    index = new int[oldIndex.Length];
                    for (var j = 0; j < oldIndex.Length; j++)
                        index[j] = oldIndex[j];
                }
                else
                {
                    //none indexed access.
                    index = new int[1];
                }

                IAccessObject identAccessObj = new AccessObject(
                    oldao.Name,
                    index,
                    oldao.ImType,
                    oldao.ArrayImType,
                    oldao.RelBitOffset,
                    oldao.ElementBitSize,
                    oldao.DerefFlagsValue,
                    simaticStorage);

                accessObjects[i] = identAccessObj;
            }
            return accessObjects;
        }
        /// <summary>
        /// Does the reverse of ConvertPathElementToAccessPath. Each integer index becomes a new
        /// Dint constant ident made through the callback, with its invariant-culture text as
        /// display text; for example, index -3 is created from "-3", and the path stores the new
        /// ident's RefId. The xref for these index idents is turned into a read access first.
        /// </summary>
        internal static PathElement[] CreateStructurePathFromAccessPath(this AccessPath accessPath,
            Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xrefLocation,
            Func<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation?, string, IInitInfo, FormatFlags, IConstant> constantIdentCreator,
            IParseConstants parseConstants)
        {
            var pathParts = accessPath.AccessParts;

            var structurePath = new List<PathElement>();
            var xr = xrefLocation;
            if (xr != null)
                xr = ReplaceWriteByReadAccessKind_ForXRef_UsedInsideIndexIdents(xrefLocation.Value);

            foreach (var pathPart in pathParts)
            {
                var pathElem = new PathElement { Element = pathPart.Name };

                var indices = pathPart.ArrayIndices;

                if (indices == null)
                {
                    structurePath.Add(pathElem);
                    continue;
                }

                int arrayLength = indices.Length;

                pathElem.Indices = new int[arrayLength];
                for (int j = 0; j < arrayLength; j++)
                {
                    var initInfo = parseConstants.CreateInitInfo();
                    initInfo.DintVal = indices[j];
                    initInfo.DataType = TypeClass.TypeDint;
                    initInfo.ConstantFormat = Format.SFIXHEX64;

                    var indexCC = constantIdentCreator(xr, indices[j].ToString(CultureInfo.InvariantCulture), initInfo, FormatFlags.DefaultFormatFlags);

                    pathElem.Indices[j] = indexCC.RefId;
                }
                structurePath.Add(pathElem);
            }
            return structurePath.ToArray();
        }

        /// <summary>
        /// If all the IdentNotValid bits are set, the result is exactly IdentNotValid. Otherwise
        /// any state other than exactly IdentValid loses the IdentValid bit; for example,
        /// IdentValid combined with IdentIndexOutOfRange becomes IdentIndexOutOfRange alone.
        /// </summary>
        internal static IdentStates CleanUpIdentState(this IdentStates identState)
        {
            var result = identState;
            if ((identState & IdentStates.IdentNotValid) == IdentStates.IdentNotValid)
            {
                result = IdentStates.IdentNotValid;
            }
            else if (identState != IdentStates.IdentValid)
            {
                result = identState & ~IdentStates.IdentValid;
            }

            return result;
        }

        /// <summary>
        /// Each ident's external link is synchronized before it is read, so the comparison uses the
        /// current link; this side effect also reaches idents that do not match. Elements must be
        /// Ident, because foreach casts them.
        /// </summary>
        internal static IList<IIdent> GetRelatedIdentsForObject(ICoreObject changedObject, IEnumerable<IIdent> idents)
        {
            var updatedIdentList = new List<IIdent>();
            foreach (Ident ident in idents)
            {
                ident.BaseIdentManagerPrivate.StorageManager.SynchronizeExternalLinkOfIdent(ident, false);
                var objectOfIdent = ident.GetExternalObject();
                // Ident's are bound to ICoreObject's, if the ident does not have an object
                // it may be a predefined ident.
                if (objectOfIdent != null && objectOfIdent.Equals(changedObject))
                {
                    updatedIdentList.Add(ident);
                }
            }

            return updatedIdentList;
        }

        /// <summary>
        /// Returns the datablock of the master-copy or null if none or not available.
        /// </summary>
        /// <param name="datablock"></param>
        /// <returns></returns>
        internal static IIECPLObject GetGeneratedFromMasterCoreObject(this IIECPLObject datablock)
        {
            // Follows the DB's generated-from-master link. If the link is not resolved and the
            // ident manager has an online parent, it looks up the library type for the DB's type
            // object id and takes that type's visible part, but only if there is exactly one. The
            // library object wins over the link when both exist.
            ICoreObject db = null;

            if (datablock == null)
            {
                throw new ArgumentNullException("datablock");
            }

            var instanceDb = ((IBusinessLogicObject)datablock).CoreObject;
            var linkedObject = instanceDb.GetLinkedObject(DataBlockData.GeneratedFromMaster);
            if (linkedObject == null)
            {
                // The linked object may not have been lazily resolved at this point in time
                // try to resolve relations manually.
                var identManager = instanceDb.GetIdentManagerFor() as Siemens.Welrator.Lang.IdentManager.DOL.Workflow.IdentManager;
                if (identManager != null && identManager.HasOnlineParent)
                {
                    var libService = identManager.LibService;
                    if (libService != null)
                    {
                        ICoreObject libDb = null;

                        // Get the source object in the PLC libraries
                        var typeAttributes = instanceDb.GetAttributeSet<ICoreTypeObjectAttributes>();
                        var plcType = libService.FindPlcType(typeAttributes.TypeObjectId, instanceDb.GetTarget());
                        if (plcType != null)
                        {
                            libDb = plcType.CoreObject;
                        }
                        if (libDb != null && !libDb.IsTRef)
                        {
                            using (ICoreObjectCollection linkedObjects = libDb.GetLinkedObjects(IECPLLibraryTypeData.VisibleParts))
                            {
                                if (linkedObjects != null && linkedObjects.Count == 1)
                                {
                                    db = linkedObjects[0];
                                }
                            }
                        }
                    }
                }
            }
            return (db ?? linkedObject).GetIECPLObject();
        }

        /// <summary>
        /// Array members skip the type's bit size and use the padded size from the member layout.
        /// Other members fall back to that padded size only when their type reports 0 bits; without
        /// a layout the result stays 0.
        /// </summary>
        private static uint GetBitSizeFromNavigatorItem(IMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            uint typeBitSize = 0;
            if (!member.TypeData.IsArray)
            {
                typeBitSize = member.TypeData.BitSize;
            }

            if (typeBitSize == 0)
            {
                var ml = member.MemoryLayout.Member;
                if (ml != null) typeBitSize = (uint)ml.PaddedSize;
            }
            return typeBitSize;
        }

        /// <summary>
        /// Multi-instance layouts give the size of the requested area, and member layouts give the
        /// classic padded size for the classic area and the volatile one for every other area.
        /// External types use their block's area size, but return 0 at once when the block logic is
        /// missing. Any other zero result falls back to GetBitSizeFromNavigatorItem.
        /// </summary>
        public static uint GetBitSizeFromMember(this IMember member, ParameterArea area)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            int bitSize = 0;

            var memoryLayout = member.MemoryLayout;

            if (memoryLayout.HasOffsets)
            {
                if (memoryLayout.MultiFB != null)
                {
                    switch (area)
                    {
                        case ParameterArea.ClassicArea:
                            bitSize = memoryLayout.MultiFB.ClassicAreaSize;
                            break;

                        case ParameterArea.RetainArea:
                            bitSize = memoryLayout.MultiFB.RetainAreaSize;
                            break;

                        case ParameterArea.VolatileArea:
                            bitSize = memoryLayout.MultiFB.VolatileAreaSize;
                            break;

                        default:
                            bitSize = (int)GetBitSizeFromNavigatorItem(member);
                            break;
                    }
                }
                else if (memoryLayout.Member != null)
                {
                    if (area == ParameterArea.ClassicArea)
                        bitSize = memoryLayout.Member.GetPaddedSize(MemoryLayoutKind.Classic);
                    else
                        bitSize = memoryLayout.Member.GetPaddedSize(MemoryLayoutKind.Volatile);
                }
                else if (member.TypeData.IsExternalType)
                {
                    var externalBlockLogic = member.TypeData.GetExternalBlockLogic();
                    if (externalBlockLogic == null)
                        return 0;

                    var memoryLayoutOfType = externalBlockLogic.BlockInterface.BlockMemoryLayout;
                    if (memoryLayoutOfType.Block != null)
                        bitSize = memoryLayoutOfType.Block.GetAreaSize(area);
                }
            }

            if (bitSize == 0)
                bitSize = (int)GetBitSizeFromNavigatorItem(member);

            return (uint)bitSize;
        }

        /// <summary>
        /// Null, uncompiled textual references and objects that are deleted or being deleted all
        /// count as invalid.
        /// </summary>
        internal static bool IsInvalidCoreObject(this ICoreObject coreObject)
        {
            return coreObject == null || coreObject.IsTRef || coreObject.IsDeleted || coreObject.IsDeleting;
        }

        /// <summary>
        /// Checks one index ident and returns the first failure found. The checks run in this
        /// order: presence, classic-PLC idents other than constants and expressions, validity,
        /// whether the ident can act as an index at all, and, for index-type operands only, the
        /// bounds of the dimension or string position at the given index. Idents that pass and are
        /// not of an index type return IdentOk without any bounds check.
        /// </summary>
        internal static IdentStates CheckIndexState(
            IMemberContainer navigatorItem, Ident ident, int index, bool checkTempState, bool lastIndex)
        {
            if (ident == null)
            {
                // Do not throw an exception here, handle it like a error state.
                return IdentStates.IdentIndexNotValidType;
            }

            // local and global consts are ILiteralConstants and are ok.
            if (!(ident is IConstant) && IsClassicPlcIdent(ident) && !(ident is IExpression))
            {
                return IdentStates.IdentIndexNotValidType;
            }

            // With checkTempState, the temporary state must have IdentValid set or be one of the
            // three accepted states; without it, the ident's normal validity decides.
            if (checkTempState
                && (ident.TempIdentState & IdentStates.IdentValid) != IdentStates.IdentValid
                && ident.TempIdentState != IdentStates.IdentNotMemoryLayout
                && ident.TempIdentState != IdentStates.IdentNotUnitAccess
                && ident.TempIdentState != IdentStates.IdentOk)
            {
                return IdentStates.IdentIndexNotValidType;
            }

            if (checkTempState == false && ident.IsValid() == false)
            {
                return IdentStates.IdentIndexNotValidType;
            }

            if (IsPotentialIndex(ident) == false)
            {
                return IdentStates.IdentIndexNotValidType;
            }

            var isIndexType = ident is IOperand && IsIndexType((IOperand)ident);

            // if element is not a constant
            if ((IsPotentialVariableIndex(ident) == false) && !isIndexType)
            {
                return IdentStates.IdentIndexNotValidType;
            }

            if (!isIndexType)
            {
                return IdentStates.IdentOk;
            }

            // From here on a bounds check needs the member, so a navigator that is not a member
            // throws.
            if (!(navigatorItem is IMember))
            {
                throw new IdentManagerException("memberNavigator = null");
            }

            // covers the [call Fb()] on static array access
            if (ident is Constant && ((Constant)ident).ConstantValue.DintVal == Int32.MinValue)
            {
                var parentNavigator = navigatorItem.Parent;
                if (parentNavigator != null &&
                    parentNavigator.TypeData.IsAnyString &&
                    !parentNavigator.TypeData.IsArray)
                {
                    if (lastIndex)
                    {
                        int indexValue = ((IConstant)ident).ConstantValue.DintVal;
                        if ((indexValue < 1) ||
                            (indexValue > parentNavigator.TypeData.MaxStringLength))
                        {
                            return IdentStates.IdentNotValid;
                        }
                    }
                    else
                    {
                        parentNavigator = parentNavigator.Parent;
                    }
                }

                if ((parentNavigator != null) && parentNavigator.TypeData.IsArray)
                {
                    // string[MAX]
                    var currentConstantIndex = (IConstant)ident;
                    var dimensions = parentNavigator.TypeData.ArrayDimensions[index];
                    int currentConstantIndexValue = currentConstantIndex.ConstantValue.DintVal;
                    if (!dimensions.IsDynamic && (currentConstantIndexValue < dimensions.LowerBound) ||
                        (currentConstantIndexValue > dimensions.UpperBound))
                    {
                        return IdentStates.IdentNotValid;
                    }
                }
            }

            switch (ImTypeFactory.CreateImTypeForMember((IMember)navigatorItem).TypeClass)
            {                
                case TypeClass.TypeArray:
                    if (ident is IConstant && navigatorItem.TypeData.ArrayDimensions.Length > index)
                    {
                        var currentConstantIndex = ident as IConstant;
                        var upperDimension = navigatorItem.TypeData.ArrayDimensions[index];
                        int currentConstantIndexValue = currentConstantIndex.ConstantValue.DintVal;
                        // A dynamic dimension (Array[*]) has no bounds to check against.
                        if (!upperDimension.IsDynamic &&
                            ((currentConstantIndexValue < upperDimension.LowerBound) ||
                             (currentConstantIndexValue > upperDimension.UpperBound)))
                        {
                            return IdentStates.IdentIndexOutOfRange;
                        }
                    }
                    break;

                // For example, a constant index of 11 on a String[10] gives IdentIndexOutOfRange,
                // and so does an index of 0.
                case TypeClass.TypeString:
                case TypeClass.TypeWString:
                    if (ident is IConstant)
                    {
                        int indexValue = ((IConstant)ident).ConstantValue.DintVal;
                        if ((indexValue < 1) || (indexValue > navigatorItem.TypeData.MaxStringLength))
                        {
                            return IdentStates.IdentIndexOutOfRange;
                        }
                    }
                    break;
            }

            // Any untreated definitions are left as valid states
            return IdentStates.IdentOk;
        }

        /// <summary>
        /// Without a target, the block's target context decides whether the PLC is classic;
        /// otherwise the target's own flag decides.
        /// </summary>
        private static bool IsClassicPlcIdent(Ident ident)
        {
            return (ident.BaseIdentManagerPrivate.Target == null) ?
                ident.BaseIdentManagerPrivate.Context.Block.IsClassicTarget_ByTargetContext :
                ident.BaseIdentManagerPrivate.Context.Target.IsClassicPLC;
        }

        /// <summary>
        /// Null blocks, uncompiled textual references and empty paths give IsTemplate without a
        /// lookup. Otherwise a data view is created on every call, and a result whose member lacks
        /// the placeholder at the recorded index positions is also downgraded to IsTemplate.
        /// </summary>
        internal static AccessResult BlockInterfaceLookup(this IIECPLObject block, AccessPath accessPath,
            IList<Tuple<int, int>> indicesToCheck = null)
        {
            if (block == null ||
                ((IBusinessLogicObject)block).CoreObject.IsTRef ||
                accessPath.Depth == 0)
            {
                return new AccessResult(AccessLookupResult.IsTemplate);
            }

            var lookupResult = BlockInterfaceHelper.CreateDataView(((IBusinessLogicObject)block).CoreObject).Lookup(accessPath);

            if (!HasValidMemberIndices(lookupResult.Member, indicesToCheck))
                return new AccessResult(AccessLookupResult.IsTemplate);

            return lookupResult;
        }

        /// <summary>
        /// Returns null, not an empty array, for paths of one element or fewer. For example, a
        /// 3-element path gives its last 2 elements.
        /// </summary>
        internal static PathElement[] RemoveFirstPathElement(this PathElement[] path)
        {
            PathElement[] cutaway = null;

            if (path.Length > 1)
            {
                cutaway = new PathElement[path.Length - 1];
                var j = 0;
                for (var i = 1; i < path.Length; i++)
                {
                    cutaway[j] = path[i];
                    j++;
                }
            }
            return cutaway;
        }

        /// <summary>
        /// Creates a textual reference under the parent of the external context object. Its core
        /// attributes carry the given subtype and name, uniqueness is not enforced, and it is
        /// transient when the ident manager has an online parent. Block subtypes are compared with
        /// BlockClass names to pick the object type, with online variants for code blocks, UDTs and
        /// DBs. Unknown subtypes or types throw.
        /// </summary>
        internal static ICoreObject CreateTRef(
            CoreObjectType type,
            string subType,
            string name,
            IIdentManagerPrivate identManager)
        {
            ICreateParams cParams = new CreateParams();
            IDictionary<Object, Object> initializer1 = new PEDictionary<Object, Object>();
            IDictionary<Object, Object> initializer2 = new PEDictionary<Object, Object>();
            Type typeKey = typeof(ICoreAttributes);
            initializer1.Add(typeKey, initializer2);
            initializer2.Add("Subtype", subType);
            initializer2.Add("Name", name);
            cParams.Initializer = (IDictionary)initializer1;
            cParams.MakeUnique = false;
            cParams.Transient = identManager.HasOnlineParent;

            IObjectTypeInfo objectType;
            var context = identManager.Context.ContextObject.Context;
            switch (type)
            {
                case CoreObjectType.Block:
                    // Hint SubType is mapping of BlockClass to string
                    if (subType == BlockClass.Fb.ToString() ||
                        subType == BlockClass.Fc.ToString() ||
                        subType == BlockClass.Ob.ToString() ||
                        subType == BlockClass.Sfc.ToString() ||
                        subType == BlockClass.Sfb.ToString())
                    {
                        var typeId = identManager.HasOnlineParent ? OnlineCodeBlockData.TypeId : CodeBlockData.TypeId;
                        objectType = context.Meta.GetObjectType(typeId);
                    }
                    else if (subType == IECPLInstructionProxyData.FullName)
                    {
                        objectType = context.Meta.GetObjectType(IECPLInstructionProxyData.TypeId);
                    }
                    else if (subType == BlockClass.Udt.ToString())
                    {
                        var typeId = identManager.HasOnlineParent ? OnlineUserTypeData.TypeId : UserTypeData.TypeId;
                        objectType = context.Meta.GetObjectType(typeId);
                    }
                    else if (subType == BlockClass.SysDataType.ToString())
                    {
                        objectType = context.Meta.GetObjectType(SystemDatatypeData.TypeId);
                    }
                    else if (subType == BlockClass.Db.ToString() || subType == BlockClass.IDb.ToString())
                    {
                        var typeId = identManager.HasOnlineParent ? OnlineDataBlockData.TypeId : DataBlockData.TypeId;
                        objectType = context.Meta.GetObjectType(typeId);
                    }
                    else if (subType == BlockClass.FbTemplate.ToString())
                    {
                        objectType = context.Meta.GetObjectType(FunctionBlockTemplateData.TypeId);
                    }
                    else
                    {
                        throw new IdentManagerException("Creation of a TREF with unexpexted subtype:" + subType);
                    }
                    break;
                case CoreObjectType.Eamtz:
                    objectType = context.Meta.GetObjectType(EAMTZTagData.TypeId);
                    break;
                case CoreObjectType.Constant:
                    objectType = context.Meta.GetObjectType(SimaticConstantTagData.TypeId);
                    break;
                default:
                    throw new IdentManagerException("Creation of a TREF with unexpexted type.");
            }

            ICoreObject coreObject = context.CreateTextualReference(
                identManager.ExternalContext.ContextObject.GetParent(),
                objectType, cParams);
            return coreObject;
        }

        /// <summary>
        /// A missing constant is stored as the Int32.MinValue placeholder, which later lookups
        /// treat as an unknown index.
        /// </summary>
        private static void UpdateIndices(int? constantValue, int[] indices, int indexOfRefIdOfCurrentElement)
        {
            if (!constantValue.HasValue)
            {
                indices[indexOfRefIdOfCurrentElement] = Int32.MinValue;
                return;
            }

            indices[indexOfRefIdOfCurrentElement] = constantValue.Value;
        }

        /// <summary>
        /// Constants of up to 32 bits give their DintVal; wider constants give no value.
        /// Expressions give their constant value if they have one, and anything else gives null.
        /// </summary>
        private static int? GetConstantValueFromCurrentIndex(IIdent currentIndex)
        {
            int? constantValue = new int?();
            if (currentIndex is IConstant)
            {
                var currentConstantIndex = (IConstant)currentIndex;
                var initInfo = currentConstantIndex.ConstantValue;
                if (initInfo.DataType.TypeToBitsize() <= 32)
                {
                    constantValue = initInfo.DintVal;
                }
            }
            // indices like [constantExpression]
            else if (currentIndex is IExpression && ((IExpression)currentIndex).ConstantValue.HasValue)
            {
                constantValue = ((IExpression)currentIndex).ConstantValue;
            }

            return constantValue;
        }

        /// <summary>
        /// Creates the list lazily and records (path position, dimension) only when the value
        /// equals Int32.MinValue. A null value does not compare equal, so non-constant indices are
        /// not recorded.
        /// </summary>
        private static IList<Tuple<int, int>> GetUpdatedIndicesToCheck(int indexOfRefIdOfCurrentElement, IList<Tuple<int, int>> indicesToCheck, int indexOfElementInPath, int? constantValue)
        {
            if (constantValue == Int32.MinValue)
            {
                if (indicesToCheck == null)
                    indicesToCheck = new PEList<Tuple<int, int>>();
                indicesToCheck.Add(new Tuple<int, int>(indexOfElementInPath, indexOfRefIdOfCurrentElement));
            }
            return indicesToCheck;
        }

        /// <summary>
        /// Gives null when the object has no business logic object.
        /// </summary>
        public static IIECPLTimeStamps GetIECPLTimeStamps(this ICoreObject coreObject)
        {
            var t = coreObject.GetIECPLObject();
            return t?.TimeStamps;
        }

        /// <summary>
        /// Lazy: each name becomes a path element without indices and with DerefNone, as the
        /// sequence is enumerated.
        /// </summary>
        internal static IEnumerable<PathElement> StructurePartsToPathElements(IEnumerable<string> structureParts)
        {
            return structureParts.Select(structurePart => new PathElement(structurePart, null, DerefFlags.DerefNone));
        }

        /// <summary>
        /// Gives the namespace parts of the context block. DirectLiteral scope, a context that is
        /// not a block or UDT, and an empty namespace all give an empty array.
        /// </summary>
        internal static string[] GetScopeOfContextObject(IIdentManagerContext context, OperandScope scope)
        {
            if (scope == OperandScope.DirectLiteral)
            {
                return new string[0];
            }

            if (context.ContextObject_IsABlock == false ||
                (context.ContextBL is IBlock || context.ContextBL is IUserDataType) == false)
            {
                return new string[0];
            }

            var block = context.ContextBL.GetService<INamespaceEntity>();
            var ns = block.Namespace;
            if (String.IsNullOrEmpty(ns) == false)
            {
                return NamespaceUtilities.SplitNamespaceToParts(ns);
            }

            return new string[0];
        }

        /// <summary>
        /// Hands the check to the context's unit service.
        /// </summary>
        internal static bool ContainsUnitAccessViolation(Workflow.Interfaces.IBaseIdentManagerPrivate identManager, IdentStates identState)
        {
            return (identManager.Context.UnitService.ContainsUnitAccessViolation(identState));
        }
    }
}

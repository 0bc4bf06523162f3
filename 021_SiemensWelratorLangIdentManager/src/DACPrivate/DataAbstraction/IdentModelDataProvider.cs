/*
 * Static factory methods that build the temporary ident records of this data abstraction layer.
 * The records form an inheritance chain, and most factories take the record of the layer below as
 * their last argument. Callers therefore build bottom-up: an ident record first, then operand,
 * storage, constant or block layers on top of it. Most methods only forward to a constructor.
 * CreateTempInstructionData and GetTempInterfaceAccessData each assemble several layers in one
 * call.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.StatementInformation;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Automation.DomainModel;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using SimpleAccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier;
using OperandRange = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange;
using AccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;
using ParentSpecificStatement = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ParentSpecificStatement;
using FormatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    /// <summary>
    /// Holds no state, so its methods can be called in any order; only the layering of their
    /// arguments matters.
    /// </summary>
    internal static class IdentModelDataProvider
    {
        /// <summary>
        /// Ident layer at the base of most chains. The ident state falls back to the enum's zero
        /// value when it is omitted. Unlike the overload below, this one takes no dependency list
        /// and no cross-reference locations.
        /// </summary>
        public static TempIdentData CreateTempIdentData(string name, OperandScope scope, int refId, bool failSafe, IdentStates @is = default(IdentStates))
        {
            return new TempIdentData(name, scope, refId, failSafe, @is);
        }

        /// <summary>
        /// Builds an instruction record in two steps: an ident layer scoped as DataInstruction from
        /// the name, failsafe flag and refIdTemp, then the instruction layer filled from the
        /// generic interface data. genericInterfaceData must not be null, because its members are
        /// read directly.
        /// </summary>
        public static TempInstructionData CreateTempInstructionData(string name, bool failsafe, IGenericInterfaceData genericInterfaceData, TypeOfSymbolInformation symbolInformation,
            bool isBuiltIn, int refIdTemp, CrossRefLocation? xref = null)
        {
            var tmpIdentData = CreateTempIdentData(name, OperandScope.DataInstruction, refIdTemp, failsafe);
            // Template parameters are converted by the helper before they are stored. A usage
            // dictionary is created only when a cross-reference location is given; without one the
            // usages argument is null.
            return new TempInstructionData(
                genericInterfaceData.LibraryObjId, 
                genericInterfaceData.Version, 
                IdentManagerInternalHelper.ConvertArrayOfTemplateParameter(genericInterfaceData.TemplateParameter),
                genericInterfaceData.LibParameter, 
                genericInterfaceData.PLCArray, 
                genericInterfaceData.InstanceType, 
                genericInterfaceData.InstanceLocal,
                genericInterfaceData.InstanceGlobal, 
                genericInterfaceData.InstanceDefaultName, 
                isBuiltIn,
                xref.HasValue ? InstructionUsages.CreateInitialDictionary(xref.Value.NetId, xref.Value.UId) : null,
                symbolInformation,
                tmpIdentData);
        }

        /// <summary>
        /// Full ident layer with dependency ref ids, an explicit state and optional cross-reference
        /// locations. The cast of null to StorageIdentifier selects the constructor overload that
        /// takes a storage identifier while passing none.
        /// </summary>
        public static TempIdentData CreateTempIdentData(string name, OperandScope scope, int refId, bool failsafe, IList<int> identDependencies, IdentStates identState, IEnumerable<CrossRefLocation> xRefLocations = null)
        {
            return new TempIdentData(name, scope, refId, failsafe, identDependencies, identState, xRefLocations, (StorageIdentifier)null);
        }

        /// <summary>
        /// Operand layer over an ident layer. Only the ref id of the data type reference is kept,
        /// and a null reference becomes ref id 0. For example, passing null as dataTypeReference
        /// gives a DataTypeReference of 0.
        /// </summary>
        public static TempOperandData CreateTempOperandData(IImType swType, ITypeOperand dataTypeReference, uint bitSize, TempIdentData tempIdentData)
        {
            return new TempOperandData(swType, dataTypeReference?.RefId ?? 0, bitSize, tempIdentData);
        }

        /// <summary>
        /// Named value type layer over an operand layer. The type rid comes first and the operand
        /// record last, matching the constructor.
        /// </summary>
        public static TempNamedValueTypeIdentData CreateTempNamedValueTypeIdentData(uint typeRId, Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo defaultValue, 
            string symbolicDefaultValueName, UnitElementAccess accessQualifier, TempOperandData tempOperandData)
        {
            return new TempNamedValueTypeIdentData(typeRId, defaultValue, symbolicDefaultValueName, accessQualifier, tempOperandData);
        }

        /// <summary>
        /// Named value constant layer built on a constant record rather than directly on an operand
        /// record.
        /// </summary>
        public static TempNamedValueConstantData CreateTempNamedValueConstantData(string namedValueType, int namedValueTypeRefId, TempConstantData tempConstantData)
        {
            return new TempNamedValueConstantData(namedValueType, namedValueTypeRefId, tempConstantData);
        }

        /// <summary>
        /// The trigger layer sits on a storage record, so a storage record must be created before
        /// this one.
        /// </summary>
        public static TempTriggerGlobalBytesData CreateTempTriggerGlobalBytesData(uint tisJobNo, uint offset, TempStorageData tempStorageData)
        {
            return new TempTriggerGlobalBytesData(tisJobNo, offset, tempStorageData);
        }

        /// <summary>
        /// constantValue is nullable, and a null value is passed through unchanged.
        /// </summary>
        public static TempExpressionData CreateTempExpressionData(int brivobexUid, int? constantValue, TempOperandData tmpOperandData)
        {
            return new TempExpressionData(brivobexUid, constantValue, tmpOperandData);
        }

        /// <summary>
        /// Block interface record that sits directly on an ident layer, not on an operand layer.
        /// The three DateTime arguments must stay in parameter, structure, interface order. Because
        /// they share a type, a swap would still compile.
        /// </summary>
        public static TempBlockInterfaceInfoData CreateTempBlockInterfaceInfoData(
            List<IBlockParameterInfo> blockParameterInfos, 
            DateTime parameterModified, 
            DateTime structureModified, 
            DateTime interfaceModified,
            int typeOperandRefId, 
            BlockClass blockType, 
            long creationId,
            TempIdentData tempIdentData)
        {
            return new TempBlockInterfaceInfoData(blockParameterInfos, parameterModified, structureModified, interfaceModified,
                                                typeOperandRefId, blockType, creationId, tempIdentData);
        }

        /// <summary>
        /// Constant layer over an operand layer. The local, alarm, address and named value constant
        /// factories below all take the record built here.
        /// </summary>
        public static TempConstantData CreateTempConstantData(Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo value, string stringValue, 
                                                bool isSymbolic, FormatFlags formatFlags, TempOperandData tempOperandData)
        {
            return new TempConstantData(value, stringValue, isSymbolic, formatFlags, tempOperandData);
        }

        /// <summary>
        /// Adds an id path to an existing constant record.
        /// </summary>
        public static TempLocalConstantData CreateTempLocalConstantData(uint[] idPath, TempConstantData tempConstantData)
        {
            return new TempLocalConstantData(idPath, tempConstantData);
        }

        /// <summary>
        /// The member id is turned into a uint path inside the TempAlarmData constructor.
        /// instanceRefId is stored alongside it.
        /// </summary>
        public static TempAlarmData CreateTempAlarmData(MemberID memberId, int instanceRefId, TempConstantData tempConstantData)
        {
            return new TempAlarmData(memberId, instanceRefId, tempConstantData);
        }

        /// <summary>
        /// Adds the ref id of a simatic storage ident to an existing constant record.
        /// </summary>
        public static TempAddressData CreateTempAddressData(int simaticStorageRefId, TempConstantData tempConstantData)
        {
            return new TempAddressData(simaticStorageRefId, tempConstantData);
        }

        /// <summary>
        /// Type operand layer over an operand layer, and the base for the code block, DB, data type
        /// block and FBT records. The three Guid arguments must stay in type, version, tracking
        /// order, because a swap would compile unnoticed.
        /// </summary>
        public static TempTypeOperandData CreateTempTypeOperandData(ICoreObject block, int number, DateTime structureModified, BlockClass blockType, long creationId, 
                                    Guid typeGuid, Guid versionGuid, Guid trackingGuid, bool hasNamespace, TempOperandData tempOperandData)
        {
            return new TempTypeOperandData(block, number, structureModified, blockType, creationId, typeGuid, versionGuid, trackingGuid, hasNamespace, tempOperandData);
        }

        /// <summary>
        /// Direct type layer: adds only a type rid to an operand record.
        /// </summary>
        public static TempDirectTypeData CreateDirectTypeData(uint typeRid, TempOperandData tempOperandData)
        {
            return new TempDirectTypeData(typeRid, tempOperandData);
        }

        /// <summary>
        /// Code block layer between the type operand layer and the FB and CB records. Build it
        /// first when creating either of those.
        /// </summary>
        public static TempCodeBlockOperandData CreateTempCodeBlockOperandData(DateTime parameterModified, bool implicitRegisterPassing, ushort symbolInformationRequested,
                                        uint symbolInformationPathRequested, TempTypeOperandData tempTypeOperandData)
        {
            return new TempCodeBlockOperandData(parameterModified, implicitRegisterPassing, symbolInformationRequested, symbolInformationPathRequested, tempTypeOperandData);
        }

        /// <summary>
        /// FB record: an interface modification time on a code block layer.
        /// </summary>
        public static TempFBBlockData CreateTempFBBlockData(DateTime interfaceModified, TempCodeBlockOperandData tempCodeBlockOperandData)
        {
            return new TempFBBlockData(interfaceModified, tempCodeBlockOperandData);
        }

        /// <summary>
        /// CB record, with the same shape as the FB record above.
        /// </summary>
        public static TempCBBlockData CreateTempCBBlockData(DateTime interfaceModified, TempCodeBlockOperandData tempCodeBlockOperandData)
        {
            return new TempCBBlockData(interfaceModified, tempCodeBlockOperandData);
        }

        /// <summary>
        /// The DB record sits directly on a type operand layer and skips the code block layer.
        /// readOnly, unlinked and nonRetain are adjacent bools, so their order matters.
        /// </summary>
        public static TempDBBlockData CreateTempDBBlockData(DateTime interfaceModified, bool readOnly, bool unlinked, bool nonRetain, TempTypeOperandData tempTypeOperandData)
        {
            return new TempDBBlockData(interfaceModified, readOnly, unlinked, nonRetain, tempTypeOperandData);
        }

        /// <summary>
        /// Storage layer over an operand layer. The trigger, native ident and simatic storage
        /// layers are built on it.
        /// </summary>
        public static TempStorageData CreateTempStorageData(ParentSpecificStatement parentSpecificStatement, bool isByteBool, TempOperandData tempOperandData)
        {
            return new TempStorageData(parentSpecificStatement, isByteBool, tempOperandData);
        }

        /// <summary>
        /// The two flags after number are always passed as false, so this factory cannot set them.
        /// </summary>
        public static TempNativeIdentData CreateTempNativeIdentData(Location location , uint number, TempStorageData tempStorageData)
        {
            return new TempNativeIdentData( location, number, false, false, tempStorageData);
        }

        /// <summary>
        /// Virtual resource layer over a native ident record.
        /// </summary>
        public static TempVirtualResourceData CreateTempVirtualResourceData(ParameterArea parameterArea, IMemberContainer navigatorItem, uint widestMemberBitSize, TempNativeIdentData tempNativeIdentData)
        {
            return new TempVirtualResourceData(parameterArea, navigatorItem, widestMemberBitSize, tempNativeIdentData);
        }

        /// <summary>
        /// Native indirect layer over a native ident record.
        /// </summary>
        public static TempNativeIndirectData CreateTempNativeIndirectData(bool granted, bool typeSafe, int slotOffsetIdentRefId, uint constOffset, TempNativeIdentData tempNativeIdentData)
        {
            return new TempNativeIndirectData(granted, typeSafe, slotOffsetIdentRefId, constOffset, tempNativeIdentData);
        }

        /// <summary>
        /// This overload and the next differ only in which Accessibility enum they accept. The
        /// constructor has matching overloads, so the argument's type picks the one that is called.
        /// </summary>
        public static TempSimaticStorageData CreateTempSimaticStorageData(uint absOffset, uint[] idPath, Section section, ParameterArea accessedArea,
                AccessModifier accessModifier, IAccessObject[] accessObjects, bool isSymbolicOnly, bool isReadOnly, Accessibility accessibility, TempStorageData tempStorageData)
        {
            return new TempSimaticStorageData(absOffset, idPath, section, accessedArea, accessModifier,
                accessObjects, isSymbolicOnly, isReadOnly, accessibility, tempStorageData);
        }

        public static TempSimaticStorageData CreateTempSimaticStorageData(uint absOffset, uint[] idPath, Section section, ParameterArea accessedArea,
                AccessModifier accessModifier, IAccessObject[] accessObjects, bool isSymbolicOnly, bool isReadOnly, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Accessibility accessibility, TempStorageData tempStorageData)
        {
            return new TempSimaticStorageData(absOffset, idPath, section, accessedArea, accessModifier,
                accessObjects, isSymbolicOnly, isReadOnly, accessibility, tempStorageData);
        }

        /// <summary>
        /// Simple access layer over a simatic storage record. The structured tag factory below
        /// builds on its result.
        /// </summary>
        public static TempSimpleAccessData CreateTempSimpleAccessData(
            OperandRange range, 
            DateTime modificationTime, 
            SimpleAccessModifier simAccModifier, 
            ICoreObject tagRef, 
            TempSimaticStorageData tmpSimaticStorageData)
        {
            return new TempSimpleAccessData(range, modificationTime, simAccModifier, tagRef, tmpSimaticStorageData);
        }

        public static TempStructuredTagAccessData CreateTempStructuredTagAccessData(int dataTypeBlockRefId, TempSimpleAccessData tempSimpleAccessData)
        {
            return new TempStructuredTagAccessData(dataTypeBlockRefId, tempSimpleAccessData);
        }

        /// <summary>
        /// Interface access layer over a simatic storage record. The multi-instance access layer
        /// builds on it.
        /// </summary>
        public static TempInterfaceAccessData CreateTempInterfaceAccessData(uint relOffset, uint paraNum, TempSimaticStorageData tmpSimaticStorageData)
        {
            return new TempInterfaceAccessData(relOffset, paraNum, tmpSimaticStorageData);
        }

        /// <summary>
        /// The arguments are three offsets, then three bit sizes, each group in classic, retain,
        /// volatile order. All six are uint, so a swapped argument would compile.
        /// </summary>
        public static TempMultInstAccessData CreateTempMultInstAccessData(int mfbUdtRefId, uint classicAbsOffset, uint retainAbsOffset, uint volatileAbsOffset,
            uint classicBitSize, uint retainBitSize, uint volatileBitSize, TempInterfaceAccessData tempInterfaceAccessData)
        {
            return new TempMultInstAccessData(mfbUdtRefId, classicAbsOffset, retainAbsOffset, volatileAbsOffset, classicBitSize, retainBitSize, volatileBitSize, tempInterfaceAccessData);
        }

        /// <summary>
        /// Assembles a complete interface access record from one attribute struct in five layers:
        /// ident with scope Instance, then operand, storage, simatic storage and interface access.
        /// </summary>
        public static TempInterfaceAccessData GetTempInterfaceAccessData(DOL.IdentFactory.InterfaceAttributesStruct interfaceAccAttr, bool isSymbolicOnly, AccessModifier modifier,
                                                                    int refId)
        {
            IAccessObject[] accessObjects = null;
            // Access objects are passed on only for a positive ref id. For a refId of 0 or below,
            // the simatic storage layer gets null instead.
            if (refId > 0)
            {
                accessObjects = interfaceAccAttr.BaseAttributes.AccessObjects;
            }
            var tmpIdentData = CreateTempIdentData(interfaceAccAttr.BaseAttributes.Name, OperandScope.Instance, refId, interfaceAccAttr.BaseAttributes.FailSafe);
            // No data type reference is given here, so the operand layer's reference id becomes 0.
            var tmpOperandData = CreateTempOperandData(interfaceAccAttr.BaseAttributes.SwType, null, interfaceAccAttr.BaseAttributes.BitSize, tmpIdentData);
            var tmpStorageData = CreateTempStorageData(interfaceAccAttr.BaseAttributes.ParentSpecificStatement, interfaceAccAttr.BaseAttributes.IsByteBool, tmpOperandData);
            var tmpSimStorage = CreateTempSimaticStorageData(interfaceAccAttr.BaseAttributes.AbsOffset, interfaceAccAttr.IdPath, interfaceAccAttr.Section,
                interfaceAccAttr.AccessedArea, modifier, accessObjects, isSymbolicOnly, interfaceAccAttr.IsReadOnly, interfaceAccAttr.BaseAttributes.Accessibility, tmpStorageData);
            return CreateTempInterfaceAccessData(interfaceAccAttr.RelOffset, interfaceAccAttr.ParaNum, tmpSimStorage);
        }

        /// <summary>
        /// Data type block layer over a type operand record. It sets only the interface
        /// modification time.
        /// </summary>
        public static TempDataTypeBlockData CreateTempDataTypeBlockData(DateTime interfaceModified, TempTypeOperandData tempTypeOperandData)
        {
            return new TempDataTypeBlockData(interfaceModified, tempTypeOperandData);
        }

        /// <summary>
        /// Block access layer over a simatic storage record. The absolute global access record
        /// derives from its type.
        /// </summary>
        public static TempBlockAccessData CreateTempBlockAccessData(int typeOperandRefId, TempSimaticStorageData tmpSimaticStorageData)
        {
            return new TempBlockAccessData(typeOperandRefId, tmpSimaticStorageData);
        }

        /// <summary>
        /// The FBT record adds no fields of its own to the type operand record.
        /// </summary>
        public static TempFBTBlockData CreateTempFBTBlockData(TempTypeOperandData tempTypeOperandData)
        {
            return new TempFBTBlockData(tempTypeOperandData);
        }
    }
}

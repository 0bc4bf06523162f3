using System;
using System.Collections.Generic;
using System.Linq;
using FOM = Siemens.Welrator.Safety.Interface.FOM;
using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.Interface;
using OpcUaTypeId = Siemens.Welrator.OpcUa.Base.Types.UaDataTypeMapper.OpcUaTypeId;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    /// <summary>
    /// Service class that the Opc Ua DLC can use to check for structural validity against certain known
    /// structure requirements and compatibility to another known structure.
    /// Known requirements:
    /// 1) The structure is valid for use as safety data structure of OPC UA safety signals.
    /// 2) The structure is valid for use as non safety data structure of OPC UA non safety signals.
    /// 3) Input signals require the following
    ///    exact members named and typed accordingly: BOOL OperatorAckProvider, BOOL ActivateFSV, BOOL EnableTestMode.
    /// 4) Output signals require the following
    ///    exact members named and typed accordingly: BOOL OperatorAckRequested, UDINT MonitoringNumber, UDINT SafetyConsumerID.
    /// </summary>
    public class StructureCheckService : AbstractDlc, IStructureCheckService
    {
        /// <summary>
        /// The constructor is private, so instances cannot be created with new from outside this
        /// class.
        /// </summary>
        private StructureCheckService() { }

        #region Type Tables

        /// <summary>
        /// Returns the valid safety data child type table for Welrator structures.
        /// </summary>
        public static Dictionary<TypeClass, OpcUaTypeId> WelratorValidSafetyDataChildTable => s_WelratorValidSafetyDataChildTable;

        /// <summary>
        /// Returns the valid non-safety data child type table for Welrator structures.
        /// </summary>
        public static Dictionary<TypeClass, OpcUaTypeId> WelratorValidNonSafetyDataChildTable => s_WelratorValidNonSafetyDataChildTable;

        /// <summary>
        /// Returns the valid non-safety data child type table for OPC UA structures.
        /// </summary>
        public static Dictionary<OpcUaTypeId, TypeClass> UaValidNonSafetyDataChildTable => s_UaValidNonSafetyDataChildTable;

        // Valid Welrator safety data child table: { Welrator type, mapped OPC UA type }.
        private static readonly Dictionary<TypeClass, OpcUaTypeId> s_WelratorValidSafetyDataChildTable =
            new Dictionary<TypeClass, OpcUaTypeId>()
            {
                { TypeClass.BOOL, OpcUaTypeId.Boolean },
                { TypeClass.INT, OpcUaTypeId.Int16 },
                { TypeClass.DINT, OpcUaTypeId.Int32 }
            };

        // Valid OPC UA safety data child table: { mapped OPC UA type, Welrator type }.
        private static readonly Dictionary<OpcUaTypeId, TypeClass> s_UaValidSafetyDataChildTable =
            s_WelratorValidSafetyDataChildTable.ToDictionary(x => x.Value, x => x.Key);

        // Valid Welrator non-safety data child table: { Welrator type, mapped OPC UA type }.
        private static readonly Dictionary<TypeClass, OpcUaTypeId> s_WelratorValidNonSafetyDataChildTable =
            new Dictionary<TypeClass, OpcUaTypeId>()
            {
                { TypeClass.BOOL, OpcUaTypeId.Boolean },
                { TypeClass.SINT, OpcUaTypeId.SByte },
                { TypeClass.INT, OpcUaTypeId.Int16 },
                { TypeClass.DINT, OpcUaTypeId.Int32 },
                { TypeClass.LINT, OpcUaTypeId.Int64 },
                { TypeClass.USINT, OpcUaTypeId.Byte },
                { TypeClass.UINT, OpcUaTypeId.UInt16 },
                { TypeClass.UDINT, OpcUaTypeId.UInt32 },
                { TypeClass.ULINT, OpcUaTypeId.UInt64 },
                { TypeClass.REAL, OpcUaTypeId.Float },
                { TypeClass.LREAL, OpcUaTypeId.Double },
                { TypeClass.DTL, OpcUaTypeId.DateTime },
                { TypeClass.STRING, OpcUaTypeId.String },
                { TypeClass.UDT, OpcUaTypeId.Structure }
            };

        // Valid OPC UA non-safety data child table: { mapped OPC UA type, Welrator type }.
        private static readonly Dictionary<OpcUaTypeId, TypeClass> s_UaValidNonSafetyDataChildTable =
            s_WelratorValidNonSafetyDataChildTable.ToDictionary(x => x.Value, x => x.Key);

        #endregion

        /// <see cref="Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck.IStructureCheckService.IsUdtValidAsInputSignals(
        /// FOM.IUdt)"/>
        public bool IsUdtValidAsInputSignals(FOM.IUdt udt)
        {
            if (udt == null)
            {
                return false;
            }

            FOM.IFDataMember[] dataMembers = udt.TypeInterface.Children.ToArray();
            // Exactly three members are expected, checked by position, so an extra or reordered
            // member makes the structure invalid.
            if (dataMembers.Length != 3)
            {
                return false;
            }

            // Both the type and the name must match, and name comparison is case-sensitive
            // ordinal.
            bool operatorAckProvider = dataMembers[0].TypeData.OperandType == TypeClass.BOOL && dataMembers[0].Name == "OperatorAckProvider";
            bool activateFSV = dataMembers[1].TypeData.OperandType == TypeClass.BOOL && dataMembers[1].Name == "ActivateFSV";
            bool enableTestMode = dataMembers[2].TypeData.OperandType == TypeClass.BOOL && dataMembers[2].Name == "EnableTestMode";

            return operatorAckProvider & activateFSV & enableTestMode;
        }

        /// <see cref="Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck.IStructureCheckService.IsUdtValidAsOutputSignals(
        /// FOM.IUdt)"/>
        public bool IsUdtValidAsOutputSignals(FOM.IUdt udt)
        {
            if (udt == null)
            {
                return false;
            }

            FOM.IFDataMember[] dataMembers = udt.TypeInterface.Children.ToArray();
            // This is the same positional rule as for input signals, but the second and third
            // members must be UDINT.
            if(dataMembers.Length != 3)
            {
                return false;
            }

            bool operatorAckRequested = dataMembers[0].TypeData.OperandType == TypeClass.BOOL && dataMembers[0].Name == "OperatorAckRequested";
            bool monitoringNumber = dataMembers[1].TypeData.OperandType == TypeClass.UDINT && dataMembers[1].Name == "MonitoringNumber";
            bool safetyConsumerID = dataMembers[2].TypeData.OperandType == TypeClass.UDINT && dataMembers[2].Name == "SafetyConsumerID";

            return operatorAckRequested & monitoringNumber & safetyConsumerID;
        }

        /// <see cref="Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck.IStructureCheckService.IsValidAsSafetyData(
        /// FOM.IUdt, OpcUaStructuredDataType)"/>
        public bool IsValidAsSafetyData(FOM.IUdt udt, OpcUaStructuredDataType structuredType)
        {
            if (udt == null)
            {
                return false;
            }

            if (structuredType == null)
            {
                return false;
            }

            // The && operators short-circuit, so the member-by-member comparison only runs after
            // both sides pass their own validity checks.
            return IsValidAsSafetyData(udt) && IsValidAsSafetyData(structuredType) && IsValidAsSafetyDataRegardingType(udt, structuredType);
        }

        /// <see cref="Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck.IStructureCheckService.IsValidAsNonSafetyData(
        /// FOM.IUdt, OpcUaStructuredDataType)"/>
        public bool IsValidAsNonSafetyData(FOM.IUdt udt, OpcUaStructuredDataType structuredType)
        {
            if (udt == null)
            {
                return false;
            }

            if (structuredType == null)
            {
                return false;
            }

            // Both sides must first be valid on their own, and then they must match entry for
            // entry after flattening.
            return IsValidAsNonSafetyData(udt) && IsValidAsNonSafetyData(structuredType) && IsValidAsNonSafetyDataRegardingType(udt, structuredType);
        }

        #region Compatibility

        private bool IsValidAsSafetyDataRegardingType(FOM.IUdt udt, OpcUaStructuredDataType structuredType)
        {
            if (udt == null)
            {
                return false;
            }

            if (structuredType == null)
            {
                return false;
            }

            // Only direct children are compared here, with no flattening, because safety data may
            // not nest: the root check rejects any UDT member and the OPC UA check rejects struct
            // members.
            var welratorElements = udt.TypeInterface.Children.Select((x, i) => (x, i)).ToArray();
            var uaElements = structuredType.Children.Select((x, i) => (x, i)).ToArray();

            if (welratorElements.Length != uaElements.Length)
            {
                return false;
            }

            // Pairs are matched by position through the index key, so member order must be the
            // same on both sides; a swap of two members with different names fails the name check.
            return welratorElements.Join(uaElements, s => s.i, u => u.i, (s, u) => (s.x, u.x))
                .All(x =>
                {
                    bool nameEquals = x.Item2.ParameterName.Equals(x.Item1.Name);
                    bool dataTypesEquals = IsCompatibleToSafetyDataChild(x.Item1, x.Item2);

                    // The non-short-circuit & evaluates both checks for every pair; the result is
                    // the same as with &&.
                    return nameEquals & dataTypesEquals;
                });
        }

        private bool IsValidAsNonSafetyDataRegardingType(FOM.IUdt udt, OpcUaStructuredDataType structuredType)
        {
            if (udt == null)
            {
                return false;
            }

            if (structuredType == null)
            {
                return false;
            }

            // Both trees are flattened depth-first with a nesting level, so nested members are
            // compared in the same order and must sit at the same depth on both sides.
            var welratorElements = GetAsEnumerable(udt).Select((x, i) => (x, i)).ToArray();
            var uaElements = GetAsEnumerable(structuredType).Select((x, i) => (x, i)).ToArray();

            if (welratorElements.Length != uaElements.Length)
            {
                return false;
            }

            // Each structure member also appears as its own entry with type Structure, so a UDT
            // member only pairs with a struct element through the UDT to Structure entry of the
            // non-safety table.
            return welratorElements.Join(uaElements, s => s.i, u => u.i, (s, u) => (s.x, u.x))
                .All(x =>
                {
                    bool depthEquals = x.Item2.level == x.Item1.level;
                    bool nameEquals = x.Item2.element.ParameterName.Equals(x.Item1.element.Name);
                    bool dataTypesEquals = IsCompatibleToNonSafetyDataChild(x.Item1.element, x.Item2.element);

                    return depthEquals & nameEquals & dataTypesEquals;
                });
        }

        private bool IsCompatibleToSafetyDataChild(FOM.IFDataMember dataMember, OpcUaStructuredDataType typeElement)
        {
            if (dataMember == null)
            {
                return false;
            }

            if (typeElement == null)
            {
                return false;
            }

            TypeClass memberType = dataMember.TypeData.OperandType;
            // The numeric type id must come from namespace 0; a non-numeric id or one from another
            // namespace is never compatible.
            return TryGetNumericId(typeElement.RuntimeTypeId, out uint typeID) && 
                s_WelratorValidSafetyDataChildTable.TryGetValue(memberType, out OpcUaTypeId validType) && 
                (uint)validType == typeID;
        }

        private bool IsCompatibleToNonSafetyDataChild(FOM.IFDataMember dataMember, OpcUaStructuredDataType typeElement)
        {
            if (dataMember == null)
            {
                return false;
            }

            if (typeElement == null)
            {
                return false;
            }

            TypeClass memberType = dataMember.TypeData.OperandType;
            return TryGetNumericId(typeElement.RuntimeTypeId, out uint typeID) &&
                s_WelratorValidNonSafetyDataChildTable.TryGetValue(memberType, out OpcUaTypeId validType) &&
                (uint)validType == typeID;
        }

        #region Adaption to enumerable

        private IEnumerable<(int level,FOM.IFDataMember element)> GetAsEnumerable(FOM.IUdt udt)
        {
            if(udt == null)
            {
                return Enumerable.Empty<(int, FOM.IFDataMember)>();
            }

            return udt.TypeInterface.Children.SelectMany(x => GetAsEnumerable(x, 0));
        }

        private IEnumerable<(int level, FOM.IFDataMember element)> GetAsEnumerable(FOM.IFDataMember dataMember, int depth)
        {
            // The member itself comes first and its children follow at depth + 1, giving a
            // pre-order list that the OPC UA flattening must mirror.
            IEnumerable<(int, FOM.IFDataMember)> baseEquiv = Enumerable.Repeat((depth, dataMember), 1);
            if (dataMember.IsUdt)
            {
                // Recursion has no depth limit, so a UDT that contains itself would not terminate
                // here.
                baseEquiv = baseEquiv.Concat(dataMember.Children.SelectMany(x => GetAsEnumerable(x, depth + 1)));
            }

            return baseEquiv;
        }

        private IEnumerable<(int level,OpcUaStructuredDataType element)> GetAsEnumerable(OpcUaStructuredDataType structuredType)
        {
            if(structuredType == null)
            {
                return Enumerable.Empty<(int, OpcUaStructuredDataType)>();
            }

            return structuredType.Children.SelectMany(x => GetAsEnumerable(x, 0));
        }

        private IEnumerable<(int level, OpcUaStructuredDataType element)> GetAsEnumerable(OpcUaStructuredDataType typeElement, int depth)
        {
            IEnumerable<(int, OpcUaStructuredDataType)> baseEquiv = Enumerable.Repeat((depth, typeElement), 1);
            // This follows IsStruct just as the member version follows IsUdt, so both sides
            // flatten the same way.
            if (typeElement.IsStruct)
            {
                baseEquiv = baseEquiv.Concat(typeElement.Children.SelectMany(x => GetAsEnumerable(x, depth + 1)));
            }

            return baseEquiv;
        }

        #endregion

        #endregion

        #region Validity

        public bool IsValidAsSafetyData(FOM.IUdt udt)
        {
            if (udt == null)
            {
                return false;
            }

            return IsValidAsSafetyDataArgumentRegardingType(udt) && IsValidAsArgumentRegardingSize(udt);
        }

        /// <summary>
        /// Used to check if a type is valid as safety data at its root level.
        /// </summary>
        private bool IsValidAsSafetyDataArgumentRegardingType(FOM.IUdt udt)
        {
            if (udt == null)
            {
                return false;
            }

            FOM.ITypeInterface typeInterface = udt.TypeInterface;
            return typeInterface is not null 
                && typeInterface.Children.Any() // At least one data member.
                && typeInterface.Children.All(c => c.AreYouNotA(FOM.DataMemberContext.SFC) // No part of the UDT is used by an SFC.
                && IsValidAsSafetyDataChild(c)); // Each member is valid as a safety data child.
        }

        /// <summary>
        /// Used to check if a type is valid as an argument regarding maximum byte size.
        /// A maximum of 1500 bytes is allowed for a serialized argument.
        /// </summary>
        private bool IsValidAsArgumentRegardingSize(FOM.IUdt udt)
        {
            if (udt == null)
            {
                return false;
            }

            // The flattened list includes nested members, so the size limit applies to the whole
            // payload and not only to the root members.
            var types = GetAsEnumerable(udt).ToArray();

            // There must at least be one type.
            if (types.Length == 0)
            {
                return false;
            }

            // Each member is rounded up to whole bytes, for example a 1-bit BOOL counts as 1 byte
            // and a 32-bit DINT as 4. Nested structure entries are skipped, because their members
            // are already counted.
            long sum = types.Where(x => !x.element.IsUdt).Select(x => (x.element.TypeData.BitSize + 7) / 8).Sum(x => x);
            // The lower bound excludes a structure whose members all report a size of zero.
            return sum >= 1 && sum <= 1500;
        }

        /// <see cref="Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck.IStructureCheckService.IsValidAsSafetyData(
        /// OpcUaStructuredDataType)"/>
        public bool IsValidAsSafetyData(OpcUaStructuredDataType structuredType)
        {
            if (structuredType == null)
            {
                return false;
            }

            // Arrays and structs are checked first so that only scalar elements reach the type-id
            // lookup.
            return structuredType.Children.All(c => !c.IsArray && !c.IsStruct // Array or structs are not supported.
                    && IsValidAsSafetyDataChild(c)); // Each member is valid as a safety data child.
        }

        private bool IsValidAsSafetyDataChild(FOM.IFDataMember dataMember)
        {
            if (dataMember == null)
            {
                return false;
            }

            TypeClass dataMemberType = dataMember.TypeData.OperandType;
            return s_WelratorValidSafetyDataChildTable.ContainsKey(dataMemberType);
        }

        private bool IsValidAsSafetyDataChild(OpcUaStructuredDataType typeElement)
        {
            if (typeElement == null)
            {
                return false;
            }

            bool isValid = false;
            NodeId typeNodeID = typeElement.RuntimeTypeId;
            // An Enumeration element passes this check, but the pairing check only accepts the
            // Boolean, Int16 and Int32 ids, so an enumeration member still fails the full
            // IsValidAsSafetyData overload.
            if (typeNodeID.GlobalNSIndex == 0 && typeNodeID.IdType == NodeId.IdentifierType.Numeric)
            {
                // Enumeration types are accepted as well.
                OpcUaTypeId typeID = (OpcUaTypeId)(uint)typeNodeID.Value;
                isValid = (typeID == OpcUaTypeId.Enumeration) || s_UaValidSafetyDataChildTable.ContainsKey(typeID);
            }

            return isValid;
        }

        /// <inheritdoc />
        public bool IsValidAsNonSafetyData(FOM.IUdt udt)
        {
            if (udt == null)
            {
                return false;
            }

            return IsValidAsNonSafetyDataArgumentRegardingType(udt) && IsValidAsArgumentRegardingSize(udt);
        }

        /// <summary>
        /// Used to check if a type is valid as non-safety data at its root level.
        /// </summary>
        public bool IsValidAsNonSafetyDataArgumentRegardingType(FOM.IUdt udt)
        {
            if (udt == null)
            {
                return false;
            }

            FOM.ITypeInterface typeInterface = udt.TypeInterface;
            return typeInterface is not null
                && typeInterface.Children.Any() // At least one data member.
                && typeInterface.Children.All(IsValidAsNonSafetyDataChild); // The child members are recursively valid as non-safety data children.
        }

        /// <see cref="Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck.IStructureCheckService.IsValidAsNonSafetyData(
        /// OpcUaStructuredDataType)"/>
        public bool IsValidAsNonSafetyData(OpcUaStructuredDataType structuredType)
        {
            if (structuredType == null)
            {
                return false;
            }

            return structuredType.Children.All(IsValidAsNonSafetyDataChild);
        }

        /// <see cref="Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck.IStructureCheckService.IsValidAsProviderIdMapping(
        /// FOM.IFDataMember)"/>
        public bool IsValidAsProviderIdMapping(FOM.IFDataMember dataMember)
        {
            // Only a DINT member can hold the provider id.
            return dataMember is not null && dataMember.TypeData.OperandType == TypeClass.DINT;
        }

        /// <see cref="Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck.IStructureCheckService.IsValidAsBaseIdMapping(
        /// FOM.IFDataMember)"/>
        public bool IsValidAsBaseIdMapping(FOM.IFDataMember dataMember)
        {
            // This matches on the type name, not on the operand type, and is case-sensitive.
            return dataMember is not null && dataMember.TypeName.Equals("GUID");
        }

        private bool IsValidAsNonSafetyDataChild(FOM.IFDataMember dataMember)
        {
            if (dataMember == null)
            {
                return false;
            }

            TypeClass dataMemberType = dataMember.TypeData.OperandType;

            if (dataMemberType == TypeClass.UDT)
            {
                // An empty nested UDT passes, because All returns true on an empty sequence.
                return dataMember.Udt.TypeInterface.Children.All(IsValidAsNonSafetyDataChild);
            }

            return s_WelratorValidNonSafetyDataChildTable.ContainsKey(dataMemberType);
        }

        private bool IsValidAsNonSafetyDataChild(OpcUaStructuredDataType typeElement)
        {
            if (typeElement == null)
            {
                return false;
            }

            // Array is not supported.
            if (typeElement.IsArray)
            {
                return false;
            }

            if (typeElement.IsStruct)
            {
                // An empty struct passes for the same reason, so any size limit has to be enforced
                // on the controller side.
                return typeElement.Children.All(IsValidAsNonSafetyDataChild);
            }

            // The cast only matters for the dictionary lookup, where an unknown id simply gives
            // false.
            return TryGetNumericId(typeElement.RuntimeTypeId, out uint typeID)
                && s_UaValidNonSafetyDataChildTable.ContainsKey((OpcUaTypeId)typeID);
        }

        #endregion

        private bool TryGetNumericId(NodeId nodeId, out uint idValue, int globalNamespace = 0)
        {
            idValue = 0u;
            // The namespace defaults to 0, the standard OPC UA namespace, where the built-in type
            // ids live.
            if (nodeId.GlobalNSIndex == globalNamespace && nodeId.IdType == NodeId.IdentifierType.Numeric)
            {
                // The value is unboxed directly to uint, which assumes numeric ids are stored as
                // uint.
                idValue = (uint)nodeId.Value;
                return true;
            }

            return false;
        }
    }
}

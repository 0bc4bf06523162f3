/*
 * Translates PLC data type names into OPC UA export names and tells which types are exported as
 * byte arrays, using s_TypeMappings, which is keyed by upper-cased name and holds an OPC name and
 * an array dimension for each special type. The name is taken from the OPC UA interface when the
 * object implements it, otherwise from Name, and is then replaced by its mapped name if there is
 * one. Struct names are also quoted unless the struct comes from the system library.
 */
using System;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;

namespace Siemens.Welrator.OPC
{
    public static class DataTypeExtension
    {
        /// <summary>
        /// Example: a type whose name is time_of_day finds the key TIME_OF_DAY and returns the TOD
        /// name from the table, while an unmapped name is returned as it is.
        /// </summary>
        public static string RealName(this ICtsDataType ctsDataType)
        {
            if (ctsDataType == null)
            {
                throw new ArgumentNullException("ctsDataType");
            }

            var opcUaCtsDataType = ctsDataType as IOpcUaCtsDataType;
            var name = opcUaCtsDataType == null ? ctsDataType.Name : opcUaCtsDataType.RealName;
            return TryGetMappedDataTypeName(name) ?? name;
        }

        public static string RealName(this string fenroViaypeName)
        {
            return TryGetMappedDataTypeName(fenroViaypeName) ?? fenroViaypeName;
        }

        /// <summary>
        /// Returns null for a null or unmapped name, so callers can fall back with ??; the match
        /// ignores case only because the name is upper-cased here and every table key is upper
        /// case.
        /// </summary>
        private static string TryGetMappedDataTypeName( string dataTypeName)
        {
            if (dataTypeName == null)
            {
                return null;
            }

            if (!s_TypeMappings.ContainsKey(dataTypeName.ToUpperInvariant()))
            {
                return null;
            }

            return (s_TypeMappings[dataTypeName.ToUpperInvariant()] as DataTypeInfo?).Value.OpcTypeName;
        }

        /// <summary>
        /// IsArray is fixed at construction from Dimension: zero gives false, and any other value
        /// gives true.
        /// </summary>
        private struct DataTypeInfo
        {
            public string OpcTypeName { get; private set; }

            public uint Dimension { get; private set; }

            public bool IsArray { get; private set; }

            public DataTypeInfo(string opcType, uint arrayDimension)
            {
                OpcTypeName = opcType;
                Dimension = arrayDimension;
                IsArray = arrayDimension != 0 ? true : false;
            }
        }

        /// <summary>
        /// The first four entries have non-zero dimensions (10, 10, 6, 8) and so count as byte
        /// arrays; the rest only rename the type, and the _1 keys map to the same OPC names as
        /// their plain forms.
        /// </summary>
        private static PEDictionary<string, DataTypeInfo> s_TypeMappings = new PEDictionary<string, DataTypeInfo>()
        {
            {"ANY", new DataTypeInfo("ANY", 10)},
            {"REMOTE", new DataTypeInfo("REMOTE", 10)},
            {"POINTER", new DataTypeInfo("POINTER", 6)},
            {"DATE_AND_TIME", new DataTypeInfo(OpcConstants.SiemensStandard.Types.DT.ToString(), 8)},
            {"TIME_OF_DAY", new DataTypeInfo(OpcConstants.SiemensStandard.Types.TOD.ToString(), 0)},
            {"LTIME_OF_DAY", new DataTypeInfo(OpcConstants.SiemensStandard.Types.LTOD.ToString(), 0)},
            {"OPC_UA_NODEID", new DataTypeInfo(OpcConstants.UAStandard.Types.NodeId.ToString(), 0)},
            {"OPC_UA_QUALIFIEDNAME", new DataTypeInfo(OpcConstants.UAStandard.Types.QualifiedName.ToString(), 0)},
            {"OPC_UA_NODEID_1", new DataTypeInfo(OpcConstants.UAStandard.Types.NodeId.ToString(), 0)},
            {"OPC_UA_QUALIFIEDNAME_1", new DataTypeInfo(OpcConstants.UAStandard.Types.QualifiedName.ToString(), 0)}
        };

        public static bool IsMappedAsArrayOfByte(this ICtsDataType ctsDataType)
        {
            if (ctsDataType == null)
            {
                throw new ArgumentNullException("ctsDataType");
            }

            // Looks up Name rather than the OPC UA real name, so ANY gives true through its
            // dimension of 10, TIME_OF_DAY gives false through 0, and an unmapped type gives
            // false.
            string key = ctsDataType.Name.ToUpperInvariant();
            if (!s_TypeMappings.ContainsKey(key))
            {
                return false;
            }

            return (s_TypeMappings[key] as DataTypeInfo?).Value.IsArray;
        }

        public static bool IsMappedAsArrayOfByte(this IDataType dataType)
        {
            if (dataType == null)
            {
                throw new ArgumentNullException("dataType");
            }

            return dataType.CtsDataType.IsMappedAsArrayOfByte();
        }

        public static uint[] GetArrayDimensionForArrayOfByteMapping(this IDataType dataType)
        {
            if (dataType == null)
            {
                throw new ArgumentNullException("dataType");
            }

            // The key must be in the table, so check IsMappedAsArrayOfByte first; POINTER gives a
            // one-element array holding 6.
            string key = dataType.CtsDataType.Name.ToUpperInvariant();
            return new uint[] { (s_TypeMappings[key] as DataTypeInfo?).Value.Dimension };
        }

        public static string RealName(this IStructDataType structDataType)
        {
            if (structDataType == null)
            {
                throw new ArgumentNullException("structDataType");
            }

            var realName = GetRealname(structDataType);

            // A struct from outside the system library is returned quoted, so Motor becomes
            // "Motor"; a system-library struct gets its mapped name or, failing that, its name
            // with all quotes removed.
            if (!structDataType.IsDerivedFromSystemLibrary())
            {
                return realName.GetQuotedString();
            }

            return TryGetMappedDataTypeName(realName) ?? realName.RemoveQuotes();
        }

        private static string GetRealname(this IStructDataType structDataType)
        {
            if (structDataType == null)
            {
                throw new ArgumentNullException("structDataType");
            }

            IOpcUaStructDataType opcUaStructDataType = structDataType as IOpcUaStructDataType;

            if (opcUaStructDataType == null)
            {
                return structDataType.Name;
            }

            return opcUaStructDataType.RealName;
        }

        public static bool IsDerivedFromSystemLibrary(this IStructDataType structDataType)
        {
            if (structDataType == null)
            {
                throw new ArgumentNullException("structDataType");
            }

            IOpcUaStructDataType opcUaStructDataType = structDataType as IOpcUaStructDataType;

            if (opcUaStructDataType == null)
            {
                return structDataType.IsDerivedFromLibraryType;
            }

            return opcUaStructDataType.IsDerivedFromSystemLibraryType;
        }

        public static bool IsMappedToOpcUaStandardType(this IStructDataType structDataType)
        {
            if (structDataType == null)
            {
                throw new ArgumentNullException("structDataType");
            }

            // True only for a system-library struct whose Name, not its real name, is a key in the
            // table.
            return structDataType.IsDerivedFromSystemLibrary() && TryGetMappedDataTypeName(structDataType.Name) != null;
        }
    }
}

using System;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
	public static class DataTypeExtension
	{
		/// <summary>
		/// returns real name for Type as defined in OPC UA encoding rules
		/// </summary>
		public static string RealName(this ICtsDataType ctsDataType)
		{
			if (ctsDataType == null)
			{
				throw new ArgumentNullException("ctsDataType");
			}

			string structDataTypeCtsName = ctsDataType.Name;

			// Types mapped to a byte array are exported as "BYTE", case-insensitively. All other
			// types keep their CTS name unchanged.
			return IsMappedAsArrayOfByte(ctsDataType) ? "BYTE" : structDataTypeCtsName;
		}

		/// <commentpub>
		/// <summary>
		/// Check if the cts basedatatype is elementary and has a custom mapping to Byte array dimensions (multi dimensions)
		/// </summary>
		/// </commentpub>
		public static bool IsMappedAsArrayOfByte(this ICtsDataType ctsDataType)
		{
			if (ctsDataType == null)
			{
				throw new ArgumentNullException("ctsDataType");
			}

			// Compared upper-case invariant, so "Any" and "any" match as well.
			string dataTypeName = ctsDataType.Name.ToUpperInvariant();
			return dataTypeName == "ANY" || 
				   dataTypeName == "POINTER" ||
				   dataTypeName == "REMOTE";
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

			string dataTypeName = dataType.CtsDataType.Name.ToUpperInvariant();
			// These cases must match the names in IsMappedAsArrayOfByte. A name mapped there
			// without a case here throws NotImplementedException.
			switch (dataTypeName)
			{
				case "ANY":
				case "REMOTE":
					return new uint[] { 10 };
				case "POINTER":
					return new uint[] { 6 };
				default:
					throw new NotImplementedException("datatype " + dataTypeName + " is mapped to array of byte without array dimension");
			}
		}

		/// <summary>
		/// returns real name for Type as defined in OPC UA encoding rules
		/// </summary>
		public static string RealName(this IStructDataType structDataType)
		{
			if (structDataType == null)
			{
				throw new ArgumentNullException("structDataType");
			}

			return GetRealname(structDataType);
		}

		private static string GetRealname(this IStructDataType structDataType)
		{
			if (structDataType == null)
			{
				throw new ArgumentNullException("structDataType");
			}

			string structDataTypeName = structDataType.Name;

			return structDataTypeName;
		}

		/// <summary>
		/// returns if type is derived from a system library type.
		/// works for structs only. standard types are fixed and always supported.
		/// for enumerations there is no concept of deriving from library types.
		/// </summary>
		public static bool IsDerivedFromSystemLibrary(this IStructDataType structDataType)
		{
			if (structDataType == null)
			{
				throw new ArgumentNullException("structDataType");
			}

			return structDataType.IsDerivedFromLibraryType;
		}
	}
}

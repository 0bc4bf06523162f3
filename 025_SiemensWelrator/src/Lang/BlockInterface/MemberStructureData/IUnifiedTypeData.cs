/*
 * Describes a member's type: arrays through ArrayDimensions and ElementTypeData, strings through
 * MaxStringLength, plus kind flags, identity guids, and the CTS name and default-value strings.
 * ElementTypeData returns another IUnifiedTypeData, so a nested type is walked one level per
 * access. GetExternalTypeView gives the member-structure view of an external type.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    public interface IUnifiedTypeData
    {
        IUnifiedTypeData ElementTypeData { get; }

        bool IsStructured { get; }

        IEnumerable<ArrayDimension> ArrayDimensions { get; }

        int Count { get; }

        bool IsArray { get; }

        Guid VersionGuid { get; }

        string TypeName { get; }

        bool IsExternalType { get; }

        bool IsAnyStruct { get; }

        bool IsAnyString { get; }

        string ElementTypeName { get; }

        int MaxStringLength { get; }

        bool IsElementaryType { get; }

        bool IsMultiInstance { get; }

        bool IsOptimized { get; }

        bool IsLibraryType { get; }

        bool IsSystemLibraryType { get; }

        bool IsDerivedFromSystemLibrary { get; }

        bool IsValid { get; }

        Guid TypeGuid { get; }

        string CtsName { get; }

        string TypeDefaultValue { get; }

        IMemberStructureDataView GetExternalTypeView();
    }
}

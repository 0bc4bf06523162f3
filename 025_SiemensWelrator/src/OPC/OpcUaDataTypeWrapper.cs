/*
 * Wraps an IDataType and presents it through the array, struct, string and CTS type interfaces,
 * reading each value from the wrapped type once and caching it. The constructor captures the
 * array, struct, CTS and string facets only when the wrapped type's flags report them. The Array,
 * Struct and String accessors then return this wrapper, or null when the facet is absent, so
 * callers keep going through the caches. CtsDataType always returns this wrapper. Reference-typed
 * facet properties return null when their facet is absent. Value-typed ones such as CharacterCount
 * and the IsDerivedFrom flags, and the RealName members, read their facet directly and need it to
 * be present.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;

namespace Siemens.Welrator.OPC
{
    internal class OpcUaDataTypeWrapper : IDataType, IArrayDataType, IStructDataType, IStringDataType, ICtsDataType, IOpcUaCtsDataType, IOpcUaStructDataType
    {
        /// <summary>
        /// Each facet field is null when the wrapped type lacks that facet. Many properties test
        /// these fields, not the Is* flags, to decide whether they can answer.
        /// </summary>
        private IArrayDataType m_ArrayDataType;

        private IDataType m_WrappedDataType;

        private IDataType m_Type;
        private IReadOnlyList<ArrayRankBound> m_Bounds;
        /// <summary>
        /// Nullable caches: null means the value has not been read yet, so a real false or zero is
        /// cached too.
        /// </summary>
        private int? m_BitLength;
        private bool? m_HasCtsDataType;
        private bool? m_IsArray;
        private bool? m_IsElementary;
        private bool? m_IsString;
        private bool? m_IsStruct;

        private IStructDataType m_StructDataType;
        /// <summary>
        /// Reference caches are filled on a null test, so a null coming back from the wrapped type
        /// is read again on the next access.
        /// </summary>
        private string m_StructDataTypeName;
        private IReadOnlyList<IStructMember> m_StructDataTypeMember;

        private bool? m_IsDerivedFromCtsDataType;
        private bool? m_IsDerivedFromLibraryType;
        private ICtsDataType m_CtsDataType;
        private ICtsDataType m_DerivedFromCtsDataType;
        private ILibraryType m_DerivedFromLibraryType;
        private IStringDataType m_StringDataType;
        private int? m_CharacterCount;

        private string m_Scope;
        private string m_Target;

        private string m_CtsDataTypeName;

        private string m_OpcUaCtsDataTypeName;

        private string m_OpcUaStructDataTypeName;

        private bool? m_IsDerivedFromSystemLibraryType;

        public OpcUaDataTypeWrapper(IDataType dataType)
        {
            if (dataType == null)
            {
                throw new ArgumentNullException(nameof(dataType));
            }

            // The facets are captured once here, while the Is* properties read their flags lazily
            // and separately.
            m_WrappedDataType = dataType;

            m_ArrayDataType = dataType.IsArray ? dataType.Array : null;
            m_StructDataType = dataType.IsStruct ? dataType.Struct : null;
            m_CtsDataType = dataType.HasCtsDataType ? dataType.CtsDataType : null;
            m_StringDataType = dataType.IsString ? dataType.String : null;
        }

        /// <summary>
        /// Returns this wrapper rather than the wrapped array facet, so Type and Bounds are
        /// answered through this wrapper's caches.
        /// </summary>
        public IArrayDataType Array
        {
            get
            {
                if (m_ArrayDataType == null)
                {
                    return null;
                }
                return this;
            }
        }

        /// <summary>
        /// Read from the wrapped type on first access; later reads return the cached number.
        /// </summary>
        public int BitLength
        {
            get
            {
                if (m_BitLength.HasValue == false)
                {
                    m_BitLength = m_WrappedDataType.BitLength;
                }

                return m_BitLength.Value;
            }
        }

        /// <summary>
        /// Returns this wrapper even when HasCtsDataType is false. In that case Scope, Target and
        /// ICtsDataType.Name return null.
        /// </summary>
        public ICtsDataType CtsDataType
        {
            get { return this; }
        }

        /// <summary>
        /// Cached flag; it does not change what CtsDataType returns.
        /// </summary>
        public bool HasCtsDataType
        {
            get
            {
                if (m_HasCtsDataType.HasValue == false)
                {
                    m_HasCtsDataType = m_WrappedDataType.HasCtsDataType;
                }

                return m_HasCtsDataType.Value;
            }
        }

        /// <summary>
        /// Cached flag from the wrapped type, independent of the m_ArrayDataType field used by
        /// Array, Type and Bounds.
        /// </summary>
        public bool IsArray
        {
            get
            {
                if (m_IsArray.HasValue == false)
                {
                    m_IsArray = m_WrappedDataType.IsArray;
                }

                return m_IsArray.Value;
            }
        }

        public bool IsElementary
        {
            get
            {
                if (m_IsElementary.HasValue == false)
                {
                    m_IsElementary = m_WrappedDataType.IsElementary;
                }

                return m_IsElementary.Value;
            }
        }

        public bool IsString
        {
            get
            {
                if (m_IsString.HasValue == false)
                {
                    m_IsString = m_WrappedDataType.IsString;
                }

                return m_IsString.Value;
            }
        }

        public bool IsStruct
        {
            get
            {
                if (m_IsStruct.HasValue == false)
                {
                    m_IsStruct = m_WrappedDataType.IsStruct;
                }

                return m_IsStruct.Value;
            }
        }

        /// <summary>
        /// Non-null only when the wrapped type was a string at construction; CharacterCount then
        /// works through this wrapper.
        /// </summary>
        public IStringDataType String
        {
            get
            {
                if (m_StringDataType == null)
                {
                    return null;
                }
                return this;
            }
        }

        /// <summary>
        /// Non-null only when the wrapped type was a struct at construction; the struct members
        /// below rely on that.
        /// </summary>
        public IStructDataType Struct
        {
            get
            {
                if (m_StructDataType == null)
                {
                    return null;
                }
                return this;
            }
        }

        /// <summary>
        /// Element type of the array, or null for a non-array type.
        /// </summary>
        public IDataType Type
        {
            get
            {
                if (m_ArrayDataType == null)
                {
                    return null;
                }

                if (m_Type == null)
                {
                    m_Type = m_ArrayDataType.Type;
                }
                return m_Type;
            }
        }

        /// <summary>
        /// Array bounds are taken from the wrapped facet once and the same list is returned
        /// afterwards.
        /// </summary>
        public IReadOnlyList<ArrayRankBound> Bounds
        {
            get
            {
                if (m_ArrayDataType == null)
                {
                    return null;
                }

                if (m_Bounds == null)
                {
                    m_Bounds = m_ArrayDataType.Bounds;
                }
                return m_Bounds;
            }
        }

        /// <summary>
        /// Implemented explicitly because ICtsDataType also declares Name. The two implementations
        /// keep separate caches and read different facets.
        /// </summary>
        string IStructDataType.Name
        {
            get
            {
                if (m_StructDataType == null)
                {
                    return null;
                }

                if (m_StructDataTypeName == null)
                {
                    m_StructDataTypeName = m_StructDataType.Name;
                }
                return m_StructDataTypeName;
            }
        }

        /// <summary>
        /// Member list of the struct facet, null for non-struct types; IStructDataType.Member
        /// forwards here.
        /// </summary>
        public IReadOnlyList<IStructMember> Member
        {
            get
            {
                if (m_StructDataType == null)
                {
                    return null;
                }

                if (m_StructDataTypeMember == null)
                {
                    m_StructDataTypeMember = m_StructDataType.Member;
                }
                return m_StructDataTypeMember;
            }
        }

        /// <summary>
        /// Reads the struct facet without a null check, so it is valid only when the wrapped type
        /// is a struct.
        /// </summary>
        public bool IsDerivedFromCtsDataType
        {
            get
            {
                if (m_IsDerivedFromCtsDataType.HasValue == false)
                {
                    m_IsDerivedFromCtsDataType = m_StructDataType.IsDerivedFromCtsDataType;
                }

                return m_IsDerivedFromCtsDataType.Value;
            }
        }

        /// <summary>
        /// Returns null for non-struct types, unlike the IsDerivedFrom flags above.
        /// </summary>
        public ICtsDataType DerivedFromCtsDataType
        {
            get
            {
                if (m_StructDataType == null)
                {
                    return null;
                }

                if (m_DerivedFromCtsDataType == null)
                {
                    m_DerivedFromCtsDataType = m_StructDataType.DerivedFromCtsDataType;
                }
                return m_DerivedFromCtsDataType;
            }
        }

        /// <summary>
        /// Also requires the struct facet, like IsDerivedFromCtsDataType.
        /// </summary>
        public bool IsDerivedFromLibraryType
        {
            get
            {
                if (m_IsDerivedFromLibraryType.HasValue == false)
                {
                    m_IsDerivedFromLibraryType = m_StructDataType.IsDerivedFromLibraryType;
                }

                return m_IsDerivedFromLibraryType.Value;
            }
        }

        public ILibraryType DerivedFromLibraryType
        {
            get
            {
                if (m_StructDataType == null)
                {
                    return null;
                }

                if (m_DerivedFromLibraryType == null)
                {
                    m_DerivedFromLibraryType = m_StructDataType.DerivedFromLibraryType;
                }
                return m_DerivedFromLibraryType;
            }
        }

        /// <summary>
        /// Requires the string facet. On non-string types the wrapped facet is null.
        /// </summary>
        public int CharacterCount
        {
            get
            {
                if (m_CharacterCount.HasValue == false)
                {
                    m_CharacterCount = m_StringDataType.CharacterCount;
                }

                return m_CharacterCount.Value;
            }
        }

        /// <summary>
        /// Null when the wrapped type has no CTS facet; otherwise the facet's scope, cached on
        /// first read.
        /// </summary>
        public string Scope
        {
            get
            {
                if (m_CtsDataType == null)
                {
                    return null;
                }

                if (m_Scope == null)
                {
                    m_Scope = m_CtsDataType.Scope;
                }
                return m_Scope;
            }
        }

        public string Target
        {
            get
            {
                if (m_CtsDataType == null)
                {
                    return null;
                }

                if (m_Target == null)
                {
                    m_Target = m_CtsDataType.Target;
                }
                return m_Target;
            }
        }

        string ICtsDataType.Name
        {
            get
            {
                if (m_CtsDataType == null)
                {
                    return null;
                }

                if (m_CtsDataTypeName == null)
                {
                    m_CtsDataTypeName = m_CtsDataType.Name;
                }
                return m_CtsDataTypeName;
            }
        }

        /// <summary>
        /// Uses the RealName extension on the CTS facet and needs that facet. The result is cached
        /// after the first non-null value.
        /// </summary>
        string IOpcUaCtsDataType.RealName
        {
            get
            {
                if (m_OpcUaCtsDataTypeName == null)
                {
                    m_OpcUaCtsDataTypeName = m_CtsDataType.RealName();
                }
                return m_OpcUaCtsDataTypeName;
            }
        }

        /// <summary>
        /// Same pattern as the CTS RealName, but read from the struct facet, which it therefore
        /// needs.
        /// </summary>
        string IOpcUaStructDataType.RealName
        {
            get
            {
                if (m_OpcUaStructDataTypeName == null)
                {
                    m_OpcUaStructDataTypeName = m_StructDataType.RealName();
                }
                return m_OpcUaStructDataTypeName;
            }
        }

        /// <summary>
        /// Cached result of the system-library check on the struct facet; valid only for struct
        /// types.
        /// </summary>
        bool IOpcUaStructDataType.IsDerivedFromSystemLibraryType
        {
            get
            {
                if (m_IsDerivedFromSystemLibraryType.HasValue == false)
                {
                    m_IsDerivedFromSystemLibraryType = m_StructDataType.IsDerivedFromSystemLibrary();
                }

                return m_IsDerivedFromSystemLibraryType.Value;
            }
        }

        /// <summary>
        /// Delegates only when the struct facet itself implements IOpcUaStructDataType and returns
        /// null otherwise. The result is not cached.
        /// </summary>
        IStructureRoot IOpcUaStructDataType.SystemStructureRoot
        {
            get
            {
                if (m_StructDataType is IOpcUaStructDataType opcStruct)
                {
                    return opcStruct.SystemStructureRoot;
                }

                return null;
            }
        }

        /// <summary>
        /// The explicit IStructDataType members forward to the public properties, so both access
        /// paths share one cache.
        /// </summary>
        IReadOnlyList<IStructMember> IStructDataType.Member
        {
            get { return Member; }
        }

        bool IStructDataType.IsDerivedFromCtsDataType
        {
            get
            {
                return IsDerivedFromCtsDataType;
            }
        }

        ICtsDataType IStructDataType.DerivedFromCtsDataType
        {
            get { return DerivedFromCtsDataType; }
        }

        bool IStructDataType.IsDerivedFromLibraryType
        {
            get
            {
                return IsDerivedFromLibraryType;
            }
        }

        ILibraryType IStructDataType.DerivedFromLibraryType
        {
            get { return DerivedFromLibraryType; }
        }
    }
}

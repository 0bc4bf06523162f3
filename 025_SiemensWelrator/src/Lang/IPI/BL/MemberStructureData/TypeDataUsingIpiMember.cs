namespace Siemens.Welrator.Lang.IPI.BL.MemberStructureData
{
    using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
    using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
    using Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess;
    using Siemens.Welrator.Lang.IPI.Common;
    using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics;

    /// <summary>
    /// Implements a unified typeData on top of <see cref="IpiTypeData"/>
    /// </summary>
    class TypeDataUsingIpiMember : IUnifiedTypeData
    {
        /// <summary>
        /// Constructs the <see cref="IUnifiedTypeData"/> object on top of <see cref="IpiTypeData"/>.
        /// </summary>
        /// <param name="typeData"></param>
        public TypeDataUsingIpiMember(IpiTypeData typeData)
        {
            if (typeData == null)
            {
                throw new ArgumentNullException("typeData");
            }
            m_typeData = typeData;
        }

        /// <summary>
        /// Returns the datatype of the array if this <see cref="IUnifiedTypeData"/> represents an array type.
        /// Returns <b>null</b> if the underlying type is not an array type.
        /// </summary>
        public IUnifiedTypeData ElementTypeData
        {
            get
            {
                return new TypeDataUsingIpiMember(m_typeData.ElementTypeData);
            }
        }

        /// <summary>
        /// true if the type is a record/structure or DT (user datatype)
        /// </summary>
        public bool IsStructured
        {
            get
            {
                return m_typeData.IsStructured;
            }
        }

        /// <summary>
        /// Returns the dimension description if the underlying type is an array type.
        /// Returns <b>null</b> if the underlying type is not an array type.
        /// </summary>
        public IEnumerable<ArrayDimension> ArrayDimensions
        {
            get
            {
                // The dimensions come straight from the type data; for a type that is not an array
                // this can be null.
                return m_typeData.ArrayDimensions;
            }
        }

        /// <summary>
        /// The number of array MSDs created if <see cref="IsArray"/> is true, otherwise 1.
        /// </summary>
        public int Count
        {
            get
            {
                var factor = 1;
                if (this.ArrayDimensions == null)
                {
                    return factor;
                }
                foreach (var dim in this.ArrayDimensions)
                {
                    // Each dimension's bounds are inclusive, so the element count is upper minus
                    // lower plus one. For example, [0..3, 1..2] gives 4 times 2, which is 8.
                    // Nothing guards against overflow.
                    factor *= dim.UpperBound - dim.LowerBound + 1;
                }
                return factor;
            }
        }

        /// <summary>
        /// Shortcut to check if this type represents an array
        /// </summary>
        public bool IsArray
        {
            get
            {
                return m_typeData.IsArray;
            }
        }

        /// <summary>
        /// The version vector of an external type.
        /// This can be used to identify the imported version of a type
        /// </summary>
        public Guid VersionGuid
        {
            get
            {
                return m_typeData.VersionGuid;
            }
        }

        /// <summary>
        /// The project relevant type name of the data type.
        /// No logic for array handling and no resolving of external type attributes is performed.
        /// </summary>
        public String TypeName
        {
            get
            {
                return m_typeData.TypeName;
            }
        }

        /// <summary>
        /// <see cref="IUnifiedTypeData.IsExternalType"/>
        /// </summary>
        public bool IsExternalType
        {
            get
            {
                return m_typeData.IsExternalType;
            }
        }
        /// <summary>
        /// <see cref="IUnifiedTypeData.IsAnyStruct"/>
        /// </summary>
        public bool IsAnyStruct
        {
            get
            {
                return m_typeData.IsAnyStruct;
            }
        }

        /// <summary>
        /// <see cref="IUnifiedTypeData.IsAnyString"/>
        /// </summary>
        public bool IsAnyString
        {
            get
            {
                return m_typeData.IsAnyString;
            }
        }

        /// <summary>
        /// <see cref="IUnifiedTypeData.ElementTypeName"/>
        /// </summary>
        public String ElementTypeName
        {
            get
            {
                return m_typeData.ElementTypeName;
            }
        }

        /// <summary>
        /// <see cref="IUnifiedTypeData.MaxStringLength" />
        /// </summary>
        public int MaxStringLength
        {
            get
            {
                return m_typeData.MaxStringLength;
            }
        }

        /// <summary>
        /// <see cref="IUnifiedTypeData.IsElementaryType" />
        /// </summary>
        public bool IsElementaryType
        {
            get
            {
                return m_typeData.IsElementaryType;
            }
        }

        /// <summary>
        /// <see cref="IUnifiedTypeData.IsMultiInstance" />
        /// </summary>
        public bool IsMultiInstance
        {
            get
            {
                if (m_typeData.IsExternalType)
                {
                    // External FB, FBT and SFB types are the only multi-instances; every
                    // non-external type and every other block type gives false.
                    IpiBlockType blockType = m_typeData.ExternalType.BlockType;
                    if (blockType == IpiBlockType.FB
                        || blockType == IpiBlockType.FBT
                        || blockType == IpiBlockType.SFB)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// <see cref="IUnifiedTypeData.IsOptimized"/>.
        /// </summary>
        public bool IsOptimized
        {
            get
            {
                // This reads the external type without a null check, so it is valid only for
                // external types.
                return m_typeData.ExternalType.TypeProxy.IsOptimized;
            }
        }

        /// <summary>
        /// <see cref="IUnifiedTypeData.IsLibraryType"/>.
        /// </summary>
        public bool IsLibraryType
        {
            get
            {
                // Any type with a version guid that is not empty counts as a library type.
                return m_typeData.VersionGuid != Guid.Empty;
            }
        }

        /// <summary>
        /// <see cref="IUnifiedTypeData.IsSystemLibraryType"/>.
        /// </summary>
        public bool IsSystemLibraryType
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// <see cref="IUnifiedTypeData.IsDerivedFromSystemLibrary"/>.
        /// </summary>
        public bool IsDerivedFromSystemLibrary
        {
            get
            {
                // Only library types can come from the system library, and of those only SDT, FBT
                // and SFB do.
                if(IsLibraryType)
                {
                    var blockType = m_typeData.ExternalType.BlockType;
                    if (blockType == IpiBlockType.SDT || blockType == IpiBlockType.FBT || blockType == IpiBlockType.SFB)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// <see cref="IUnifiedTypeData.IsValid"/>.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// <see cref="IUnifiedTypeData.TypeGuid"/>.
        /// </summary>
        public Guid TypeGuid
        {
            get
            {
                return m_typeData.TypeGuid;
            }
        }

        /// <summary>
        /// <see cref="IUnifiedTypeData.CtsName"/>
        /// </summary>
        public String CtsName
        {
            get
            {
                if (this.IsAnyStruct)
                {
                    return "Struct";
                }
                else
                {
                    if (m_typeData.IsExternalType)
                    {
                        // External types that are known to CTS keep their own type name; the
                        // others get a generated name based on their block type.
                        if (m_typeData.IsRepresentedInCTS == true)
                        {
                            return this.TypeName;
                        }
                        // This builds a temporary view only to read the block type name, which it
                        // then compares with the enum names.
                        var blockType = MemberStructureDataViewUsingIPIMember.Create(m_typeData.ExternalType, MsdViewElements.StructureItem).GetBlockType();
                        if (blockType == "FB")
                        {
                            return "Multi_FB";
                        }
                        else if (blockType == "SFB")
                        {
                            return "Multi_SFB";
                        }
                        else if (blockType == "FBT")
                        {
                            return "Multi_FBT";
                        }
                        else if (blockType == "SDT")
                        {
                            return "Block_SDT";
                        }
                        else
                        {
                            // Every other block type of an external type, including UDT, falls
                            // back to Block_UDT.
                            return "Block_UDT";
                        }
                    }
                    else
                    {
                        // String types report their element type name rather than the full type
                        // name.
                        if (m_typeData.IsAnyString)
                            return m_typeData.ElementTypeName;
                        else
                            return this.TypeName;
                    }
                }
            }
        }

        /// <summary>
        /// <see cref="IUnifiedTypeData.TypeDefaultValue"/>
        /// </summary>
        public String TypeDefaultValue
        {
            get { return null; }
        }

        /// <summary>
        /// Return the type of an external type.
        /// </summary>
        /// <returns>UnifiedMemberView of external type, null if type is not marked as external.</returns>
        public IMemberStructureDataView GetExternalTypeView()
        {
            // Non-external types have no external type, so null is returned instead of building a
            // view.
            if (m_typeData.ExternalType == null)
            {
                return null;
            }
            return MemberStructureDataViewUsingIPIMember.Create(m_typeData.ExternalType, MsdViewElements.StructureItem);
        }

        private readonly IpiTypeData m_typeData;

        /// <summary>
        /// Used to provide a custom string representation in the debugger.
        /// </summary>
        public override string ToString()
        {
            return m_typeData.ToString();
        }
    }
}

using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Welrator.Lang.IPI.OPC;
using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// opcua specific helper functions
    /// </summary>
    internal static class OpcUaStructureItemExtension
    {
        /// <summary>
        /// Gets the full quoted structure item name.
        /// </summary>
        /// <param name="si">The structure item.</param>
        /// <returns></returns>
        public static string GetFullQuotedNameWithParents(this IStructureItem si)
        {
            // Names are built from the root down by recursing to the parent, so each level only
            // adds its own segment behind its parent's full name.
            if (si == null)
            {
                throw new ArgumentNullException("si");
            }

            IStructureItem parent = si.Parent;
            StringBuilder opcUaName = new StringBuilder();

            // Quoting is dropped once any struct ancestor comes from the system library, so
            // members of library types keep their bare names inside the path.
            string name = GetNameInternal(si, !HasParentOfLibraryType(si));
            // An array element takes no dot and no own name; it is written as the parent's full
            // name plus a bracketed zero-based index, e.g. "DB".arr[2].
            if (IsElementOfArray(si))
            {
                string parentName = GetFullQuotedNameWithParents(parent);
                string index = NormalizeArrayIndex(si);
                opcUaName.Insert(0, parentName + "[" + index + "]");
                return opcUaName.ToString();
            }

            opcUaName.Insert(0, name);
            // A root item has no parent, so its name stands alone without a leading dot.
            string parentOpcUaName = (parent != null) ? GetFullQuotedNameWithParents(parent) : null;
            if (parentOpcUaName != null)
            {
                opcUaName.Insert(0, ".");
                opcUaName.Insert(0, parentOpcUaName);
            }

            return opcUaName.ToString();
        }

        /// <summary>
        /// Only the nearest struct ancestor decides the result; the walk stops at the first struct
        /// parent and ignores struct ancestors above it.
        /// </summary>
        private static bool HasParentOfLibraryType(this IStructureItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            IStructureItem parent = item.Parent;
            while (parent != null)
            {
                if (parent.GetDataType().IsStruct)
                {
                    return parent.GetDataType().Struct.IsDerivedFromSystemLibrary();
                }

                parent = parent.Parent;
            }

            return false;
        }

        /// <summary>
        /// Normalize array index for OPC:
        /// X(1..5) => index == 1 => return 0
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public static string NormalizeArrayIndex(this IStructureItem item)
        {
            // Indices are shifted to zero-based per dimension by subtracting that dimension's
            // lower bound, e.g. X(1..5) element 3 becomes 2, and B(-2..2) element 0 becomes 2.
            int opcUaIndex;

            // The rank comes from the parent array, which for byte-mapped element types counts one
            // extra dimension; that extra one has no real index and is removed here.
            int rank = GetValueRank(item.Parent);
            string indexes = "";
            if (item.GetDataType().IsMappedAsArrayOfByte())
            {
                rank--;
            }

            // Multi-dimensional indices are joined with commas and no spaces, e.g. Y(1..3,1..5)
            // element [2,4] gives "1,3".
            for (int i = 0; i < rank; i++)
            {
                // This cast assumes the item is an array element; callers only reach this point
                // when the parent's data type is an array.
                opcUaIndex = ((IStructureItemIndexed)item).Indices[i] - item.Parent.DataType.Array.Bounds[i].Lower;
                indexes += opcUaIndex;
                if (i < rank - 1)
                {
                    indexes += ",";
                }
            }

            return indexes;
        }

        private static bool IsElementOfStructArray(this IStructureItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Only plain anonymous structs count; array elements of UDT, SDT or block types are
            // not treated as struct-array elements here.
            return  item.Parent != null &&
                    item.Parent.DataType.IsArray &&
                    item.DataType.IsStruct &&
                    item.DataType.CtsDataType.RealName() == "Struct";
        }

        private static bool IsElementOfArray(this IStructureItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return item.Parent != null && item.Parent.DataType.IsArray;
        }

        /// <summary>
        /// Gets the data type name for structure type.
        /// </summary>
        /// <param name="si">The structure item.</param>
        /// <param name="determineStructurePath">if set to <c>true</c> [determine structure path].</param>
        /// <returns></returns>
        public static string GetDataTypeNameForStructureType(this IStructureItem si,bool determineStructurePath = false)
        {
            // Block-derived types (SDT, UDT, FB/SFB, multi-instances) return their own type name
            // at once and stop the walk up the parents, because that name already identifies the
            // type.
            if (si == null)
            {
                throw new ArgumentNullException("si");
            }

            string structType = si.GetDataType().CtsDataType.RealName(); 
            string opcUaStructTypeName = null;

            if (si.GetDataType().IsStruct)
            {
               if (structType.IsBlockSDT() || structType == "Block_UDT" || structType.IsMultiFBorSFB() || structType.IsBlockFBorSFB())
                {
                    return si.GetDataType().Struct.RealName();
                }
            }

            // A DB that is an instance of an FB or SFB is named after its FB type, quoted, so
            // instance DBs of the same FB share one type name.
            if (structType == "Block_DB")
            {
                IStructDataType derivedFromCTSDataype = si.GetDataType().Struct;
                if (derivedFromCTSDataype.IsDerivedFromCtsDataType && derivedFromCTSDataype.DerivedFromCtsDataType.RealName().IsBlockFBorSFB())
                {
                    return ((IStructDataType)derivedFromCTSDataype.DerivedFromCtsDataType).RealName().GetQuotedString();
                }
            }

            if (structType.IsMultiFBorSFB())
            {
                return si.GetDataType().Struct.RealName();
            }

            // With determineStructurePath set and a library-type ancestor, the name stays
            // unquoted; otherwise it is quoted.
            opcUaStructTypeName = si.GetNameInternal(!determineStructurePath || !HasParentOfLibraryType(si));

            IStructureItem parent = si.Parent;
            if (parent == null)
            {
                return opcUaStructTypeName;
            }
            StringBuilder opcUaStructType = new StringBuilder();

            // An element of an array of plain structs has no type of its own, so it takes the type
            // name of the enclosing array item and adds no index segment.
            if (IsElementOfStructArray(si))
            {
                opcUaStructTypeName = GetDataTypeNameForStructureType(parent, determineStructurePath);
                // The parent's result is quoted again here unless determineStructurePath is set,
                // so the quoting applied at each level depends on that flag.
                opcUaStructType.Insert(0, determineStructurePath ? opcUaStructTypeName : opcUaStructTypeName.GetQuotedString());
                return opcUaStructType.ToString();
            }
            opcUaStructType.Insert(0, opcUaStructTypeName);
            string parentOpcUaType = (parent != null) ? GetDataTypeNameForStructureType(parent, determineStructurePath) : null;
            if (parentOpcUaType != null)
            {
                opcUaStructType.Insert(0, ".");
                opcUaStructType.Insert(0, determineStructurePath ? parentOpcUaType : parentOpcUaType.GetQuotedString());
            }

            return opcUaStructType.ToString();
        }

        /// <summary>
        /// Gets the opc name.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        internal static string GetFullQuotedNameWithParentforStructedVariableHasChildOfVariableTypeForStruct(this IStructureItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            string opcName = null;
            // A plain struct is named by its type path; any other item is named as its parent's
            // type path plus its own member name.
            if (item.GetDataType().CtsDataType.RealName() == "Struct")
            {
                opcName = item.GetDataTypeNameForStructureType();
            }
            else
            {
                // This assumes a parent exists; a root item that is not a plain struct would fail
                // here.
                string structTypeName = item.Parent.GetDataTypeNameForStructureType();
                string variableName = item.HasParentOfLibraryType() ? item.GetName() : item.GetQuotedName();
                opcName = structTypeName + "." + variableName;
            }
            return opcName;
        }

        /// <summary>
        /// Gets the data type node id.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public static string GetDataTypeNodeIdLocal(this IStructureItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            IDataType iElementDataType = item.GetDataType();

            // Only structs, strings and elementary types can be mapped; any other data type stops
            // the export with an error.
            if (iElementDataType.IsStruct)
            {
                return GetDataTypeNodeIdLocalFromStructuredType(item);
            }
            else if (iElementDataType.IsString || iElementDataType.IsElementary)
            {
                // Elementary and string type names are used in upper case, e.g. "Int" becomes
                // "INT", so the id is the same whatever the source casing.
                return iElementDataType.CtsDataType.RealName().ToUpperInvariant();
            }
            throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
        }

        private static string GetDataTypeNodeIdLocalFromStructuredType(IStructureItem item)
        {
            IDataType iElementDataType = item.GetDataType();

            string ctsDataTypeName = iElementDataType.CtsDataType.RealName();
            IStructDataType ctsStructDataType = iElementDataType.Struct;

            // Types derived from another CTS type (such as instance DBs) have no data type node of
            // their own and stop the export with an error.
            if (ctsStructDataType.IsDerivedFromCtsDataType)
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }

            // Structs that map to a standard OPC UA type use that type's name directly instead of
            // a custom type.
            if (ctsStructDataType.IsMappedToOpcUaStandardType())
            {
                return ctsStructDataType.RealName();
            }

            //All other gets the custom type
            if (ctsDataTypeName == "Block_UDT" || ctsDataTypeName.IsBlockSDT() || ctsDataTypeName == "Struct")
            {
                // Custom types get their id from the struct type path with the data type prefix in
                // front.
                return GetDataTypeNameForStructureType(item).WithDataTypePrefix();
            }

            throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
        }

        /// <summary>
        /// Returns a <see cref="IOpcUADescriptionProvider"/> for the current element.
        /// </summary>
        /// <param name="si">The structure item.</param>
        /// <returns></returns>
        public static IOpcUADescriptionProvider GetDescriptionProvider(this IStructureItem si)
        {
            // special case: no independent comment or independent comment identical to comment of base type
            if (si.Comment == null || (IsElementOfArray(si) && AreCommentsEqual(si, si.Parent)))
            {
                // An array element that repeats its parent array's comment gets no description of
                // its own, so the comment is not written once per element.
                return null;
            }

            //Null check for comment is also part of AreCommentsEqual. But it needs to be done if the previous condition is false
            //else there will not be check for null comment.
            if(si.Comment == null)
            {
                return null;
            }

            return DetermineNecessaryProvider(si);
        }

        private static IOpcUADescriptionProvider DetermineNecessaryProvider(IStructureItem si)
        {   
            CultureInfo defaultCultureInfo = OpcUAKnownNodes.DefaultCultureInfo;

            // Without multi-language export, only the default culture's text is used; if that text
            // is missing there is no description at all, even when other languages have one.
            if (!OpcUAKnownNodes.ExportMultiLangComments)
            {
                if (si.Comment[defaultCultureInfo] == null)
                {
                    return null;
                }
                return new OpcUADefaultDescriptionProvider(si.Comment[defaultCultureInfo]);
            }

            return new OpcUADescriptionProvider(si.Comment, defaultCultureInfo);
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <param name="si">The structure item.</param>
        /// <returns></returns>
        public static string GetDescription(this IStructureItem si)
        {
            // special case: no independent comment or independent comment identical to comment of base type
            if (si.Comment == null || (IsElementOfArray(si) && AreCommentsEqual(si, si.Parent)))
            {
                return null;
            }

            //Null check for comment is also part of AreCommentsEqual. But it needs to be done if the previous condition is false
            //else there will not be check for null comment.
            if (si.Comment == null)
            {
                return null;
            }

            // The text is taken in the current UI culture, not the export default culture used by
            // the description provider.
            return si.Comment[CultureInfo.CurrentCulture];
        }

        private static bool AreCommentsEqual(this IStructureItem refItem, IStructureItem cmpItem)
        {  
            // Exactly one comment being null counts as different; both null counts as equal.
            if ((refItem.Comment == null && cmpItem.Comment != null) || (refItem.Comment != null && cmpItem.Comment == null))
            {
                return false;
            }
            else if (refItem.Comment == null && cmpItem.Comment == null)
            {
                return true;
            }

            // Only the current-culture text is compared, so comments that differ in other
            // languages still count as equal.
            string commentRef = refItem.Comment[CultureInfo.CurrentCulture];
            string commentCmp = cmpItem.Comment[CultureInfo.CurrentCulture];

            return commentRef == commentCmp;
        }

        /// <summary>
        /// Gets the name with surrounding quotes if available.
        /// </summary>
        /// <param name="si">The structure item.</param>
        /// <returns></returns>
        public static string GetQuotedName(this IStructureItem si)
        {
            if (si == null)
            {
                throw new ArgumentNullException("si");
            }

            return si.GetNameInternal(true);
        }

        /// <summary>
        /// Gets the name without surrounding quotes if available.
        /// </summary>
        /// <param name="si">The structure item.</param>
        /// <returns></returns>
        public static string GetName(this IStructureItem si)
        {
            if (si == null)
            {
                throw new ArgumentNullException("si");
            }

            return si.GetNameInternal(false);
        }

        /// <summary>
        /// Determines whether [is variable type atomic] [the specified structured item].
        /// </summary>
        /// <param name="structuredItem">The structured item.</param>
        /// <returns>
        ///   <c>true</c> if [is variable type atomic] [the specified structured item]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsVariableAtomic(this IStructureItem structuredItem)
        {
            bool isVariableAtomic = true;

            // Anything larger than 4096 bits is treated as non-atomic; this changes the access
            // level reported for the variable.
            if (structuredItem.DataType.BitLength > 4096)
            {
                isVariableAtomic = false;
            }
            return isVariableAtomic;
        }

        /// <summary>
        /// Gets the access level of the element.
        /// The OPC UA defined access levels are bitmasks allowing multiple access to be in place at the same time.
        /// </summary>
        /// <param name="si">The structure item.</param>
        /// <returns></returns>
        public static OpcConstants.VariableAccessLevel GetVariableAccessLevel(this IStructureItem si)
        {
            return GetAccumulatedAccessiblity(si).AsVariableAccessLevel(si.IsVariableAtomic());
        }

        /// <summary>
        /// Gets the accumulated access level. 
        /// A structure is accessible if:
        /// 1) The structure has no children and it is accessible
        /// 2) The Accessiblity flag of the structure is OFF and every child of the structure is accessible.
        /// For all other cases the structure is not accessible (the structure might have invisible children)        
        /// <summary>
        /// <param name="si">The structure item.</param>
        /// <returns></returns>

        private static Siemens.Automation.DomainServices.StructureProvider.Accessiblity GetAccumulatedAccessiblity(IStructureItem si)
        {
            // A struct's access is combined from its children, because a child that cannot be seen
            // makes the whole struct unreadable as a single value.
            Siemens.Automation.DomainServices.StructureProvider.Accessiblity accessiblity = si.Access[Siemens.Automation.DomainServices.StructureProvider.Consumer.OPC];
            Siemens.Automation.DomainServices.StructureProvider.Accessiblity accessiblityReturn = accessiblity;

            /*** Check visibility flag, also return visibility only if the item is struct ***/
            if ((si.DataType.IsStruct == false) || (si.Children.Count == 0) || ((accessiblity & Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Visibility) != Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Visibility))
            {
                return accessiblityReturn;
            }

            // A visible and accessible struct keeps full access only if every child, checked
            // recursively, is visible; one hidden child gives None.
            if ((accessiblity & Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Accessibility) == Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Accessibility)
            {
                accessiblityReturn = Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Visibility | Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Accessibility;

                if (si.Children.Any((IStructureItem childItem) =>
                {
                    return ((GetAccumulatedAccessiblity(childItem) & Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Visibility) != Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Visibility);
                }))
                {
                    accessiblityReturn = Siemens.Automation.DomainServices.StructureProvider.Accessiblity.None;
                }
                return accessiblityReturn;
            }

            // A visible but not accessible struct becomes accessible as soon as any child is
            // accessible; it stays only visible if none is, and any invisible child gives None and
            // stops the loop.
            accessiblityReturn = Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Visibility;

            foreach (IStructureItem childItem in si.Children)
            {
                Siemens.Automation.DomainServices.StructureProvider.Accessiblity accessiblityChildElement = GetAccumulatedAccessiblity(childItem);

                if ((accessiblityChildElement & Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Visibility) == Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Visibility)
                {
                    if ((accessiblityChildElement & Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Accessibility) == Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Accessibility)
                    {
                        accessiblityReturn = Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Visibility | Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Accessibility;
                    }
                }
                else
                {
                    accessiblityReturn = Siemens.Automation.DomainServices.StructureProvider.Accessiblity.None;
                    break;
                }
            }
            return accessiblityReturn;
        }

        private static string GetNameInternal(this IStructureItem item, bool quoted)
        {
            string ctsDataTypeName = item.DataType.CtsDataType.RealName();

            // A root struct of a data block that is not a tag has no usable name of its own, so
            // its type name serves as its name.
            if (item.IsTag() == false && item.Parent == null && item.DataType.IsStruct) // part of a datablock
            {
                // If no name is given fo the root element we return the realname of the datatype... which should be the only unique name we have except for JOINED DBs.
                if (ctsDataTypeName == "Block_UDT" || ctsDataTypeName.IsBlockSDT() || ctsDataTypeName.IsBlockFBorSFB())
                {
                    return item.DataType.Struct.RealName();
                }
            }

            // Array elements are named only by their normalized index, never by their member name.
            if (item.Parent != null && item.Parent.DataType.IsArray) // we are array
            {
                return item.NormalizeArrayIndex();
            }

            if (!quoted)
            {
                return item.Name;
            }
            return item.Name.GetQuotedString();
        }

        /// <summary>
        /// Gets the section for a struct element. The section is part of the namespace of a struct element.
        /// </summary>
        /// <param name="item">The struct element.</param>
        /// <returns></returns>
        public static string GetSection(this IStructureItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            IStructureItem parentItem = item.Parent;
            if (parentItem == null || !parentItem.DataType.IsStruct)
            {
                return null;
            }

            // Sections exist only for members of FB/SFB instances or multi-instances; members of
            // other structs return null.
            bool shouldProcess =    parentItem.DataType.Struct.IsDerivedFromCtsDataType &&
                                    parentItem.DataType.Struct.DerivedFromCtsDataType.RealName().IsBlockFBorSFB() ||
                                    !parentItem.DataType.Struct.IsDerivedFromCtsDataType && parentItem.DataType.CtsDataType.RealName().IsBlockFBorSFB() ||
                                    !parentItem.DataType.Struct.IsDerivedFromCtsDataType && parentItem.DataType.CtsDataType.RealName().IsMultiFBorSFB();

            if (!shouldProcess)
            {
                return null;
            }

            Siemens.Welrator.PlcLanguages.BlockInterface.Services.IStructureItemLayoutService structureItemLayout = item.GetService(typeof(Siemens.Welrator.PlcLanguages.BlockInterface.Services.IStructureItemLayoutService)) as Siemens.Welrator.PlcLanguages.BlockInterface.Services.IStructureItemLayoutService;
            if (structureItemLayout == null)
            {
                return null;
            }
            string structSection = structureItemLayout.GetRootSection();
            // Input, Output and InOut are returned in plural form, "Static" unchanged, and any
            // other section as an empty string, which callers treat as a real section.
            switch (structSection)
            {
                case "Static":
                    return structSection;
                case "Input":
                case "Output":
                case "InOut":
                    return structSection + "s";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the value rank for OPC:
        /// X(1..3) => valuerank = 1
        /// Y(1..3,1..5) => valuerank = 2
        /// X(1..3) OF BYTE is treated as scalar type since OPC-UA can only handle arrays of non-byte data 
        /// <summary>
        /// <param name="si">The structure item.</param>
        /// <returns></returns>
        public static int GetValueRank(this IStructureItem si)
        {
            if (si == null)
            {
                throw new ArgumentNullException("si");
            }

            IDataType iElementDataType = si.GetDataType();

            // A scalar that is exported as a byte array (old IEC string, Date_And_Time) still
            // reports rank 1.
            if (!si.DataType.IsArray)
            {
                if (iElementDataType.IsMappedAsArrayOfByte())
                {
                    return 1; // array of 1 dimension for old IEC-String, Date_And_Time mapping 
                }
                return -1; // scalar
            }

            var iLanguageDesignDomainArrayRankBounds = si.DataType.Array.Bounds;

            // An array whose elements are byte-mapped gains one more dimension for the bytes of
            // each element, e.g. X(1..3) OF such a string has rank 2.
            if (iElementDataType.IsMappedAsArrayOfByte())
            {
                return iLanguageDesignDomainArrayRankBounds.Count + 1; // array of 1 dimension for old IEC-String, Date_And_Time mapping 
            }
            return iLanguageDesignDomainArrayRankBounds.Count;
        }

        /// <summary>
        /// Gets the element OPC-UA array dimension. OPC-UA array dimensions are +1.
        /// e.g.
        /// =2
        /// X(1..3) => dimension[0] = 3
        /// Y(1..3,1..5) => dimension[0] = 3, dimension[1] = 5
        /// 
        /// For complex datatype the array dimensions are the number of atomic memberd of the complex
        /// 
        /// Array of byte == Array of equivalent old IEC string e.g.X(1..3) OF BYTE is equaivlent of X_string size of 511 -> Array dimension 512
        /// <summary>
        /// <param name="si">The structure item.</param>
        /// <returns></returns>
        public static uint[] GetArrayDimensions(this IStructureItem si)
        {
            if (si == null)
            {
                throw new ArgumentNullException("si");
            }

            IDataType iElementDataType = si.GetDataType();

            if (!si.DataType.IsArray)
            {
                if (iElementDataType.IsMappedAsArrayOfByte())
                {
                    return iElementDataType.GetArrayDimensionForArrayOfByteMapping();
                }
                return null; // scalar
            }

            var iLanguageDesignDomainArrayRankBounds = si.DataType.Array.Bounds;
            // The array has one slot per value rank, so the byte mapping's extra slot is last and
            // is filled after the loop.
            uint[] dimensions = new uint[si.GetValueRank()];

            int itemCount = 0;
            int startCountIndex = 0;
            int endCountIndex = 0;
            foreach (var bound in iLanguageDesignDomainArrayRankBounds)
            {
                int iCount = bound.Upper - bound.Lower + 1;

                // For complex element types a dimension counts only the children that are exported
                // as atomic, not the declared bounds; Children is walked in declaration order, one
                // slice per bound.
                if (OpcUAKnownNodes.m_IdentityService.IsPotentialComplexType(si, true))
                {
                    endCountIndex += iCount;

                    int iAtomicCount = 0;
                    for (int i = startCountIndex; i < endCountIndex; i++)
                    {
                        //Array of Date_and_Time, IEC string, LWord in an instance DB is considered as atomic (because these arrays are mapped as arrays (at IPI) so that clients can read/write subelements of these types)
                        //Other Array of UDT, Array of STRUCT consists of stucture elements are not considered as atomic
                        IStructureItem subItem = si.Children[i];
                        uint elementSize;
                        if (OpcUAKnownNodes.m_IdentityService.IsLocalizedText(subItem, out elementSize, true) || OpcUAKnownNodes.m_IdentityService.IsByteString(subItem, out elementSize) || OpcUAKnownNodes.m_IdentityService.IsGuid(subItem, out elementSize) || OpcUAKnownNodes.m_IdentityService.IsDynamicArray(subItem, out elementSize))
                        {
                            iAtomicCount++;
                        }
                    }
                    startCountIndex = endCountIndex;
                    dimensions[itemCount] = (uint)iAtomicCount;
                }
                else
                {
                    dimensions[itemCount] = (uint)iCount;
                }

                itemCount++;
            }

            if (iElementDataType.IsMappedAsArrayOfByte())
            {
                // The last dimension holds the byte length of each element, taken from the byte
                // mapping.
                dimensions[dimensions.Length - 1] = iElementDataType.GetArrayDimensionForArrayOfByteMapping()[0];
                itemCount++;
            }
            return dimensions;
        }

        /// <summary>
        /// Gets the data type.
        /// </summary>
        /// <param name="si">The structure item.</param>
        /// <returns></returns>
        public static IDataType GetDataType(this IStructureItem si)
        {
            if (si == null)
            {
                throw new ArgumentNullException("si");
            }

            // For arrays the element type is returned, not the array type, so every type check
            // here looks at the elements.
            if (si.DataType.IsArray)
            {
                return GetArrayDataType(si);
            }
            return si.DataType;
        }

        /// <summary>
        /// Gets the offline starting value.
        /// </summary>
        /// <param name="si">The structure item.</param>
        /// <returns></returns>
        public static string GetStartValue(this IStructureItem si)
        {
            Siemens.Welrator.PlcLanguages.BlockInterface.Services.IStructureItemValueService optionItemInfo = si.GetService(typeof(Siemens.Welrator.PlcLanguages.BlockInterface.Services.IStructureItemValueService)) as Siemens.Welrator.PlcLanguages.BlockInterface.Services.IStructureItemValueService;
            return optionItemInfo?.GetOfflineStartValue();
        }

        private static IDataType GetArrayDataType(IStructureItem si)
        {
            if (si == null)
            {
                throw new ArgumentNullException("si");
            }

            if (!si.DataType.IsArray)
            {
                return null;
            }

            return si.DataType.Array.Type;
        }

        /// <summary>
        /// Determines whether this instance is tag.
        /// </summary>
        /// <param name="si">The structure item.</param>
        /// <returns>
        ///   <c>true</c> if the specified structure item is tag; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTag(this IStructureItem si)
        {
            if (si == null)
            {
                throw new ArgumentNullException("si");
            }

            return si.AbsoluteAddress.IsValidGenericAddress && si.AbsoluteAddress.GenericAddress.Target == "EAMTZTagData";
        }

        /// <summary>
        /// Gets the welrator address range.
        /// </summary>
        /// <param name="si">The structure item.</param>
        /// <returns></returns>
        public static WelratorAddressRange GetWelratorAddressRange(this IStructureItem si)
        {
            if (si == null)
            {
                throw new ArgumentNullException("si");
            }

            WelratorAddressRange addressRange = WelratorAddressRange.AddressRangeInvalid;

            // The result of this call is not used.
            si.GetService(typeof(Siemens.Automation.DomainServices.IBLTag));

            Siemens.Automation.Basics.DataBinding.IPropertyContainer dataBindingService = si.GetService(typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainer)) as Siemens.Automation.Basics.DataBinding.IPropertyContainer;
            if (dataBindingService == null)
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }
            // A missing AddressRange property leaves the range invalid; a missing binding service
            // stops the export.
            if (dataBindingService["AddressRange"] != null)
            {
                addressRange = (Siemens.Automation.DomainServices.WelratorAddressRange)dataBindingService["AddressRange"].PropertyValue;
            }
            return addressRange;
        }

        /// <summary>
        /// Gets the address range of a tag as the exporter names it: the same AddressRange property,
        /// read as a SimaticAddressRange; Undefined where the tag has no such property.
        /// </summary>
        public static SimaticAddressRange GetSimaticAddressRange(this IStructureItem si)
        {
            if (si == null)
            {
                throw new ArgumentNullException("si");
            }

            Siemens.Automation.Basics.DataBinding.IPropertyContainer dataBindingService = si.GetService(typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainer)) as Siemens.Automation.Basics.DataBinding.IPropertyContainer;
            if (dataBindingService == null)
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }

            return dataBindingService["AddressRange"] != null ? (SimaticAddressRange)dataBindingService["AddressRange"].PropertyValue : SimaticAddressRange.Undefined;
        }

        /// <summary>
        /// Checks children condition.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public static bool CheckChildrenCondition(this IStructureItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // An invisible item is never exported, whatever its children are.
            bool bparentVisible = item.Access[Siemens.Automation.DomainServices.StructureProvider.Consumer.OPC].HasFlag(Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Visibility);

            if (!bparentVisible)
            {
                return false;
            }

            //if it is predefined type, it will export as custom type. Children of predefined type are not exported
            if (OpcUAKnownNodes.m_IdentityService.IsPotentialComplexType(item, false))
            {
                return bparentVisible;
            }

            //If no children then return from the function.
            if (item.Children == null || item.Children.Count() == 0)
            {
                //Skip the variable of type complex . Since they are not derived from Base type can appear to be structure element.
                //Structure Elements have a special hack implemented in case of S7-400
                if (item.DataType.IsStruct && GetSection(item) != string.Empty /*fake Struct has no section like the underlying UDT*/)
                {
                    return false;
                }
                return bparentVisible;
            }

            bool bChildVisibile = false;

            foreach (IStructureItem childItem in item.Children)
            {
                if (childItem.DataType.CtsDataType.RealName() == "Multi_SFB")
                {
                    //For HMI historical variables OPC_UA_ServerMethodPre_Instance and OPC_UA_ServerMethodPost_Instance will get the value null as a child
                    //Exception for these instances. Skipping children with child check
                    if (childItem.Name == "OPC_UA_ServerMethodPre_Instance" || childItem.Name == "OPC_UA_ServerMethodPost_Instance")
                    {
                        if (childItem.GetSection() == "Static")
                        {
                            if (childItem.GetDataTypeNameForStructureType() == "OPC_UA_ServerMethodPre" || childItem.GetDataTypeNameForStructureType() == "OPC_UA_ServerMethodPost")
                            {
                                return true;
                            }
                        }
                    }
                }

                Siemens.Automation.DomainServices.StructureProvider.Accessiblity accessiblityChildElem = childItem.Access[Siemens.Automation.DomainServices.StructureProvider.Consumer.OPC];
                if (accessiblityChildElem.HasFlag(Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Visibility))
                {
                    // The result is only updated for visible children, so an invisible child keeps
                    // the last child's result.
                    bChildVisibile = CheckChildrenCondition(childItem);
                }

                if (bChildVisibile)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether this instance [has only accessible children] the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        ///   <c>true</c> if [has only accessible children] [the specified item]; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasOnlyAccessibleChildren(this IStructureItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The check is recursive: any invisible item anywhere below makes the result false; an
            // item without children gives true.
            foreach (IStructureItem childItem in item.Children)
            {
                Siemens.Automation.DomainServices.StructureProvider.Accessiblity accessiblityChildElem = childItem.Access[Siemens.Automation.DomainServices.StructureProvider.Consumer.OPC];
                if (!(accessiblityChildElem.HasFlag(Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Visibility)))
                {
                    return false;
                }

                if (HasOnlyAccessibleChildren(childItem) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Childrens sorted by lid.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public static IEnumerable<IStructureItem> ChildrenSortedByLid(this IStructureItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            IEnumerable<IStructureItem> children = item.Children;
            if (children.Count() == 0)
            {
                return children;
            }

            // The order follows the last entry of each child's LID path, not the declaration
            // order; each child must also implement IRelativeAddress or the cast fails.
            return children.Cast<IRelativeAddress>().OrderBy(x => x.TypeSafeCumulatedLidPath.Last()).Cast<IStructureItem>();
        }

        /// <summary>
        /// Determines whether the specified item is union.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        ///   <c>true</c> if the specified item is union; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsUnion(this IStructureItem item)
        {
            //Fixes an issue that disturbes LD extension export because the check for unions is not correct.
            //Limited only to OPC currently

            //Conditions : --
            //Co1 - Only if unions are supported otherwise return false
            //Co2 - If not a struct return false
            //Co3 - If not block struct return false
            //Co4 - If name does not start with union then return false
            //Co5 - check atleast 1 element is contained in the fist union element, if yes then it is a union
            if (!OpcUAKnownNodes.SupportsUnions)
            {
                return false;
            }

            IDataType iElementDataType = item.GetDataType();
            if (!iElementDataType.IsStruct)
            {
                return false;
            }

            string ctsDataTypeName = iElementDataType.CtsDataType.RealName();
            string structDataTypeName = iElementDataType.Struct.RealName();
            // Quotes are only stripped when the name has at most two of them, so a nested quoted
            // name stays unchanged.
            structDataTypeName = structDataTypeName.ContainsMoreTwoQuotes() ? structDataTypeName : structDataTypeName.RemoveQuotes();

            if (ctsDataTypeName != "Block_UDT" || !structDataTypeName.StartsWith("Union_", StringComparison.InvariantCulture))
            {
                return false;
            }

            IStructureItem firstUnionElement = null;

            // For an array of unions the check uses the first member of the first element.
            if (item.DataType.IsArray)
            {
                firstUnionElement = item.Children?.FirstOrDefault()?.Children?.FirstOrDefault();
            }
            else
            {
                firstUnionElement = item.Children?.FirstOrDefault();
            }

            // no children means no unionchild, neither the Selector nor the Value child can be accessed
            if (firstUnionElement == null || !firstUnionElement.Access[Siemens.Automation.DomainServices.StructureProvider.Consumer.OPC].HasFlag(Siemens.Automation.DomainServices.StructureProvider.Accessiblity.Visibility))
            {
                return false;
            }

            string parentUnionName = firstUnionElement.DataType.CtsDataType.RealName();

            // A union is recognised by its first member being "Selector" of type UDINT.
            bool isUnion = firstUnionElement.Name.RemoveQuotes() == "Selector" && parentUnionName.ToUpperInvariant() == "UDINT";

            return isUnion;
        }
    }
}

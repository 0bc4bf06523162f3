/*
 * Parses a PLC type string into a description of its shape: array dimensions, string or wstring
 * with an optional length, struct, or a reference to an external type. The constructor peels off
 * the array prefix through TypeParser.ParseArray, then the string length annotation. It then
 * resolves the remaining name through a caller-supplied callback that returns the external type's
 * view. For arrays it builds a second instance for the element type. Finally it fixes the element,
 * type and display names and, for external types, takes the GUIDs from the resolved type proxy.
 */
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.IPI.Common;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    [System.Diagnostics.DebuggerDisplay("Type: {TypeName}")]
    internal sealed class IpiTypeData
    {
        /// <summary>
        /// For arrays, a separate instance describing one element; for non-arrays, the instance
        /// itself.
        /// </summary>
        public IpiTypeData ElementTypeData { get; private set; }

        public string TypeName { get; private set; }
        public string DisplayName { get; private set; }
        public Guid VersionGuid { get; private set; }
        public string OriginalPartName { get; private set; }
        public bool IsArray { get; private set; }
        /// <summary>
        /// A non-external type always counts as represented; an external type counts only when its
        /// element name is listed in UnifiedDataTypeProvider.ExternalTypesInCTS.
        /// </summary>
        public bool IsRepresentedInCTS
        {
            get
            {
                return !IsExternalType || UnifiedDataTypeProvider.ExternalTypesInCTS.Contains(ElementTypeName);
            }
        }

        public string ElementTypeName { get; private set; }
        /// <summary>
        /// Null when the type is not an array.
        /// </summary>
        public IEnumerable<ArrayDimension> ArrayDimensions { get; private set; }

        /// <summary>
        /// Product of all dimension sizes, e.g. Array[1..3, 0..4] gives 3 * 5 = 15. Call it only
        /// when IsArray is true, since ArrayDimensions is null otherwise and the loop would throw.
        /// </summary>
        public int ArrayElementCount
        {
            get
            {
                int elementCount = 1;

                foreach (ArrayDimension arrayDimension in ArrayDimensions)
                {
                    elementCount *= arrayDimension.ElementCount;
                }

                return elementCount;
            }
        }

        /// <summary>
        /// Callback that resolves a type name to its view; it is null for instances built by
        /// FromView, which therefore never resolve an external type.
        /// </summary>
        private Func<string, IpiMemberView> m_GetExternalType;

        /// <summary>
        /// Re-resolves lazily when the cached view is missing or disposed, using OriginalPartName
        /// if set and ElementTypeName otherwise. When the callback yields null, the cached value
        /// stays as it was.
        /// </summary>
        public IpiMemberView ExternalType
        {
            get
            {
                if (m_ExternalType == null || m_ExternalType.IsDisposed)
                {
                    string elementTypeName = string.IsNullOrEmpty(OriginalPartName) ? ElementTypeName : OriginalPartName;
                    if (m_GetExternalType != null)
                    {
                        IpiMemberView ipiMemberView;
                        if ((ipiMemberView = m_GetExternalType(elementTypeName)) != null)
                        {
                            m_ExternalType = ipiMemberView; // ExternalType will be disposed if the type has changed (invalid state)
                        }
                    }
                }

                return m_ExternalType;
            }
        }

        private IpiMemberView m_ExternalType;
        /// <summary>
        /// True only when the source string gave an explicit [n] after string or wstring; it
        /// decides whether the display name shows the length.
        /// </summary>
        private bool HasAnnotatedStringLength { get; set; }
        /// <summary>
        /// IsAnyString plays no part here, so a plain string counts as elementary.
        /// </summary>
        public bool IsElementaryType
        {
            get
            {
                return !IsArray && !IsAnyStruct && !IsExternalType;
            }
        }
        public bool IsExternalType { get; private set; }
        public bool IsAnyStruct { get; private set; }
        public bool IsAnyString { get; private set; }
        public int MaxStringLength { get; private set; }
        public bool IsStructured
        {
            get
            {
                return IsAnyStruct || IsExternalType;
            }
        }
        public Guid TypeGuid { get; private set; }

        /// <summary>
        /// Rejects a null or empty type name with ArgumentException before any parsing.
        /// </summary>
        public static IpiTypeData FromString(string typename, Func<string, IpiMemberView> getExternalType, Guid versionGuid, Guid typeGuid, string originalPartName = null)
        {
            if (string.IsNullOrEmpty(typename))
            {
                throw new ArgumentException("wrong argument typename", "typename");
            }
            return new IpiTypeData(typename, getExternalType, versionGuid, typeGuid, originalPartName);
        }

        /// <summary>
        /// Passes empty GUIDs and an empty original part name, so resolution uses the parsed
        /// element name.
        /// </summary>
        public static IpiTypeData FromString(string typename, Func<string, IpiMemberView> getExternalType)
        {
            return new IpiTypeData(typename, getExternalType, Guid.Empty, Guid.Empty, string.Empty);
        }

        /// <summary>
        /// Uses the view name as both the type string and the original part name, with no resolver
        /// callback. The result is therefore never marked external and keeps the proxy's GUIDs.
        /// </summary>
        public static IpiTypeData FromView(IpiMemberView view)
        {
            return new IpiTypeData(view.Name, null, view.TypeProxy.VersionId, view.TypeProxy.TypeId, view.Name);
        }

        private IpiTypeData(string typename, Func<string, IpiMemberView> getExternalType, Guid versionGuid, Guid typeGuid, string originalPartName)
        {
            TypeGuid = typeGuid;
            VersionGuid = versionGuid;
            OriginalPartName = originalPartName;
            m_GetExternalType = getExternalType;

            string remainingPart = typename;
            string arrayPart;
            // Strips a leading array prefix from remainingPart, e.g. "Array[0..3] of String[20]"
            // leaves "String[20]".
            ArrayDimensions = TypeParser.ParseArray(ref remainingPart, out arrayPart);
            IsArray = ArrayDimensions != null;

            string elementTypeNameRetainingStringAnnotation = "";
            // Matches string or wstring in any case, with an optional [n] length; "String[20]"
            // gives group 1 "String" and group 2 "20".
            Match match = Regex.Match(remainingPart, @"^ \s* ([w]?string) (?: \s* \[ \s* (\d+) \s* \])? \s* $", (RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace));
            if (match.Success)
            {
                IsAnyString = true;
                elementTypeNameRetainingStringAnnotation = remainingPart;   // store the string|wstring part which retains an annotated length
                remainingPart = match.Groups[1].Value;

                if (string.IsNullOrEmpty(match.Groups[2].Value))
                {
                    MaxStringLength = 254;      // default length for string, which is used if no length is specified!
                    HasAnnotatedStringLength = false;
                }
                else
                {
                    MaxStringLength = Convert.ToInt32(match.Groups[2].Value);
                    HasAnnotatedStringLength = true;
                }
            }

            ElementTypeName = remainingPart.Trim();
            // Resolution prefers OriginalPartName, so an original name given by the caller
            // overrides the parsed element name.
            string typeNameToResolve = string.IsNullOrEmpty(OriginalPartName) ? ElementTypeName : OriginalPartName;

            if (m_GetExternalType != null)
            {
                IpiMemberView externalType;
                if ((externalType = m_GetExternalType(typeNameToResolve)) != null)
                {
                    // A found type is taken as external when an original part name was given or
                    // the element name is quoted; for an unquoted name it only decides
                    // IsAnyStruct.
                    if (!string.IsNullOrEmpty(OriginalPartName))
                    {
                        m_ExternalType = externalType;
                        IsAnyStruct = false;
                        IsExternalType = true;
                    }
                    else if (!ElementTypeName.IsQuoted())
                    {
                        // for a member with a name "Struct", uit is found as extern type, but only quoted types refer to an external type!
                        IsAnyStruct = ElementTypeName.Equals("struct", StringComparison.InvariantCultureIgnoreCase);
                    }
                    else
                    {
                        m_ExternalType = externalType;
                        IsAnyStruct = false;
                        IsExternalType = true;
                    }
                }
                else
                {
                    IsAnyStruct = ElementTypeName.Equals("struct", StringComparison.InvariantCultureIgnoreCase);
                }
            }
            else
            {
                IsAnyStruct = ElementTypeName.Equals("struct", StringComparison.InvariantCultureIgnoreCase);
            }

            // Set before the array branch so that non-array instances point to themselves.
            ElementTypeData = this;
            if (IsArray)
            {
                if (IsAnyString)
                {
                    // hold an typedata for an arrayelemnt of string[<x>]|wstring[<x>]
                    ElementTypeData = new IpiTypeData(elementTypeNameRetainingStringAnnotation, m_GetExternalType, VersionGuid, TypeGuid, OriginalPartName);
                }
                else
                {
                    // keep info about any arrayelement type (equal or not equal with base type)                    
                    ElementTypeData = new IpiTypeData(ElementTypeName, m_GetExternalType, VersionGuid, TypeGuid, OriginalPartName);
                }
            }
            // Runs after the element instance is built, so that instance saw the unreplaced name.
            ElementTypeName = BuildTypeName();

            // TypeName and DisplayName get the same text, e.g. "Array[0..3] of String[20]". The
            // text is the dimensions from ArrayDimension.ToString, then the element name, then the
            // length only if one was annotated.
            TypeName = BuildDisplayName();
            DisplayName = BuildDisplayName();

            // Replaces the GUIDs passed in with those of the resolved external type.
            if(IsExternalType)
            {
                IIpiTypeProxy typeProxy = m_ExternalType.TypeProxy;
                TypeGuid = typeProxy.TypeId;
                VersionGuid = typeProxy.VersionId;
            }
        }

        private string BuildTypeName()
        {
            string typeName = ElementTypeName;
            // for style '... "SDT_1"', the IPI-API return the unquoted typename 'SDT_1' (which is wrong). This has to be handled 
            // by every proxy-typeData instance, since this class has to work independently from HTML consumers.
            if (m_ExternalType != null && m_ExternalType.BlockType == IpiBlockType.SDT
                    && !string.IsNullOrEmpty(OriginalPartName)
                    && UnifiedDataTypeProvider.ExternalTypesInCTS.Contains(OriginalPartName))
            {
                typeName = OriginalPartName;
            }

            return typeName;
        }

        private string BuildDisplayName()
        {
            StringBuilder sb = new StringBuilder();

            if (IsArray)
            {
                sb.Append("Array[" + string.Join(", ", ArrayDimensions.Select(ad => ad.ToString())) + "] of ");
            }
            sb.Append(ElementTypeName);

            if (IsAnyString && HasAnnotatedStringLength)
            {
                sb.Append("[" + MaxStringLength.ToString() + "]");
            }

            return sb.ToString();
        }

    }

    /// <summary>
    /// quoting names without leading dollar
    /// </summary>
    public static class UnifiedStructureItemQuoting
    {
        /// <summary>
        /// quotes a name, void name may be null or empty
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string CreateQuotedName(string name)
        {
            // Wraps the whole name in double quotes when it contains any of
            // StructureItemConstants.QuoteCharacters; other names come back unchanged.
            if (name.ContainsAny(StructureItemConstants.QuoteCharacters))
            {
                name = String.Format("\"{0}\"", name);
            }

            return name;
        }
    }
}

/*
 * Reads library XML exports through LINQ to XML extension methods, and builds the test folder
 * paths where library files are kept. Every element lookup goes through GetElements, which returns
 * all descendants (never the node itself) that have the given local name in the default namespace
 * of the owning document's root. GetElement and the getters built on Single throw
 * InvalidOperationException when the element is missing or repeated. TryGetSourceCRC,
 * TryGetCodeBlockElement and GetCompileUnitElement instead return false or null when nothing is
 * found. Reads through .Value throw NullReferenceException on a missing attribute, whereas
 * GetAttributeValue returns null.
 */
namespace Siemens.Welrator.Safety.Utilities.Runtime {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    using global::Siemens.Welrator.Lang.Model.Blocks;
    using global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    using global::Siemens.Welrator.Safety.Common.TestFramework.Utilities;

    public static class LibraryFileUtility {

        /// <summary>
        /// These are local names only; GetElements puts them in the root's default namespace. XML
        /// names are case-sensitive, so "HEADER" does not match an element named "Header".
        /// </summary>
        private const string S7CodeBlockElement           = "S7CODEBLOCK";
        private const string VersionElement               = "Version";
        private const string CreatedByLibVersionElement   = "CreatedByLibVersion";
        private const string NameAttrbiute                = "Name";
        private const string VersionGuidAttribute         = "VersionGUID";
        private const string DisplayVersionAttribute      = "DisplayVersion";
        private const string LibGUIDAttribute             = "LibGUID";
        private const string SubMinorVersionAttribute     = "SubMinorVersion";
        private const string IsReleasedInSafetyAttribute  = "IsReleasedInSafety";
        private const string DisplayName                  = "DisplayName";
        private const string CompileUnitElement           = "CompileUnit";
        private const string UILibElement                 = "UILibElement";
        private const string ArgumentValueAttribute       = "ArgumentValue";
        private const string TargetContextAttribute       = "TargetContext";
        private const string HeaderElement                = "HEADER";
        private const string ExtendedHeaderElement        = "EXTENDED_HEADER";
        private const string ExtNameAttribute             = "Ext_Name";
        private const string TypeAttribute                = "Type";
        private const string PlusCode                     = "PlusCode";
        private const string LanguageAttribute            = "Language";
        private const string ClientExtensionDataElement   = "ClientExtensionData";
        private const string InterfaceElement             = "Interface";
        private const string CodeElement                  = "Code";
        private const string SourceElement                = "Source";
        private const string CrcAttribute                 = "CRC";
        private const string TagTableElement              = "TagTable";
        private const string TagTablesElement             = "TagTables";
        private const string ConfigObjectTypeNameElement  = "ConfigObjectTypeName";
        private const string ValueAttribute               = "Value";

        /// <summary>
        /// All three folder getters resolve below the base test folder that PlatformPathResolver
        /// returns for "Library".
        /// </summary>
        public static string GetSafetyLibrarySpecFolder() {
            return Path.Combine(GetLibraryFolder(), @"Safety\LibFiles\Spec");
        }

        public static string GetSafetyLibrarySourceFolder() {
            return Path.Combine(GetLibraryFolder(), "Safety");
        }

        public static string GetMobilePanelLibrarySpecFolder() {
            return Path.Combine(GetLibraryFolder(), "FailsafeMobile");
        }

        public static string GetLibraryElementName(this XContainer xDocument) {
            // Takes the first UILibElement anywhere below the node, so any later one is ignored.
            // If there is none, First throws InvalidOperationException; if ArgumentValue is
            // missing, the read throws NullReferenceException.
            return GetElements(xDocument, UILibElement).First().Attribute(ArgumentValueAttribute).Value;
        }

        public static IEnumerable<XElement> GetUILibElements(this XContainer xDocument) {
            if (xDocument == null) {
                throw new ArgumentNullException(nameof(xDocument));
            }
            return GetElements(xDocument, UILibElement);
        }

        public static IEnumerable<XElement> GetPlusPlainUserImageElements(this XContainer xDocument) {
            // Keeps S7CODEBLOCK elements whose TargetContext is exactly "PlusCode" and whose Name
            // starts with "F_". The filter is lazy, so a block without TargetContext throws
            // NullReferenceException only when the sequence is enumerated.
            return GetCodeBlockElements(xDocument).Where(t => t.IsRelevantUserImagePlusBlock());
        }

        public static bool TryGetSourceCRC(this XContainer container, out string crc) {
            // With two Source elements, SingleOrDefault throws InvalidOperationException. One
            // Source element gives true even when it has no CRC attribute; crc is then null.
            var sourceElement = GetElements(container, SourceElement).SingleOrDefault();
            crc = sourceElement?.GetAttributeValue(CrcAttribute);
            return sourceElement != null;
        }

        public static IEnumerable<XElement> GetClientExtensionDataElements(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            return GetElements(container, ClientExtensionDataElement);
        }

        public static XElement GetCodedProtectionInformationElement(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            return GetElement(container, "FailsafeCodedProtectionInformation");
        }

        public static XElement GetClientExtensionDataElement(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            return GetElement(container, ClientExtensionDataElement);
        }

        public static bool TryGetCodeBlockElement(this XContainer container, string codeBlockName, out XElement xElement) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            // Names are compared with exact, case-sensitive string equality. Two blocks with the
            // same name throw InvalidOperationException, and so does a block without a Name
            // attribute, because SingleOrDefault reads every block. A null codeBlockName matches
            // nothing and gives false.
            xElement = GetCodeBlockElements(container).SingleOrDefault(t => t.GetNameAttributeValue().Equals(codeBlockName));
            return xElement != null;
        }

        public static XElement GetCodeBlockElement(this XContainer container, string codeBlockName) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            // Unlike TryGetCodeBlockElement, finding no match also throws
            // InvalidOperationException.
            return GetCodeBlockElements(container).Single(t => t.GetNameAttributeValue().Equals(codeBlockName));
        }

        public static bool TryGetTagTablePortalVersion(this XContainer container, out Version version) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            // There must be exactly one TagTables element; only the first TagTable inside it is
            // examined. A missing TagTables element throws instead of returning false.
            var tagTableElement = GetElement(container, TagTablesElement).GetElements(TagTableElement).FirstOrDefault();
            if (tagTableElement == null) {
                throw new InvalidOperationException("No TagTable found on given container.");
            }
            var match = new Regex(@"(\d+\.){3}\d+").Match(tagTableElement.Value);
            if (match.Success) {
                version = Version.Parse(match.Value);
                return true;
            }
            version = null;
            return false;
        }

        public static XElement GetCodeElement(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            return GetElement(container, CodeElement);
        }

        public static IEnumerable<XElement> GetCodeBlockElements(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            return GetElements(container, S7CodeBlockElement);
        }

        public static string GetVersionGuid(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            // The container must hold exactly one Version element. The attribute itself may be
            // absent, in which case null is returned; the same holds for the DisplayVersion and
            // SubMinorVersion getters.
            return GetElements(container, VersionElement).Single().GetAttributeValue(VersionGuidAttribute);
        }

        public static string GetDisplayVersion(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            return GetElements(container, VersionElement).Single().GetAttributeValue(DisplayVersionAttribute);
        }

        public static string GetLibraryGuid(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            // The version data here comes from the single CreatedByLibVersion element, not from
            // Version.
            return GetElements(container, CreatedByLibVersionElement).Single().GetAttributeValue(LibGUIDAttribute);
        }

        public static bool IsReleasedInSafety(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            var attributeValue = GetElements(container, UILibElement).Single().GetAttributeValue(IsReleasedInSafetyAttribute);
            // A missing or empty attribute means false. Otherwise bool.Parse accepts "true" or
            // "false" in any letter case, so "True" gives true and "1" throws FormatException.
            return !string.IsNullOrEmpty(attributeValue) && bool.Parse(attributeValue);
        }

        public static string GetSubMinorVersion(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            return GetElements(container, VersionElement).Single().GetAttributeValue(SubMinorVersionAttribute);
        }

        public static IEnumerable<XElement> GetCompileUnitElements(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            return GetElements(container, CompileUnitElement);
        }

        public static IEnumerable<XElement> GetHeaderElements(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            return GetElements(container, HeaderElement);
        }

        public static XElement GetCompileUnitElement(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            // Returns the first CompileUnit, or null when there is none, instead of throwing like
            // the GetElement-based getters.
            return GetElements(container, CompileUnitElement).FirstOrDefault();
        }

        public static BlockClass GetHeaderBlockType(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            // HEADER is searched in the whole container, so a container holding several HEADER
            // elements throws InvalidOperationException. The Type text goes through ParseEnum.
            return container.GetElement(HeaderElement).Attribute(TypeAttribute).Value.ParseEnum<BlockClass>();
        }

        public static string GetHeaderExtName(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            return GetElement(container, ExtendedHeaderElement).Attribute(ExtNameAttribute).Value;
        }

        public static ProgrammingLanguage GetHeaderLanguage(this XElement element) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }
            // Only descendants are searched, so the HEADER must lie below the element itself and
            // not be the element.
            return element.GetHeaderElement().Attribute(LanguageAttribute).Value.ParseEnum<ProgrammingLanguage>();
        }

        public static string GetTargetContextAttribute(this XElement element) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }
            return element.Attribute(TargetContextAttribute).Value;
        }

        public static string GetConfigObjectTypeName(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            // Returns null when the single ConfigObjectTypeName element has no Value attribute.
            return GetElement(container, ConfigObjectTypeNameElement).GetAttributeValue(ValueAttribute);
        }

        private static string GetAttributeValue(this XElement element, string attributeName) {
            // The null-conditional read gives null for a missing attribute. The Version-based
            // getters, IsReleasedInSafety and TryGetSourceCRC use this lenient form.
            return element.Attribute(attributeName)?.Value;
        }

        public static string GetNameAttributeValue(this XElement element) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }
            return element.Attribute(NameAttrbiute).Value;
        }

        public static string GetDisplayNameValue(this XElement element) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }
            return element.Attribute(DisplayName).Value;
        }

        public static bool IsPlusCode(string targetContext) {
            // The comparison is exact and case-sensitive, so null or "pluscode" gives false.
            return targetContext == PlusCode;
        }

        public static XElement GetInterfaceElement(this XContainer container) {
            if (container == null) {
                throw new ArgumentNullException(nameof(container));
            }
            return GetElement(container, InterfaceElement);
        }

        private static string GetLibraryFolder() {
            return Path.Combine(PlatformPathResolver.GetBaseTestFolder("Library"));
        }

        private static bool IsRelevantUserImagePlusBlock(this XElement element) {
            return IsPlusCode(element.GetTargetContextAttribute()) &&
                   element.GetNameAttributeValue().StartsWith("F_");
        }

        private static XElement GetElement(this XContainer container, string elementName) {
            var xElement = GetElements(container, elementName).Single();
            return xElement;
        }

        private static IEnumerable<XElement> GetElements(this XContainer container, string elementName) {
            // Descendants walks the whole subtree in document order and leaves out the container
            // itself, so matches nested at any depth are returned.
            return container.Descendants(container.GetDefaultNamespace() + elementName);
        }

        private static XNamespace GetDefaultNamespace(this XContainer container) {
            // A container that is not attached to a document gets XNamespace.None. Elements that
            // live in a namespace are then not found.
            return container.Document?.Root.GetDefaultNamespace() ?? XNamespace.None;
        }

        private static XElement GetHeaderElement(this XElement element) {
            // The explicit static call reaches this class's helper. element.GetDefaultNamespace()
            // would bind to XElement's own instance method, which returns the namespace in scope
            // at the element. Exactly one HEADER is required.
            return element.Descendants(GetDefaultNamespace(element) + HeaderElement).Single();
        }

        private static T ParseEnum<T>(this string value) {
            // Enum.Parse is case-sensitive here, and an unknown name throws ArgumentException. A
            // numeric string such as "2" is accepted and cast even if no member has that value.
            return (T)Enum.Parse(typeof(T), value);
        }
    }
}

using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    /// Reference to a library block (a library type or instruction) by its version id, part name and compiler
    /// switch. Its text form, as written in a declaration, is "VersionGuid:PartName[:CompilerSwitch]".
    /// Two references are equal when they name the same version, part and compiler switch.
    /// </summary>
    [PublicUse]
    public sealed class LibBlockRef : IEquatable<LibBlockRef>
    {
        private const char c_Separator = ':';

        public LibBlockRef(PlcLibElementVersionId versionGuid, string partName, string compilerSwitch = null)
        {
            VersionGuid = versionGuid;
            PartName = partName;
            CompilerSwitch = string.IsNullOrEmpty(compilerSwitch) ? null : compilerSwitch;
        }

        /// <summary>A reference that also names its version ('Major.Minor.SubMinor').</summary>
        public LibBlockRef(PlcLibElementVersionId versionGuid, string partName, string version, string compilerSwitch)
            : this(versionGuid, partName, compilerSwitch)
        {
            Version = version ?? string.Empty;
        }

        /// <summary>The same reference, naming the type id of the instruction it refers to.</summary>
        public LibBlockRef(LibBlockRef reference, PlcLibElementTypeId instrTypeGuid)
            : this(reference.VersionGuid, reference.PartName, reference.Version, reference.CompilerSwitch)
        {
            InstrTypeGuid = instrTypeGuid;
        }

        public PlcLibElementVersionId VersionGuid { get; }

        public string PartName { get; }

        public string CompilerSwitch { get; }

        /// <summary>The version as 'Major.Minor.SubMinor'; empty when the reference was parsed from text.</summary>
        public string Version { get; private set; } = string.Empty;

        public PlcLibElementTypeId InstrTypeGuid { get; private set; } = PlcLibElementTypeId.Empty;

        public string DisplayName => PartName;

        public string DisplayVersion => "V" + StripSubMinor();

        /// <summary>The version without its sub-minor part ("2.1.4" gives "2.1").</summary>
        public string StripSubMinor()
        {
            string[] parts = Version.Split('.');
            return parts.Length == 3 ? parts[0] + "." + parts[1] : Version;
        }

        /// <summary>The text under which the block is looked up (its text form).</summary>
        public string BlockLookup()
        {
            return BuildStringRepresentation(VersionGuid.ToString(), PartName, CompilerSwitch);
        }

        public static string BuildStringRepresentation(string versionGuid, string partName, string compilerSwitch = null)
        {
            string text = versionGuid + c_Separator + partName;
            return string.IsNullOrEmpty(compilerSwitch) ? text : text + c_Separator + compilerSwitch;
        }

        /// <summary>Reads the text form; null when the text is no reference.</summary>
        public static LibBlockRef ParseReference(string reference)
        {
            if (string.IsNullOrEmpty(reference))
            {
                return null;
            }
            string[] parts = reference.Split(new[] { c_Separator }, 3);
            PlcLibElementVersionId versionId;
            if (parts.Length < 2 || parts[1].Length == 0 || !PlcLibElementVersionId.TryParse(parts[0], out versionId))
            {
                return null;
            }
            return new LibBlockRef(versionId, parts[1], parts.Length == 3 ? parts[2] : null);
        }

        /// <summary>Reads the text form of a reference to an instruction of the type id given; null when the text is no reference.</summary>
        public static LibBlockRef ParseReference(string reference, PlcLibElementTypeId instrTypeGuid)
        {
            LibBlockRef parsed = ParseReference(reference);
            return parsed == null ? null : new LibBlockRef(parsed, instrTypeGuid);
        }

        /// <summary>The reference held by a library block's library data; null when it has none.</summary>
        public static LibBlockRef Retrieve(ICoreObject libraryObject)
        {
            var data = libraryObject?.GetAttributeSet<IInterfaceLibraryData>();
            if (data == null || data.VersionId == Guid.Empty)
            {
                return null;
            }
            return new LibBlockRef(new PlcLibElementVersionId(data.VersionId), data.PartName, data.Compiler)
            {
                Version = data.Version ?? string.Empty,
                InstrTypeGuid = new PlcLibElementTypeId(data.PartTypeId)
            };
        }

        public bool Equals(LibBlockRef other)
        {
            return !ReferenceEquals(other, null) && VersionGuid == other.VersionGuid &&
                string.Equals(PartName, other.PartName, StringComparison.Ordinal) &&
                string.Equals(CompilerSwitch, other.CompilerSwitch, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LibBlockRef);
        }

        public override int GetHashCode()
        {
            return VersionGuid.GetHashCode() ^ (PartName ?? string.Empty).GetHashCode();
        }

        public static bool operator ==(LibBlockRef x, LibBlockRef y)
        {
            return ReferenceEquals(x, null) ? ReferenceEquals(y, null) : x.Equals(y);
        }

        public static bool operator !=(LibBlockRef x, LibBlockRef y)
        {
            return !(x == y);
        }

        public override string ToString()
        {
            return BlockLookup();
        }
    }
}

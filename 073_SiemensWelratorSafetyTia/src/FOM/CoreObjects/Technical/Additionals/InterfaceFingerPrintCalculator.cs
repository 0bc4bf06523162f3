/*
 * Computes a fingerprint of a block interface by walking its members depth first. For each member
 * it appends the name, a fixed type spelling and, depending on options, the section, array type
 * name and initial-value details as UTF-16 bytes to one buffer, then hashes that buffer with
 * SHA-256 and returns it as Base64. The option flags chosen at construction decide member order,
 * which sections are skipped and which details count, so fingerprints are comparable only when
 * they are built with the same options. Unknown sections or type classes and FBlockTemp members
 * stop the calculation with an exception.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// A class which gets a set of <see cref="IFDataMember"/> and does the following steps:
    /// 1. Get all <see cref="IInterfaceMember"/>s in a certain order.
    /// 2. Translate all values into a binary format.
    /// 3. Calculate a fingerprint using a hash method
    /// </summary>
    internal class InterfaceFingerPrintCalculator
    {
        /// <summary>
        /// Fixed spellings keep the hash independent of the enum's numbers and names; a TypeClass
        /// missing here makes the lookup in AddFingerPrint throw KeyNotFoundException instead of
        /// hashing anything.
        /// </summary>
        private static readonly IDictionary<TypeClass, string> s_NormalizedDataType =
            new ReadOnlyDictionary<TypeClass, string>(new Dictionary<TypeClass, string>
            {
                { TypeClass.Bool, "Bool" }, { TypeClass.Byte, "Byte" }, { TypeClass.SInt, "SInt" }, { TypeClass.USInt, "USInt" }, { TypeClass.Int, "Int" },
                { TypeClass.UInt, "UInt" }, { TypeClass.Word, "Word" }, { TypeClass.DInt, "DInt" }, { TypeClass.UDInt, "UDInt" }, { TypeClass.DWord, "DWord" },
                { TypeClass.LInt, "LInt" }, { TypeClass.ULInt, "ULInt" }, { TypeClass.LWord, "LWord" }, { TypeClass.Time, "Time" }, { TypeClass.F48INT, "F48INT" },
                { TypeClass.Multi_FB, "Multi_FB" }, { TypeClass.Any, "Any" }, { TypeClass.Block_FB, "Block_FB" }, { TypeClass.Block_DB, "Block_DB" }, { TypeClass.Multi_DB, "Multi_DB" },
                { TypeClass.Struct, "Struct" }, { TypeClass.Block_UDT, "Block_UDT" }, { TypeClass.Multi_UDT, "Multi_UDT" }, { TypeClass.Block_SDT, "Block_SDT" }, { TypeClass.Multi_SDT, "Multi_SDT" },
                { TypeClass.Array, "Array" }, { TypeClass.Void, "Void" }, { TypeClass.Variant, "Variant" }, { TypeClass.Multi_SFB, "Multi_SFB" }, { TypeClass.Real, "Real" },
                { TypeClass.LReal, "LReal" }, { TypeClass.LDT, "LDT" }, { TypeClass.WString, "WString" }
            });

        /// <summary>
        /// Also serves as the list of supported sections: SectionIsExcluded rejects any section not
        /// in it.
        /// </summary>
        private static readonly IDictionary<Section, string> s_NormalizedSection = new ReadOnlyDictionary<Section, string>(new Dictionary<Section, string>
        {
            { Section.Constant, "Constant" }, {Section.Dynamic, "Dynamic"}, {Section.InOut, "InOut"}, {Section.Input, "Input"}, {Section.None, "None"},
            {Section.Output, "Output"}, {Section.Return, "Return"}, {Section.Static, "Static"}, {Section.Undef, "Undef"}
        });

        private readonly InterfaceFingerPrintOptions m_Options;
        /// <summary>
        /// The default order is the order Children yields, so reordering members changes the
        /// fingerprint unless OrderByName is set.
        /// </summary>
        private readonly Func<IContainedMembers, IEnumerable<IFDataMember>> m_GetMemberFilterFunc = members => members.Children;

        /// <summary>
        /// Creates a new instance using the provided options.
        /// </summary>
        public InterfaceFingerPrintCalculator(InterfaceFingerPrintOptions options)
        {
            m_Options = options;
            if(m_Options.HasFlag(InterfaceFingerPrintOptions.OrderByName))
            {
                // OrderBy is stable, so members with equal names keep their original relative
                // order.
                m_GetMemberFilterFunc = members => members.Children.OrderBy(t => t.Name);
            }
        }

        /// <summary>
        /// Calculate the fingerprint of an interface, given by it's members.
        /// </summary>
        public string GetFingerPrint(IContainedMembers itf)
        {
            var bytes = new List<byte>();
            // Empty input, such as no members or all members excluded, still yields the hash of
            // zero bytes.
            AddFingerPrint(itf, bytes);
            using (var sha = SHA256.Create())
            {
                // according to http://stackoverflow.com/questions/8920401/is-a-sha256-hash-guaranteed-to-be-64-characters-long
                // we need not to append something, since the length is equal for all hashes
                return Convert.ToBase64String(sha.ComputeHash(bytes.ToArray()));
            }
        }

        /// <summary>
        /// Each child's bytes follow directly after its parent's name and type, so nesting and
        /// position are part of the hashed stream.
        /// </summary>
        private void AddFingerPrint(IContainedMembers members, IList<byte> bytes)
        {
            foreach (var member in m_GetMemberFilterFunc(members))
            {
                // An excluded member is skipped together with all of its children.
                if (SectionIsExcluded(member.Section))
                {
                    continue;
                }

                AddTo(bytes, member.Name);
                AddTo(bytes, s_NormalizedDataType[member.TypeData.OperandType]);
                if (m_Options.HasFlag(InterfaceFingerPrintOptions.Section))
                {
                    // The section name is hashed only with the Section flag; without it, a
                    // member's section matters only through whether it is excluded.
                    AddTo(bytes, s_NormalizedSection[member.Section]);
                }

                if (member.AreYouA(DataMemberContext.FBlockStaticMember) || member.AreYouA(DataMemberContext.StructMember))
                {
                    // Struct members and static FB members contribute only their children, never
                    // their own initial value.
                    AddFingerPrint(member, bytes);
                }
                else if (member.AreYouA(DataMemberContext.ArrayElementMember) || member.AreYouA(DataMemberContext.ArrayMember))
                {
                    if (m_Options.HasFlag(InterfaceFingerPrintOptions.ArrayBounds))
                    {
                        // The member's TypeName text is hashed only with ArrayBounds; the elements
                        // are recursed either way.
                        AddTo(bytes, member.TypeName);
                    }

                    AddFingerPrint(member, bytes);
                }
                else if (member.AreYouA(DataMemberContext.FBlockTemp))
                {
                    // Temporary members end the whole calculation with an exception rather than
                    // being skipped.
                    throw new InvalidOperationException("Looks like there is a new kind of data type.");
                }
                else
                {
                    if (m_Options.HasFlag(InterfaceFingerPrintOptions.ExplicitInit))
                    {
                        // A leaf member adds the explicit-initialisation marker and its value text
                        // only with ExplicitInit; without that flag a leaf contributes just its
                        // name, type and optional section.
                        AddTo(bytes, member.HasExplicitValue ? "exp" : "nonExp");
                        AddTo(bytes, member.Value != null ? member.Value : "NoValue");
                    }
                }
            }
        }

        private bool SectionIsExcluded(Section section)
        {
            string normalizedSection;
            // This lookup is the validity check: an unknown section throws even when no Exclude
            // flags are set.
            if (!s_NormalizedSection.TryGetValue(section, out normalizedSection))
            {
                throw new InvalidOperationException(string.Format("{0} is not supported.", section));
            }
            // Each Exclude flag matches exactly one section; for example, with ExcludeStatic and
            // ExcludeUndef set, Static and Undef return true and Input returns false.
            if (m_Options.HasFlag(InterfaceFingerPrintOptions.ExcludeUndef) && section == Section.Undef)
            {
                return true;
            }
            if (m_Options.HasFlag(InterfaceFingerPrintOptions.ExcludeNone) && section == Section.None)
            {
                return true;
            }
            if (m_Options.HasFlag(InterfaceFingerPrintOptions.ExcludeStatic) && section == Section.Static)
            {
                return true;
            }
            if (m_Options.HasFlag(InterfaceFingerPrintOptions.ExcludeReturn) && section == Section.Return)
            {
                return true;
            }
            if (m_Options.HasFlag(InterfaceFingerPrintOptions.ExcludeInput) && section == Section.Input)
            {
                return true;
            }
            if (m_Options.HasFlag(InterfaceFingerPrintOptions.ExcludeInOut) && section == Section.InOut)
            {
                return true;
            }
            if (m_Options.HasFlag(InterfaceFingerPrintOptions.ExcludeOutput) && section == Section.Output)
            {
                return true;
            }
            if (m_Options.HasFlag(InterfaceFingerPrintOptions.ExcludeConstant) && section == Section.Constant)
            {
                return true;
            }
            if (m_Options.HasFlag(InterfaceFingerPrintOptions.ExcludeDynamic) && section == Section.Dynamic)
            {
                return true;
            }
            return false;
        }

        private void AddTo(IList<byte> bytes, string toAdd)
        {
            // Encoding.Unicode is UTF-16 little-endian without a byte order mark, so "AB" adds 41
            // 00 42 00; a null string makes GetBytes throw ArgumentNullException.
            bytes.AddRange(Encoding.Unicode.GetBytes(toAdd));
        }
    }
}

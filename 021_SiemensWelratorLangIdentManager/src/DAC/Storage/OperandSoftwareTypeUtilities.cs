/*
 * Converts software operand types to and from a "Kind:rid:name" string, and compares them after
 * normalization. A static table built once lists sixteen type classes, pairing each with its
 * EnumConverter name and its canonical type-name string. Serialize uses the table to write the
 * canonical name. Deserialize uses the reverse table to read the kind back and falls back to
 * OperandTypeUtilites for kinds not in it.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal static class OperandSoftwareTypeUtilities
    {
        /// <summary>
        /// In the value array, index 0 is the kind text written before the first colon, and index 1
        /// is the canonical name written after the second.
        /// </summary>
        private static readonly Dictionary<TypeClass, string[]> m_From_OT_To_StringifiedOST;
        /// <summary>
        /// Keyed by index 0 of the forward table, so it resolves only the kind strings of the
        /// sixteen listed classes.
        /// </summary>
        private static readonly Dictionary<string, TypeClass> m_From_String_To_OT;

        static OperandSoftwareTypeUtilities()
        {
            m_From_OT_To_StringifiedOST = new Dictionary<TypeClass, string[]>();
            m_From_String_To_OT = new Dictionary<string, TypeClass>();

            foreach (var k in new[]
                     {
                         TypeClass.Custom, TypeClass.Timer, TypeClass.Counter,
                         TypeClass.POU, TypeClass.FC, TypeClass.SFC,
                         TypeClass.FB, TypeClass.SFB, TypeClass.UDT,
                         TypeClass.HBPOU, TypeClass.HBFC, TypeClass.HBFB,
                         TypeClass.HBSFC, TypeClass.HBSFB, TypeClass.HBFBC,
                         TypeClass.HBSFBC
                     })
            {
                var v = new[]{EnumConverter.ToString(k), OperandTypeUtilites.AsString(k)};
                m_From_OT_To_StringifiedOST[k] = v;
                m_From_String_To_OT[v[0]] = k;
            }
        }

        #region Serialize/Deserialize

        internal static string Serialize(this ISplSwType splType)
        {
            string[] stringifiedOPType;
            if (m_From_OT_To_StringifiedOST.TryGetValue(splType.TypeClass, out stringifiedOPType))
            {
                // optimization; compact string for the typical cases; description see Deserialize.
                if (splType.Name?.Equals(stringifiedOPType[1], StringComparison.InvariantCultureIgnoreCase) ?? true)
                {
                    return stringifiedOPType[0] + ":" + ((int)splType.Rid).ToString() + ":" + stringifiedOPType[1];
                }
            }

            // This fallback covers classes outside the table and names that differ from the
            // canonical one; a null name yields an empty last segment, e.g. "Kind:7:".
            return EnumConverter.ToString(splType.TypeClass) + ":" + ((int)splType.Rid).ToString() + ":" +
                   splType.Name;
        }

        internal static OperandSoftwareType DeserializeToOperandSoftwareType(this string operandSwTypeString)
        {
            //Kind:rid:name
            int i = operandSwTypeString.IndexOf(':');
            // Only the first two colons split the string, and everything after the second becomes
            // the name, so "K:12:a:b" yields kind "K", rid 12 and name "a:b". With fewer than two
            // colons, Substring throws ArgumentOutOfRangeException; a non-numeric rid makes
            // Int32.Parse throw FormatException.
            string kindAsString = operandSwTypeString.Substring(0, i);
            operandSwTypeString = operandSwTypeString.Substring(i + 1);
            i = operandSwTypeString.IndexOf(':');
            string ridAsString = operandSwTypeString.Substring(0, i);
            string name = operandSwTypeString.Substring(i + 1);
            // for compactness the known typical cases have their string representation described in m_From_OT_To_StringifiedOST, for the default cases 
            // i.e. with dictionary miss, we fallback to legacy conversions used for Deserialize.
            TypeClass type;
            if (!m_From_String_To_OT.TryGetValue(kindAsString, out type))
            {
                type = OperandTypeUtilites.AsOperandType(kindAsString);
            }

            // An empty segment after the second colon is kept as an empty string, not null.
            return new OperandSoftwareType(Int32.Parse(ridAsString), type.ToOperandType(), name);
        }

        #endregion

        internal static bool NormalizedEquals(ISplSwType ost1, ISplSwType ost2)
        {
            // Invalid and InvalidAnyType count as the same kind here.
            if (NormalizeOperandType(ost1.TypeClass) != NormalizeOperandType(ost2.TypeClass))
            {
                return false;
            }

            // Names compare ordinally and case-sensitively after empty is mapped to null, so ""
            // matches null but "A" does not match "a".
            if (NormalizeTypeName(ost1.Name) != NormalizeTypeName(ost2.Name))
            {
                return false;
            }

            // Example: ("", Invalid, 5) and (null, InvalidAnyType, 5) are equal, while the same
            // pair with rids 5 and 6 is not.
            if (ost1.Rid != ost2.Rid)
            {
                return false;
            }

            return true;
        }

        private static TypeClass NormalizeOperandType(TypeClass ot)
        {
            return ot == TypeClass.Invalid ? TypeClass.InvalidAnyType : ot;
        }

        private static string NormalizeTypeName(string name)
        {
            return
                name?.Length == 0
                    ? null // normalize empty strings to null; 
                    : name;
        }
    }
}

// Jobs of part 045, the internal side of the PLC languages' type system: array declarations, string
// types, runtime ids and the hardware operand types.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Start.Jobs
{
    static class LangTypesDOLInternal
    {
        [Job("array-parse", "DECLARATION - the dimensions and element type of an array declaration, e.g. \"ref_to array[0..3, *] of int\"")]
        static string ArrayParse(string[] args)
        {
            string input = args[0];
            ArrayDimension[] dimensions = ArrayParser.ParseArray(ref input, out string arrayPart);
            if (dimensions == null)
            {
                return $"not an array declaration: {args[0]}";
            }
            var lines = new List<string> { $"array part: {arrayPart}", $"element type: {input}" };
            lines.AddRange(dimensions.Select(Dimension));
            return string.Join(Environment.NewLine, lines);
        }

        [Job("string-type", "NAME... - whether each name is a String or WString type, and its length, e.g. \"WString [10]\"")]
        static string StringType(string[] args)
        {
            return string.Join(Environment.NewLine, args.Select(name =>
            {
                SplStringTypeData data = SplStringTypeUtilities.Instance.TryExtractStringDataFromName(name);
                return data.Kind == StringKind.None ? $"{name}: no string type"
                    : data.Kind == StringKind.KnownLength ? $"{name}: {data.TypeClass}, length {data.Length}"
                    : $"{name}: {data.TypeClass}, length unknown";
            }));
        }

        [Job("rid", "ID [None|Array|Reference|ReferenceToArray|ArrayOfReference] | BLOCKCLASS NUMBER [STRUCTINDEX] [lib] - decodes a runtime id (hex or decimal) or makes one for a block; with a modifier, the id with only that modifier")]
        static string Rid(string[] args)
        {
            RId rid;
            if (Enum.TryParse(args[0], true, out BlockClass blockClass) && !char.IsDigit(args[0][0]))
            {
                byte structIndex = args.Length > 2 && args[2] != "lib" ? byte.Parse(args[2]) : (byte)0;
                rid = new RId(blockClass, structIndex, ushort.Parse(args[1]), args.Last() == "lib");
            }
            else
            {
                rid = new RId(ParseNumber(args[0]));
                if (args.Length > 1)
                {
                    rid = RId.ResetModifier(rid, (RidModifier)Enum.Parse(typeof(RidModifier), args[1], true));
                }
            }
            var lines = new List<string>
            {
                $"0x{(uint)rid:X8}: {(rid.IsValid ? "valid" : "invalid")}, {rid.Kind}, {rid.TypeClass}, modifier {rid.Modifier}",
                $"block number {rid.BlockNumber}, struct index {rid.StructIndex}, string length {rid.StringLength}",
            };
            if (rid.TryGetBlockClass(out BlockClass block))
            {
                lines.Add($"block class {block}");
            }
            AddElement(lines, "array element", rid.GetRIdOfArrayElementType());
            AddElement(lines, "referenced type", rid.GetRIdOfReferencedType());
            return string.Join(Environment.NewLine, lines);
        }

        [Job("hw-type", "TYPECLASS - the base types of a type class, its hardware aliases and what kind of type it is, e.g. Hw_SubModule")]
        static string HwType(string[] args)
        {
            var type = (TypeClass)Enum.Parse(typeof(TypeClass), args[0]);
            var kinds = new List<string>();
            if (HWOperandTypeMapping.IsHWOperandType(type)) kinds.Add("hardware operand");
            if (HWOperandTypeMapping.IsAlarmType(type)) kinds.Add("alarm");
            if (type.IsNumericalStandardType()) kinds.Add("numerical");
            if (type.IsSignedType()) kinds.Add("signed");
            if (type.IsUnorderedType()) kinds.Add("unordered");
            return string.Join(Environment.NewLine,
                $"base types: {string.Join(", ", HWOperandTypeMapping.HWTypeBaseTypes(type))} (base {type.HWTypeToBaseType()})",
                $"aliases: {string.Join(", ", HWOperandTypeMapping.RetrieveAliasTypes(type))}",
                $"kind: {(kinds.Count == 0 ? "none" : string.Join(", ", kinds))}; compatible unordered type {type.CompatibleUnorderedType()}");
        }

        static string Dimension(ArrayDimension dimension)
        {
            if (dimension == ArrayDimension.DynamicArrayDimension)
            {
                return "dimension *: dynamic";
            }
            try
            {
                return $"dimension {dimension}: {dimension.UpperBound - dimension.LowerBound + 1} elements";
            }
            catch (FormatException)
            {
                return $"dimension {dimension}: bounds are constants";
            }
        }

        static void AddElement(List<string> lines, string what, RId? rid)
        {
            if (rid != null)
            {
                lines.Add($"{what}: 0x{(uint)rid.Value:X8} ({rid.Value.Kind}, {rid.Value.TypeClass}, modifier {rid.Value.Modifier})");
            }
        }

        static uint ParseNumber(string text)
        {
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? Convert.ToUInt32(text.Substring(2), 16)
                : uint.Parse(text);
        }
    }
}

// Jobs of the HMI group (HmiGroup: 079, 080, 082-090, 092, 093, 095): a trend view's y value axis
// (093) checks its range and tick interval; the text lists' import reader (087) reads an exported
// text list file; the structures' name rule (083) checks names of user data types. The project, its managers and the screens are no part here: the jobs use the
// group's objects and readers on their own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.ValueAxis;

namespace Start.Jobs
{
    static class Hmi
    {
        [Job("hmi-value-axis", "START END INTERVAL - makes a y value axis of an XY trend view with the range and tick interval and prints whether the axis takes each (a start not below the end, or an interval not within the range, is refused with its reason) and the limits it edits them within")]
        static string ValueAxis(string[] args)
        {
            if (args.Length != 3)
            {
                throw new ArgumentException("usage: hmi-value-axis START END INTERVAL");
            }
            double[] values = args.Select(a => double.Parse(a, CultureInfo.InvariantCulture)).ToArray();
            var axis = new HmiYValueAxis { AxisStart = values[0], AxisEnd = values[1], AxisTickInterval = values[2] };
            var lines = new List<string>();
            foreach (string property in new[] { "AxisStart", "AxisEnd", "AxisTickInterval" })
            {
                object value = axis.GetProperty(property);
                bool valid = axis.IsValid(property, value, out MultiLanguageStringData reason, ValidationScenario.Default | ValidationScenario.ExceptionInQuietMode);
                IUserInputConstraints limits = axis.GetUserInputConstraints(property);
                lines.Add(string.Format(CultureInfo.InvariantCulture, "{0}={1}: {2} (limits {3})", property, value, valid ? "valid" : "invalid: " + reason, Limits(limits)));
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("hmi-textlist-read", "FILE - reads a text list export file (tab-separated; a // line names the columns, else Name, ListRange, Comment, Value) with the text lists' import reader and prints each text list and its entries; a line with more cells than columns is reported as a bad line")]
        static string TextListRead(string[] args)
        {
            if (args.Length != 1)
            {
                throw new ArgumentException("usage: hmi-textlist-read FILE");
            }
            var lines = new List<string>();
            using (var file = new StreamReader(args[0]))
            {
                var reader = new TextlistImportReader(file, null);
                while (reader.Read())
                {
                    ImportResult row = reader.Result;
                    if (row.ErrorType != ImportErrorType.None)
                    {
                        lines.Add($"line {row.LineNumber}: {row.ErrorType}");
                        continue;
                    }
                    string cells = string.Join(" ", row.Properties.Where(p => p.Key != "Name" || !reader.IsTextList).Select(p => $"{p.Key}={p.Value.Value}"));
                    lines.Add(reader.IsTextList
                        ? $"line {row.LineNumber}: text list {Value(row, "Name")} {cells}".TrimEnd()
                        : $"line {row.LineNumber}:   entry {cells}".TrimEnd());
                }
            }
            return lines.Count == 0 ? "no text list" : string.Join(Environment.NewLine, lines);
        }

        [Job("hmi-udt-name", "NAME... - checks each name as the name of a user data type (structure) or of one of its elements with the structures' name rule: names with punctuation or spaces, the data type names (int, dword, string ...) and names starting with sys_ (any case) are refused")]
        static string UdtName(string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: hmi-udt-name NAME...");
            }
            var rule = new HmiStructureNameCheckRule();
            return string.Join(Environment.NewLine, args.Select(name => rule.Check(name, TypeResolver.Structure)
                ? $"{name}: valid"
                : $"{name}: invalid: {rule.RuleDescription}"));
        }

        static string Value(ImportResult row, string column)
        {
            return row.Properties.TryGetValue(column, out PropertyInfoValue value) ? Convert.ToString(value.Value, CultureInfo.InvariantCulture) : "";
        }

        static string Limits(IUserInputConstraints limits)
        {
            if (limits == null)
            {
                return "none";
            }
            limits.CompatibleType(out object minimum, out object maximum);
            return string.Format(CultureInfo.InvariantCulture, "{0} to {1}", minimum, maximum);
        }
    }
}

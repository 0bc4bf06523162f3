// Jobs of the PLC languages' values and names (parts 004, 033, 035): a value of an elementary type shown in the
// formats of the value formatter (004's ValueFormatterFactoryDlc) and read back through the constant-value
// parser (033's ConstantValueParserFactoryDlc); constant values parsed; names checked against the name
// constraints (NameConstraintFactoryDlc) and the restricted symbols (RestrictedSymbolsProviderFactoryDlc).
// The DLCs are loaded as the framework loads them, by their class.
extern alias LangGroup;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LangGroup::Siemens.Welrator.Lang.ValueFormatting;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Start.Entries;

namespace Start.Jobs
{
    static class LangValues
    {
        const string ValueFormatterFactory = "Siemens.Welrator.PlcLanguages.BlockLogic.ValueFormatterFactoryDlc";
        const string ConstantValueParserFactory = "Siemens.Welrator.Lang.Platform.DOL.ConstantValueHandling.ConstantValueParserFactoryDlc";
        const string NameConstraintFactory = "Siemens.Welrator.Lang.Platform.DOL.Namespaces.NameConstraint.NameConstraintFactoryDlc";
        const string RestrictedSymbolsProviderFactory = "Siemens.Welrator.Lang.Platform.DOL.LanguageSupport.RestrictedSymbolsProviderFactoryDlc";

        [Job("value-format", "TYPE HEXBYTES [MNEMONIC] - shows a value of the elementary TYPE (a type class, e.g. Int, Word, Real, Time, Char), given as its bytes in the controller's order (most significant first), in each format the value formatter offers for the type (its default first), and reads each text back through the constant-value parser as a value of TYPE. MNEMONIC: International (default) or German")]
        static string Format(string[] args)
        {
            if (args.Length < 2 || args.Length > 3)
            {
                throw new ArgumentException("usage: value-format TYPE HEXBYTES [MNEMONIC]");
            }
            TypeClass type = ParseType(args[0]);
            byte[] bytes = ParseBytes(args[1]);
            Mnemonic mnemonic = args.Length > 2 ? (Mnemonic)Enum.Parse(typeof(Mnemonic), args[2], true) : Mnemonic.International;
            IValueFormatter formatter = ((IValueFormatterFactory)Dlc.Load(ValueFormatterFactory)).CreateValueFormatter(mnemonic);
            IConstantValueParser parser = null;
            string noParser = null;
            try
            {
                parser = ((IConstantValueParserFactory)Dlc.Load(ConstantValueParserFactory)).CreateConstantValueParser();
            }
            catch (Exception e)
            {
                noParser = $"read back: no constant-value parser ({e.GetType().Name}: {e.Message})";
            }
            Format defaultFormat = formatter.GetDefaultFormat(type);
            IEnumerable<Format> formats = formatter.GetPossibleFormats(type);
            var lines = new List<string> { $"{type}, {bytes.Length} byte(s), default format {defaultFormat}" };
            if (noParser != null)
            {
                lines.Add(noParser);
            }
            foreach (Format format in new[] { defaultFormat }.Concat(formats.Where(f => f != defaultFormat)))
            {
                string text;
                try
                {
                    text = formatter.Format(new ByteBufferValueReader(bytes, Endianness.BigEndian), type, format);
                }
                catch (Exception e)
                {
                    lines.Add($"  {format}: refused ({e.GetType().Name}: {e.Message})");
                    continue;
                }
                lines.Add(parser == null ? $"  {format}: {text}" : $"  {format}: {text}  read back: {ReadBack(parser, text, type)}");
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("constant-parse", "TIA|IEC TYPE|- TEXT... - parses each TEXT as a constant value of TYPE (- for the type the text names) through the constant-value parser of the TIA (STL) or IEC mnemonic, and shows its value and type or the error")]
        static string ConstantParse(string[] args)
        {
            if (args.Length < 3 || args[0] != "TIA" && args[0] != "IEC")
            {
                throw new ArgumentException("usage: constant-parse TIA|IEC TYPE|- TEXT...");
            }
            var factory = (IConstantValueParserFactory)Dlc.Load(ConstantValueParserFactory);
            TypeClass type = args[1] == "-" ? TypeClass.Undef : ParseType(args[1]);
            IConstantValueParser parser;
            try
            {
                parser = args[0] == "TIA" ? factory.CreateConstantValueParserWithTIACommonParser() : factory.CreateConstantValueParserWithIECCommonParser();
            }
            catch (Exception e)
            {
                return $"no constant-value parser ({e.GetType().Name}: {e.Message})";
            }
            return string.Join(Environment.NewLine, args.Skip(2).Select(text => $"{text}: {ReadBack(parser, text, type)}"));
        }

        [Job("name-constraints", "NAMESPACE|- NAME... - checks the NAMESPACE (- for none) and each NAME in it against the name constraints of the name constraint factory, and asks the restricted-symbols provider whether the name is restricted")]
        static string NameCheck(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException("usage: name-constraints NAMESPACE|- NAME...");
            }
            string ns = args[0] == "-" ? string.Empty : args[0];
            INameConstraintsValidator validator = ((INameConstraintFactory)Dlc.Load(NameConstraintFactory)).CreateValidatorInstance();
            var lines = new List<string> { $"namespace '{ns}': {Describe(validator.ValidateNamespace(ns))}" };
            IRestrictedSymbolsProvider restricted = null;
            try
            {
                restricted = ((IRestrictedSymbolsProviderFactory)Dlc.Load(RestrictedSymbolsProviderFactory)).CreateInstance();
            }
            catch (Exception e)
            {
                lines.Add($"restricted symbols: no provider ({e.GetType().Name}: {e.Message})");
            }
            foreach (string name in args.Skip(1))
            {
                string restriction = null;
                if (restricted != null)
                {
                    try
                    {
                        restriction = restricted.IsRestrictedSymbol(name) ? "restricted" : "not restricted";
                    }
                    catch (Exception e)
                    {
                        restriction = $"restriction unknown ({e.GetType().Name}: {e.Message})";
                    }
                }
                lines.Add($"{name}: {Describe(validator.ValidateEntityNameInNamespace(name, ns))}{(restriction == null ? "" : "; " + restriction)}");
            }
            return string.Join(Environment.NewLine, lines);
        }

        static string Describe(INameConstraintValidationResult result)
        {
            return result.Failure == NameConstraintFailure.None ? "valid" : $"{result.Failure} ({result.ErrorEnum}): {result.ErrorDescription}";
        }

        static string ReadBack(IConstantValueParser parser, string text, TypeClass type)
        {
            ConstantValueParserResult result;
            try
            {
                result = parser.Parse(text, type);
            }
            catch (Exception e)
            {
                return $"refused ({e.GetType().Name}: {e.Message})";
            }
            return result.IsSuccessful ? $"{result.Result.ValueString} ({result.Result.DataType})" : result.ParserError.ToString();
        }

        static TypeClass ParseType(string name)
        {
            return Enum.TryParse(name, false, out TypeClass type) && !char.IsDigit(name[0]) ? type : throw new ArgumentException($"unknown type: {name}");
        }

        static byte[] ParseBytes(string hex)
        {
            if (hex.Length % 2 != 0 || !hex.All(Uri.IsHexDigit))
            {
                throw new ArgumentException($"the bytes are pairs of hex digits: {hex}");
            }
            return Enumerable.Range(0, hex.Length / 2).Select(i => byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}

// Jobs of the PLC languages' LAD/FBD diagrams (part 020) and documents (part 016). 020: a network's
// text form read by the parser that 020's text network importer (TextFldNetworkSupportDlc) uses. The start has no code block: a
// block's PLC comes from the target info cache and its ident manager from the ident manager factory,
// and no class of the tree serves either (nor the type system DLC the ident depository needs), so
// the parser reads with no compile unit and a call's part, whose ident the compile unit's ident
// manager makes, stops the reading there. 016: the multilingual texts of a document, the first step of
// its import (DocumentImporter takes the blocks from the syntax tree reader next, which no class of the
// tree implements).
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.DataExchange.Import;
using Siemens.Automation.ObjectFrame;
using LangGroup::Siemens.Welrator.Lang.DBE;
using LangGroup::Siemens.Welrator.Lang.Documents.DOL;
using LangGroup::Siemens.Welrator.Lang.Documents.DOLInternal;
using LangGroup::Siemens.Welrator.Lang.FLD.Text.DOLInternal;
using LangGroup::Siemens.Welrator.Lang.FLD.Text.DOLInternal.FeatureToggleInfo;
using LangGroup::Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using LangGroup::Siemens.Welrator.Lang.FLDiagram.DOL.Text;
using LangGroup::Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import;

namespace Start.Jobs
{
    static class LangFld
    {
        [Job("fld-text", "LAD|FBD TEXT - reads LAD or FBD networks from their text form ({ S7_Language := ...; } NETWORK, Label(L), RUNG [OPERAND|wire#W] ... wire#W ... END_RUNG [wire#W], END_NETWORK) with the parser of 020's text network importer and prints each network's labels, operands, parts and wires; a fault in the text gives the parser's message and its line")]
        static string Text(string[] args)
        {
            if (args.Length != 2 || args[0] != "LAD" && args[0] != "FBD")
            {
                throw new ArgumentException("usage: fld-text LAD|FBD TEXT");
            }
            bool fbd = args[0] == "FBD";
            // As TextFldNetworkImporter.ParseContent: a feature helper on the compile unit (none here) and the import manager's parser of the language.
            var helper = new TextFldFeatureHelper(null);
            ITextFldParser parser = fbd ? TextFldImportManager.Instance.CreateTextFbdParser(helper) : TextFldImportManager.Instance.CreateTextLadParser(helper);
            ITextFldParseResult result = fbd ? parser.ParseTextFbdContent(args[1]) : parser.ParseTextLadContent(args[1]);
            var lines = result.Messages.Select(m => $"{m.ErrorType} in line {m.LineNumber}: {m.Message}").ToList();
            foreach (ITextFldNetwork network in result.TextFldNetworks)
            {
                lines.Add("network");
                lines.AddRange(network.NetworkElements.Select(e => "  " + Element(e)));
                lines.AddRange(network.Wires.Select(w => "  wire " + string.Join(" - ", w.Connections.Select(Connection))));
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("doc-texts", "SOURCE [None|Update|Override] [CULTURE,...] - reads the multilingual texts of the document SOURCE (its S7_BlockComment, S7_BlockTitle, S7_NetworkComment, S7_NetworkTitle and S7_MLC ids, translated in SOURCE's .s7res beside it) as 016's document importer does, with the import option (default Update) and the project's cultures (default en-US), and prints each text's translations")]
        static string DocumentTexts(string[] args)
        {
            if (args.Length < 1 || args.Length > 3)
            {
                throw new ArgumentException("usage: doc-texts SOURCE [None|Update|Override] [CULTURE,...]");
            }
            ImportOptions option = args.Length > 1 ? (ImportOptions)Enum.Parse(typeof(ImportOptions), args[1], true) : ImportOptions.Update;
            var cultures = new CultureManager((args.Length > 2 ? args[2] : "en-US").Split(',').Select(name => new CultureInfo(name)));
            // As DocumentImporter.GetBlocksAndNamespaceForDocuments: the extractor on the YAML parser DLC the importer is made with.
            var extractor = new MultiLingualTextExtractor(Entries.Dlc.Load<IYamlParser>());
            MultiLingualTexts texts = extractor.GetResourceNodes(args[0], option, cultures);
            if (texts == null)
            {
                return "no multilingual texts";
            }
            return string.Join(Environment.NewLine, texts.MultiLingualTextList.Select(text =>
                $"{text.Id}: {string.Join(", ", text.Translations.Select(t => $"{t.Key}={t.Value}"))}")
                .Concat(new[] { $"project cultures: {string.Join(", ", cultures.GetUsedCultures().Select(c => c.Name))}" }));
        }

        static string Element(INetworkElement element)
        {
            switch (element)
            {
                case ILabel label: return $"label {label.Name}";
                case IOperandReference operand: return $"operand {Operand(operand)} ({(operand.IsConstant ? "constant" : operand.IsNamedValue ? "named value" : operand.Scope.ToString().ToLowerInvariant())})";
                case IPart part: return $"part {part.Name}";
                default: return element.GetType().Name;
            }
        }

        static string Operand(IOperandReference operand)
        {
            var parts = new List<string>();
            for (IOperandReference component = operand; component != null; component = component.NextComponent)
            {
                parts.Add(component.Name + (component.ArrayIndex != null ? $"[{component.ArrayIndex}]" : string.Empty) + (component.Slice != null ? "." + component.Slice : string.Empty));
                if (component.IsConstant || component.IsNamedValue || component.IsAddressIdentifier)
                {
                    break;
                }
            }
            return string.Join(".", parts);
        }

        static string Connection(IConnection connection)
        {
            switch (connection)
            {
                case IPowerRail _: return "powerrail";
                case IOperandConnection operand: return Operand(operand.Reference);
                case IPartConnection pin: return $"{pin.Part.Name}.{pin.PinName}";
                default: return connection.GetType().Name;
            }
        }
    }
}

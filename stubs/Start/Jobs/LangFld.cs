// Jobs of the PLC languages' LAD/FBD diagrams (part 020) and documents (part 016). 020: a network's
// text form read by the parser that 020's text network importer (TextFldNetworkSupportDlc) uses;
// the parser reads into the compile unit of a function block made as fld-check makes it (deleted again at the end), its
// ident manager registered as checker, as the importer does. 016: the multilingual texts of a document, the first step of
// its import (DocumentImporter takes the blocks from the syntax tree reader next, which no class of the
// tree implements). fld-check: a code block made under PLC_1 as the program makes it, with a network given in the stored
// XML form its compile unit keeps, and 020's consistency checks run on it through their ICheckObject, as the consistency
// service calls them (the service and the object info are the start's: no class of the tree implements them).
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Siemens.Automation.DataExchange.Import;
using Siemens.Automation.ObjectFrame;
using LangGroup::Siemens.Welrator.Lang.DBE;
using LangGroup::Siemens.Welrator.Lang.Documents.DOL;
using LangGroup::Siemens.Welrator.Lang.Documents.DOLInternal;
using LangGroup::Siemens.Welrator.Lang.FLD.Text.DOLInternal;
using LangGroup::Siemens.Welrator.Lang.FLD.Text.DOLInternal.FeatureToggleInfo;
using LangGroup::Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using LangGroup::Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler;
using LangGroup::Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using LangGroup::Siemens.Welrator.Lang.FLDiagram.DOL.Text;
using LangGroup::Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using LangGroup::Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using LangGroup::Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using LangGroup::Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using LangGroup::Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using LangGroup::Siemens.Welrator.Lang.Consistency;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic;
using LangGroup::Siemens.Welrator.PlcLanguages.Consistency;
using LangGroup::Siemens.Welrator.PlcLanguages.Consistency.Facade;

namespace Start.Jobs
{
    static class LangFld
    {
        [Job("fld-text", "LAD|FBD TEXT - reads LAD or FBD networks from their text form ({ S7_Language := ...; } NETWORK, Label(L), RUNG [OPERAND|wire#W] ... wire#W ... END_RUNG [wire#W], END_NETWORK) with the parser of 020's text network importer, into the compile unit of a function block FB1 of the language under PLC_1, and prints each network's labels, operands, parts and wires; a fault in the text gives the parser's message and its line")]
        static string Text(string[] args)
        {
            if (args.Length != 2 || args[0] != "LAD" && args[0] != "FBD")
            {
                throw new ArgumentException("usage: fld-text LAD|FBD TEXT");
            }
            bool fbd = args[0] == "FBD";
            // The compile unit of a function block of the language, made as fld-check makes it.
            ICoreContext context = ((ICorePersistence)Entries.Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject controller = LangEditors.NewTarget(context);
            ITextFldParseResult result;
            try
            {
                ICoreObject coreBlock = LangBlocks.Blocks(context, controller, "FB1=Block_1").GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>().Single();
                var block = (ICodeBlock)coreBlock.GetIECPLObject();
                ((ICreateHook)block).OnCreate(coreBlock, null);
                block.Language = fbd ? ProgrammingLanguage.FBD : ProgrammingLanguage.LAD;
                var compileUnit = block.CompileUnits.InsertNewCompileUnitAt(0, block.Language);
                // As TextFldNetworkImporter.ImportNetwork and ParseContent: the block's ident manager registered as checker, a feature
                // helper on the compile unit and the import manager's parser of the language.
                using (((IIdentManager)block.IdentManager).Register(IdentManagerRegisterMode.Checker))
                {
                    var helper = new TextFldFeatureHelper(compileUnit);
                    ITextFldParser parser = fbd ? TextFldImportManager.Instance.CreateTextFbdParser(helper) : TextFldImportManager.Instance.CreateTextLadParser(helper);
                    result = fbd ? parser.ParseTextFbdContent(args[1]) : parser.ParseTextLadContent(args[1]);
                }
            }
            finally
            {
                context.DeleteObjects(new[] { controller });
            }
            var lines = result.Messages.Select(m => $"{m.ErrorType} in line {m.LineNumber}: {m.Message}").ToList();
            foreach (ITextFldNetwork network in result.TextFldNetworks)
            {
                lines.Add("network");
                lines.AddRange(network.NetworkElements.Select(e => "  " + Element(e)));
                lines.AddRange(network.Wires.Select(w => "  wire " + string.Join(" - ", w.Connections.Select(Connection))));
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("fld-equation", "TYPE INPUTS EQUATION [delete:N] - checks the equation of a calculate box with INPUTS inputs of the operand type TYPE (the compiler's type class names, e.g. INT, WORD, REAL) as the equation support of the FLG syntax check (FLGSyntaxCheckDlc) does, and prints the equation as the box keeps it and the inputs it needs, or the check's message id with the faulty token, its place and the message's parameters; delete:N renumbers the inputs (IN1, IN2 ..., in either case) after input N is deleted")]
        static string Equation(string[] args)
        {
            if (args.Length < 3 || args.Length > 4 || !int.TryParse(args[1], out int inputs))
            {
                throw new ArgumentException("usage: fld-equation TYPE INPUTS EQUATION [delete:N]");
            }
            if (!Enum.TryParse(args[0], false, out TypeClass type) || char.IsDigit(args[0][0]))
            {
                throw new ArgumentException($"unknown type: {args[0]}");
            }
            // FLGSyntaxCheckDlc's equation support runs its net check, which takes the block of the block syntax
            // check's ident manager (none in the start); the check it runs there: CheckCalcEquation, the box's
            // calculate compiler on the ident info of the block logic extraction.
            IIdentInfo identInfo = Entries.Dlc.WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().CreateIdentInfo();
            var compiler = new CalcCompiler(identInfo);
            var lines = new List<string>();
            if (compiler.CheckEquation(args[2], type, null, inputs, out int needed, out string equation, out var range, out BlockLogicError error, out string[] parameters))
            {
                lines.Add($"valid: {equation.Trim()}, inputs: {needed}");
            }
            else
            {
                lines.Add($"{error} at {range.First}+{range.Length}: {string.Join(", ", parameters)}");
            }
            if (args.Length > 3)
            {
                int deleted = args[3].StartsWith("delete:", StringComparison.Ordinal) && int.TryParse(args[3].Substring(7), out int n) ? n : throw new ArgumentException($"not a deleted input: {args[3]}");
                lines.Add(new CheckCalcEquation().RenumberEquationInputs(deleted, args[2], out string renumbered) ? $"after deleting IN{deleted}: {renumbered.Trim()}" : $"IN{deleted} is used: no renumbering");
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

        /// <summary>020's consistency checks (their DLCs by class) by the names the job takes.</summary>
        static readonly Dictionary<string, string> s_Checks = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["xml-version"] = "XmlVersion.FLDXmlCheckAndRepairDlc",
            ["uid"] = "UId.FLDUIdCheckAndRepairDlc",
            ["floating-comment"] = "FloatingComment.FLDFloatingCommentCheckAndRepairDlc",
            ["connection-wiring"] = "ConnectionWiring.FLDCheckConnectionWiringDlc",
            ["or-wire"] = "OrWireInKOP.FLDCheckOrWireInKOPDlc",
            ["tab-or-powerline"] = "PowerlineToTabToOr.FLDCheckTabBetweenOrAndPowerlineDlc",
            ["template-variables"] = "TemplateVariablesOfParts.FLDCheckTemplateVariablesOfPartsDlc",
            ["template-values"] = "AllTemplateValuesDefined.FLDCheckAllTemplateValuesDefinedDlc",
            ["constant-types"] = "TypeOfConstant.FLDCheckTypeOfConstantsDlc",
            ["zi-order"] = "ZIOrder.FLDCheckZIOrderDlc",
            ["template-cardinality"] = "TemplateCardinality.FLDTemplateCardinalityDlc",
            ["xref-details"] = "LocationDetailsCheck.FLDDetailedXRefCheckAndRepairDlc",
        };

        [Job("fld-check", "LAD|FBD [repair] XML CHECK... - makes the function block FB1 Block_1 of language LAD or FBD under PLC_1 (an S7-1500) with 009's block logic, its create hook run "
            + "as the framework runs it, gives it a network: a compile unit of the language holding XML (the network's stored form, <FlgNet Version=\"14.0.0.2\" xmlns=\"http://www.siemens.com/automation/2015/FunctionLadderDiagram\">...), "
            + "and runs each CHECK, one of 020's consistency checks (xml-version, uid, floating-comment, connection-wiring, or-wire, tab-or-powerline, template-variables, template-values, "
            + "constant-types, zi-order, template-cardinality, xref-details), through its ICheckObject as the consistency service does: CanDo, then Do (with repair: check and repair); "
            + "each check on a block of its own; it prints whether the check passed (a check a block is not affected by passes, as one that needs compiling for those that check compiled blocks only), each message its logger wrote and the counts, or what refused it; the target is deleted again after each")]
        static string Check(string[] args)
        {
            bool repair = args.Length > 1 && args[1] == "repair";
            int first = repair ? 3 : 2;
            if (args.Length <= first || args[0] != "LAD" && args[0] != "FBD")
            {
                throw new ArgumentException("usage: fld-check LAD|FBD [repair] XML CHECK...");
            }
            var checks = args.Skip(first).Select(name => s_Checks.TryGetValue(name, out string check)
                ? (ICheckObject)Entries.Dlc.Load("Siemens.Welrator.Lang.FLDiagram.DOL.Consistency." + check)
                : throw new ArgumentException($"unknown check {name}; the checks: {string.Join(", ", s_Checks.Keys)}")).ToList();
            var network = new XmlDocument();
            network.LoadXml(args[first - 1]);
            ProgrammingLanguage language = args[0] == "FBD" ? ProgrammingLanguage.FBD : ProgrammingLanguage.LAD;
            ICoreContext context = ((ICorePersistence)Entries.Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            var lines = new List<string>();
            for (int i = 0; i < checks.Count; i++)
            {
                // Each check on a block of its own: one that refuses leaves the block's ident manager half made.
                ICoreObject controller = LangEditors.NewTarget(context);
                try
                {
                    ICoreObject coreBlock = LangBlocks.Blocks(context, controller, "FB1=Block_1").GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>().Single();
                    var block = (ICodeBlock)coreBlock.GetIECPLObject();
                    // As the framework after creating an object: the business logic's create hook (the block's ident manager model among what it makes).
                    ((ICreateHook)block).OnCreate(coreBlock, null);
                    block.Language = language;
                    block.CompileUnits.InsertNewCompileUnitAt(0, language).XmlDocument = network;
                    var messages = new List<string>();
                    var service = new CheckService(CheckConsistencyLogger.Create(info => messages.Add($"  {info.Class}: {info.Message}"), "{0}", args[first + i]));
                    var info = new SplObjectInfo(coreBlock);
                    string result;
                    try
                    {
                        result = !checks[i].CanDo(info, service) ? "can't do"
                            : checks[i].Do(info, repair, service) ? "passed" : "failed";
                        ICheckConsistencyInfo root = service.Logger.RootInfoObject;
                        result += $" ({root.ErrorCount} errors, {root.WarningCount} warnings)";
                    }
                    catch (Exception e)
                    {
                        result = $"refused: {e.GetType().Name}: {e.Message}";
                    }
                    finally
                    {
                        // The check's action context is active on this thread from its making until it is disposed, as the consistency service ends it.
                        service.Context.Dispose();
                    }
                    lines.Add($"{args[first + i]} ({((IConsistencyProvider)checks[i]).ComponentIdentifier}): {result}");
                    lines.AddRange(messages);
                }
                finally
                {
                    context.DeleteObjects(new[] { controller });
                }
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>The consistency service a check is handed (the framework's part): a standard check, its logger, its own action context.</summary>
        sealed class CheckService : ICheckConsistencyService
        {
            public CheckService(ICheckConsistencyLogger logger)
            {
                Logger = logger;
            }

            public CheckMode Mode => CheckMode.StandardCheck;

            public ICheckConsistencyLogger Logger { get; }

            public IMakeInformation MakeInformation { get; } = new NeverCompiled();

            public CheckAndRepairContext Context { get; } = new CheckAndRepairContext();
        }

        /// <summary>The make's view of the job's block: made here and never compiled, it needs compiling.</summary>
        sealed class NeverCompiled : IMakeInformation
        {
            public bool NeedsToBeCompiled(ICoreObject splCoreObject) => true;

            public bool TryGetNeedsToBeCompiled(ICoreObject splCoreObject, out bool splCoreObjectNeedsToBeCompiled) => splCoreObjectNeedsToBeCompiled = true;

            public bool TryGetNeedsToBeCompiled(IIECPLObject splObject, out bool splObjectNeedsToBeCompiled) => splObjectNeedsToBeCompiled = true;
        }

        /// <summary>The object a check is run on: a standard block of the project.</summary>
        sealed class SplObjectInfo : ISplObjectInfo
        {
            public SplObjectInfo(ICoreObject block)
            {
                CoreObj = block;
            }

            public ICoreObject CoreObj { get; }

            public IIECPLObject IECPLObject => CoreObj.GetIECPLObject();

            public Version CompatibilityVersion => null;

            public Category TypeCategory => Category.Standard;

            public ICoreObject Environment => CoreObj.Context.EnvironmentRootObject;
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

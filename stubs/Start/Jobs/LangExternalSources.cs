// Jobs of the PLC languages' external sources (parts 011 and 031 of the group LangGroup): a source generated
// from blocks by 011's source generation handling (GenerateSourceFromBlocksHandling), as 031's library document export
// runs it (its GenerateSourceFromBlocksHandlingExporter, with the command its SingleDocumentExportStrategy makes).
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic;
using LangGroup::Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion;
using Siemens.Welrator.Lang.Model.Blocks;
using Start.Entries;

namespace Start.Jobs
{
    static class LangExternalSources
    {
        [Job("ext-source", "export KINDNUMBER=NAME[:LANGUAGE[:OBTYPE]],... NAME[+NAME...]:FILE... - makes the blocks as block-find does, under an S7-1500 controller target, each with the "
            + "subtype the block builder gives (its kind; an OB's with its OB type where given, e.g. ProgramCycle), its language where given (as open-block gives it: LAD, FBD, STL ...), its block interface's business logic and its "
            + "create hook run and, a code block given a language, one empty compile unit of it as the block factory gives a new one; generates a source "
            + "FILE (a file name, in a folder of its own) from each list of blocks: 031's document export hands 011's source generation the command "
            + "IECPL.BlockLogic.GenerateSourceFromBlocksOpenness with the blocks and the file (its \"Parameters\": sourceFile, blocks); prints the command's result (with the "
            + "feedback message of a refusal, or what the generation threw, a type initializer's by its cause) and the lines of the file written (a block the PLC does not support is left out of it); "
            + "the target and the folder are deleted again at the end")]
        static string ExtSource(string[] args)
        {
            if (args.Length < 3 || args[0] != "export")
            {
                throw new ArgumentException("usage: ext-source export KINDNUMBER=NAME[:LANGUAGE[:OBTYPE]],... NAME[+NAME...]:FILE...");
            }
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject target = LangEditors.NewTarget(context);
            string directory = Path.Combine(Path.GetTempPath(), "ext-source-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                // A block's language given after its name, as open-block gives it.
                var languages = args[1].Split(',').Select(b => b.Split(':')).Where(b => b.Length > 1)
                    .ToDictionary(b => b[0].Substring(b[0].IndexOf('=') + 1), b => (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), b[1], true));
                var obTypes = args[1].Split(',').Select(b => b.Split(':')).Where(b => b.Length > 2).ToDictionary(b => b[0].Substring(b[0].IndexOf('=') + 1), b => b[2]);
                List<ICoreObject> blocks = LangBlocks.Blocks(context, target, Regex.Replace(args[1], ":[^,]*", string.Empty))
                    .GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>().ToList();
                var interfaces = (IBusinessLogicObjectFactory)Dlc.Load("BlockInterface.Factory");
                int interfaceCookie = CoreContext.BusinessLogicCookie("BlockInterface.Factory");
                foreach (ICoreObject block in blocks)
                {
                    // The subtype and language the block builder gives a new block (its kind's name; the make service reads the subtype).
                    var source = (IGeneralBlockSourceData)block.GetAttributeSet(typeof(IGeneralBlockSourceData));
                    // An OB's is "OB." and its OB type, which the block factory requires for a controller of the Plus kind (its SecondaryType).
                    ((ICoreAttributes)block.GetAttributeSet(typeof(ICoreAttributes))).Subtype = source.BlockType.ToString()
                        + (obTypes.TryGetValue(block.GetName(), out string obType) ? "." + obType : string.Empty);
                    if (languages.TryGetValue(block.GetName(), out ProgrammingLanguage language))
                    {
                        source.BlockLanguage = language;
                    }
                    // As the framework after creating an object: its block interface's business logic and the block logic's create hook
                    // (a new block's release count among what it sets).
                    ((IBusinessLogicConnector)block).SetBusinessLogic(interfaceCookie, interfaces.CreateBusinessLogicObject(block, interfaceCookie));
                    ((ICreateHook)block.GetIECPLObject()).OnCreate(block, null);
                    if (languages.ContainsKey(block.GetName()) && block.GetIECPLObject() is ICodeBlock code)
                    {
                        // As the block factory gives a new code block (BlockFactoryMainPath): its interface initialized (an FB's or FC's: an
                        // OB's stops at the Return section 010's part factory gives it, whose part has no OB context), then one empty
                        // compile unit of its language.
                        if (source.BlockType != Siemens.Welrator.Lang.Model.Idents.BlockType.OB)
                        {
                            ((LangGroup::Siemens.Welrator.Lang.PLInternal.BlockInterface.IBLBlockInterfaceInternal)code.BlockInterface).Initialize(null, null);
                        }
                        code.CompileUnits.InsertNewCompileUnitAt(code.CompileUnits.Count, code.Language);
                    }
                }
                var lines = new List<string>();
                foreach (string step in args.Skip(2))
                {
                    Match match = Regex.Match(step, @"^([^:]+):(.+)$");
                    if (!match.Success)
                    {
                        throw new ArgumentException($"an export is NAME[+NAME...]:FILE: {step}");
                    }
                    List<ICoreObject> objects = match.Groups[1].Value.Split('+')
                        .Select(name => blocks.FirstOrDefault(b => b.GetName() == name) ?? throw new ArgumentException($"no block '{name}' among {args[1]}")).ToList();
                    var file = new FileInfo(Path.Combine(directory, match.Groups[2].Value));
                    var command = new Command("IECPL.BlockLogic.GenerateSourceFromBlocksOpenness") { CommandObjects = objects, Arguments = new NameObjectCollection() };
                    command.Arguments["Parameters"] = new List<KeyValuePair<string, object>>
                    {
                        new KeyValuePair<string, object>("sourceFile", file),
                        new KeyValuePair<string, object>("blocks", objects.Cast<IBrowsable>().ToArray()),
                    };
                    CommandResult result;
                    try
                    {
                        result = new GenerateSourceFromBlocksHandlingExporter().Export(Dlc.WorkingContext, command);
                    }
                    catch (Exception thrown)
                    {
                        Exception e = thrown is TypeInitializationException ? thrown.GetBaseException() : thrown;
                        lines.Add($"{step}: refused: {e.GetType().Name}: {e.Message} (in {e.TargetSite?.DeclaringType?.Name}.{e.TargetSite?.Name})");
                        continue;
                    }
                    string written = File.Exists(file.FullName) ? $"{File.ReadAllLines(file.FullName).Length} lines" + string.Concat(File.ReadAllLines(file.FullName).Select(l => Environment.NewLine + "  " + l)) : "no file";
                    string refusal = result.Exception == null ? string.Empty : $" ({result.Exception.Message.Replace(directory + Path.DirectorySeparatorChar, string.Empty)})";
                    lines.Add($"{step}: {result.ReturnCode}{refusal}; {written}");
                }
                return string.Join(Environment.NewLine, lines);
            }
            finally
            {
                context.DeleteObjects(new[] { target });
                Directory.Delete(directory, true);
            }
        }
    }
}

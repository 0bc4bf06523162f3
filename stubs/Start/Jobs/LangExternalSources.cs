// Jobs of the PLC languages' external sources (parts 011 and 031 of the group LangGroup, issue 67): a source generated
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
using Start.Entries;

namespace Start.Jobs
{
    static class LangExternalSources
    {
        [Job("ext-source", "export KINDNUMBER=NAME,... NAME[+NAME...]:FILE... - makes the blocks as block-find does, under an S7-1500 controller target, each with its block interface's "
            + "business logic and its create hook run, and generates a source "
            + "FILE (a file name, in a folder of its own) from each list of blocks: 031's document export hands 011's source generation the command "
            + "IECPL.BlockLogic.GenerateSourceFromBlocksOpenness with the blocks and the file (its \"Parameters\": sourceFile, blocks); prints the command's result (with the "
            + "feedback message of a refusal, or what the generation threw) and the lines of the file written (a block the PLC does not support is left out of it); "
            + "the target and the folder are deleted again at the end")]
        static string ExtSource(string[] args)
        {
            if (args.Length < 3 || args[0] != "export")
            {
                throw new ArgumentException("usage: ext-source export KINDNUMBER=NAME,... NAME[+NAME...]:FILE...");
            }
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject target = LangEditors.NewTarget(context);
            string directory = Path.Combine(Path.GetTempPath(), "ext-source-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                List<ICoreObject> blocks = LangBlocks.Blocks(context, target, args[1]).GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>().ToList();
                var interfaces = (IBusinessLogicObjectFactory)Dlc.Load("BlockInterface.Factory");
                int interfaceCookie = CoreContext.BusinessLogicCookie("BlockInterface.Factory");
                foreach (ICoreObject block in blocks)
                {
                    // As the framework after creating an object: its block interface's business logic and the block logic's create hook
                    // (a new block's release count among what it sets).
                    ((IBusinessLogicConnector)block).SetBusinessLogic(interfaceCookie, interfaces.CreateBusinessLogicObject(block, interfaceCookie));
                    ((ICreateHook)block.GetIECPLObject()).OnCreate(block, null);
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
                    catch (Exception e)
                    {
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

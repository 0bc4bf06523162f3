// Jobs of the PLC languages' blocks (parts 009, 011, 012, 031 of the group LangGroup): blocks made in a controller target's
// program blocks folder, their block logic as the block service (009's BlockFactory, the start's DLC by its class name) gives
// it, and what 031 does with them: the find extension for blocks (PlcBlockFinderDlc), the block commands of its command target
// (CommonCommandTarget).
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Welrator.Lang.Model.Blocks;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic;
using LangGroup::Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Start.Entries;
using BlockType = Siemens.Welrator.Lang.Model.Idents.BlockType;

namespace Start.Jobs
{
    static class LangBlocks
    {
        /// <summary>The business logic service of blocks, served by 009's block factory.</summary>
        const string BlockService = "PlcLanguages.BlockLogic.BlockService";

        [Job("block-find", "KINDNUMBER=NAME,... QUERY... - makes a controller target whose program blocks folder holds the blocks (KIND: OB, FB, FC, DB or UDT, e.g. OB1=Main), "
            + "each with its block logic from the block service, and asks 031's find extension for blocks (PlcBlockFinderDlc) for each QUERY in the folder: NAME, NAME@NAMESPACE, "
            + "or NAME@- (no Namespace attribute given, which the finder refuses); it prints the block found (its name, kind and number as its block logic reads them) or none; the target is deleted again at the end")]
        static string BlockFind(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException("usage: block-find KINDNUMBER=NAME,... QUERY...");
            }
            var finder = (IFindExtensionDlc)Dlc.Load("Siemens.Welrator.PlcLanguages.BlockLogic.PlcBlockFinderDlc");
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject target = context.CreateObject(ControllerTargetData.TypeId, null, null);
            ((ICoreAttributes)target.GetAttributeSet(typeof(ICoreAttributes))).Name = "PLC_1";
            try
            {
                ICoreObject folder = Blocks(context, target, args[0]);
                var lines = new List<string>();
                foreach (string query in args.Skip(1))
                {
                    string[] fields = query.Split(new[] { '@' }, 2);
                    var attributes = new Dictionary<IAttribute, object> { [new Attribute("Name")] = fields[0] };
                    if (fields.Length == 1 || fields[1] != "-")
                    {
                        attributes[new Attribute("Namespace")] = fields.Length == 2 ? fields[1] : string.Empty;
                    }
                    try
                    {
                        IList<IBrowsable> found = finder.Find(folder, "Blocks", null, attributes, null);
                        lines.Add($"{query}: {(found.Count == 0 ? "none" : string.Join(", ", found.Select(Show)))}");
                    }
                    catch (Exception e)
                    {
                        lines.Add($"{query}: refused: {e.GetType().Name}: {e.Message}");
                    }
                }
                return string.Join(Environment.NewLine, lines);
            }
            finally
            {
                context.DeleteObjects(new[] { target });
            }
        }

        [Job("block-commands", "KINDNUMBER=NAME,... COMMANDID[@NAME+NAME...][:PASSWORD]... - makes the blocks as block-find does and hands each command to 031's command target for blocks "
            + "(CommonCommandTarget) as the framework's command processor does: the command's objects are the blocks named (default: all), its \"Parameters\" the password given; the target updates "
            + "the command's UI state, and executes it where it is responsible (e.g. Application.ManageKnowHowProtection, which protects the blocks where none is protected, else unprotects them); "
            + "it prints the UI state, the undo behaviour, the result and each block's know-how protection after it; the target is deleted again at the end")]
        static string BlockCommands(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException("usage: block-commands KINDNUMBER=NAME,... COMMANDID[@NAME+NAME...][:PASSWORD]...");
            }
            var target = (ICommandTarget)Dlc.Load("Siemens.Welrator.Lang.BlockLogic.CommandHandling.CommonCommandTarget");
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject controller = context.CreateObject(ControllerTargetData.TypeId, null, null);
            ((ICoreAttributes)controller.GetAttributeSet(typeof(ICoreAttributes))).Name = "PLC_1";
            try
            {
                ICoreObject folder = Blocks(context, controller, args[0]);
                List<ICoreObject> blocks = folder.GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>().ToList();
                var lines = new List<string>();
                foreach (string step in args.Skip(1))
                {
                    Match match = Regex.Match(step, @"^([^@:]+)(?:@([^:]+))?(?::(.*))?$");
                    if (!match.Success)
                    {
                        throw new ArgumentException($"a command is COMMANDID[@NAME+NAME...][:PASSWORD]: {step}");
                    }
                    List<ICoreObject> objects = match.Groups[2].Success
                        ? match.Groups[2].Value.Split('+').Select(name => blocks.FirstOrDefault(b => b.GetName() == name) ?? throw new ArgumentException($"no block '{name}' among {args[0]}")).ToList()
                        : blocks;
                    var command = new Command(match.Groups[1].Value) { CommandObjects = objects, Arguments = new NameObjectCollection() };
                    if (match.Groups[3].Success)
                    {
                        command.Arguments["Parameters"] = new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("password", Secure(match.Groups[3].Value)) };
                    }
                    var ui = new CommandUIUpdate();
                    bool claimed = target.UpdateCommandUI(command, ui);
                    string executed;
                    if (!target.IsResponsible(command))
                    {
                        executed = "not responsible";
                    }
                    else
                    {
                        try
                        {
                            CommandResult done = target.Execute(command);
                            executed = $"executed: {done.ReturnCode}" + (done.Exception == null ? string.Empty : $" ({done.Exception.GetType().Name}: {done.Exception.Message})");
                        }
                        catch (Exception e)
                        {
                            executed = $"refused: {e.GetType().Name}: {e.Message}";
                        }
                    }
                    string protection = string.Join(", ", objects.Select(o => $"{o.GetName()} {(o.GetIECPLObject()?.IsKnowHowProtected == true ? "protected" : "not protected")}"));
                    lines.Add($"{step}: UI {(claimed ? "claimed" : "not claimed")}, {(ui.Enabled ? "enabled" : "disabled")}; undo {target.GetUndoBehavior(command)}; {executed}; {protection}");
                }
                return string.Join(Environment.NewLine, lines);
            }
            finally
            {
                context.DeleteObjects(new[] { controller });
            }
        }

        static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (char c in text)
            {
                secure.AppendChar(c);
            }
            secure.MakeReadOnly();
            return secure;
        }

        /// <summary>
        /// The target's program blocks folder (as the project makes it with a controller) with the blocks KINDNUMBER=NAME,... in
        /// its elements; each block's logic is the one the block service's factory makes for it, connected as the framework
        /// connects business logic to a core object.
        /// </summary>
        static ICoreObject Blocks(ICoreContext context, ICoreObject target, string blocks)
        {
            ICoreObject folder = context.CreateObject(FolderData.TypeId, target, new CreateParams { ChildRelationId = FolderParentData.Folders });
            var folderAttributes = (ICoreAttributes)folder.GetAttributeSet(typeof(ICoreAttributes));
            folderAttributes.Name = "Program blocks";
            folderAttributes.Subtype = "ProgramBlocksFolder";
            var factory = (IBusinessLogicObjectFactory)Dlc.Load("Siemens.Welrator.PlcLanguages.BlockLogic.BlockFactory");
            foreach (string block in blocks.Split(','))
            {
                Match match = Regex.Match(block, @"^(OB|FB|FC|DB|UDT)(\d+)=(.+)$");
                if (!match.Success)
                {
                    throw new ArgumentException($"a block is KINDNUMBER=NAME (KIND: OB, FB, FC, DB or UDT): {block}");
                }
                var kind = (BlockType)Enum.Parse(typeof(BlockType), match.Groups[1].Value);
                ICoreObject coreObject = context.CreateObject(kind == BlockType.DB ? DataBlockData.TypeId : kind == BlockType.UDT ? UserTypeData.TypeId : CodeBlockData.TypeId,
                    folder, new CreateParams { ChildRelationId = FolderData.AggregatedElements });
                ((ICoreAttributes)coreObject.GetAttributeSet(typeof(ICoreAttributes))).Name = match.Groups[3].Value;
                var data = (IGeneralBlockSourceData)coreObject.GetAttributeSet(typeof(IGeneralBlockSourceData));
                data.BlockType = kind;
                data.Number = int.Parse(match.Groups[2].Value);
                int cookie = CoreContext.BusinessLogicCookie(BlockService);
                ((IBusinessLogicConnector)coreObject).SetBusinessLogic(cookie, factory.CreateBusinessLogicObject(coreObject, cookie));
            }
            return folder;
        }

        static string Show(IBrowsable found)
        {
            IIECPLObject block = ((ICoreObject)found).GetIECPLObject();
            return block == null ? $"'{((ICoreObject)found).GetName()}' (no block logic)" : $"'{block.Name}' {block.Blocktype} {block.Number} ({block.GetType().Name})";
        }

        /// <summary>An attribute of the Openness object model, as the framework's find hands it to a find extension (by its name).</summary>
        sealed class Attribute : IAttribute
        {
            public Attribute(string name)
            {
                Name = name;
            }

            public string Name { get; }
        }
    }
}

// Jobs of the PLC languages' blocks (parts 009, 011, 012, 031 of the group LangGroup): blocks made in a controller target's
// program blocks folder, their block logic as the block service (009's BlockFactory, the start's DLC under the block service's id) gives
// it, and what 031 does with them: the find extension for blocks (PlcBlockFinderDlc), the block commands of its command target
// (CommonCommandTarget); and the make's view of them: 012's make states of blocks (SplMakeStateProviderDlc over
// SplMakeStateRepositoryDlc) and the compile scope of a selection (the make's utilities, which 012's make selection calls).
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
using Siemens.Automation.DomainObject;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Welrator.Lang.Model.Blocks;
using LangGroup::Siemens.Welrator.Lang.Blocks.DOLExternal;
using LangGroup::Siemens.Welrator.Lang.Build.DOLInternal;
using LangGroup::Siemens.Welrator.Lang.Make;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic;
using LangGroup::Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Start.Entries;
using BlockType = Siemens.Welrator.Lang.Model.Idents.BlockType;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Start.Jobs
{
    static class LangBlocks
    {
        /// <summary>The business logic service of blocks, served by 009's block factory.</summary>
        const string BlockService = "PlcLanguages.BlockLogic.BlockService";

        [Job("block-find", "KINDNUMBER=NAME,... QUERY... - makes a controller target whose program blocks folder holds the blocks (KIND: OB, FB, FC, DB or UDT, e.g. OB1=Main), "
            + "each with its block logic from the block service, and asks 031's find extension for blocks (PlcBlockFinderDlc) for each QUERY in the folder: NAME, NAME@NAMESPACE, "
            + "or NAME@- (no Namespace attribute given, which the finder refuses); it prints the block found (its name and its absolute name, kind and number, as its block logic gives it) or none; the target is deleted again at the end")]
        static string BlockFind(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException("usage: block-find KINDNUMBER=NAME,... QUERY...");
            }
            var finder = (IFindExtensionDlc)Dlc.Load("Siemens.Welrator.PlcLanguages.BlockLogic.PlcBlockFinderDlc");
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject target = Controller(context);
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
            ICoreObject controller = Controller(context);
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

        [Job("make-states", "KINDNUMBER=NAME,... STEP... - makes the blocks as block-find does and asks 012's make state provider DLC (SplMakeStateProviderDlc) for each block's make state "
            + "by the id the make state repository DLC gives the block: STEP is NAME (show), NAME+LEVEL (set the levels), NAME-LEVEL (reset them), NAME=LEVEL (force the level), NAME:offsets (mark the offsets valid), "
            + "delete:NAME (delete the block: its id then gives no make state); LEVEL: SplMakeLevel names joined by | (Externals, Body, Interface, NameChanged, NumberChanged, ...); the target is deleted again at the end")]
        static string MakeStates(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException("usage: make-states KINDNUMBER=NAME,... STEP...");
            }
            var provider = (IDomainObjectProvider)Dlc.Load("Siemens.Welrator.Lang.Build.DOL.SplMakeStateProviderDlc");
            var ids = (ICoreObjectSupport)Dlc.Load("Siemens.Welrator.Lang.Build.DOL.SplMakeStateRepositoryDlc");
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject controller = Controller(context);
            try
            {
                ICoreObject folder = Blocks(context, controller, args[0]);
                // The ids are taken while the blocks stand, as the make model keeps them.
                Dictionary<string, byte[]> blocks = folder.GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>()
                    .ToDictionary(b => b.GetName(), b => ids.TryGetCoreObjectId(b));
                var lines = new List<string>();
                foreach (string step in args.Skip(1))
                {
                    Match match = Regex.Match(step, @"^(?:(delete):)?([^+\-=:]+)(?:([+\-=:])(.+))?$");
                    if (!match.Success || !blocks.TryGetValue(match.Groups[2].Value, out byte[] id))
                    {
                        throw new ArgumentException($"a step is NAME[+|-|=LEVEL], NAME:offsets or delete:NAME of a block among {args[0]}: {step}");
                    }
                    if (match.Groups[1].Success)
                    {
                        context.DeleteObjects(new[] { ids.TryGetCoreObject(id) });
                        lines.Add($"{step}: deleted");
                        continue;
                    }
                    var state = (ISplMakeState)provider.TryGet(typeof(ISplMakeState), new DomainEntityId(id));
                    if (state == null)
                    {
                        lines.Add($"{step}: no make state");
                        continue;
                    }
                    string operation = match.Groups[3].Value;
                    string operand = match.Groups[4].Value;
                    if (operation == ":")
                    {
                        state.OffsetsValid = operand == "offsets" ? true : throw new ArgumentException($"NAME:offsets marks the offsets valid: {step}");
                    }
                    else if (operation.Length > 0)
                    {
                        var level = (SplMakeLevel)Enum.Parse(typeof(SplMakeLevel), operand.Replace('|', ','));
                        switch (operation)
                        {
                            case "+":
                                state.MakeLevel = level;
                                break;
                            case "-":
                                state.ReSetMakeLevel(level);
                                break;
                            default:
                                state.ForceSetMakeLevel(level);
                                break;
                        }
                    }
                    lines.Add($"{step}: make level {state.MakeLevel}, offsets {(state.OffsetsValid ? "valid" : "not valid")}");
                }
                return string.Join(Environment.NewLine, lines);
            }
            finally
            {
                context.DeleteObjects(new[] { controller });
            }
        }

        [Job("compile-scope", "KINDNUMBER=NAME,... [rebuild:]ITEM+ITEM...... - makes the blocks as block-find does (and the target's program units folder) and, for each selection of ITEMs "
            + "(PLC: the controller target, blocks: its program blocks folder, units: its program units folder, or a block's NAME; rebuild: a rebuild of them), prints the compile scope the make "
            + "gives the selection and the base objects it compiles for that scope on the target; the target is deleted again at the end")]
        static string CompileScopeOf(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException("usage: compile-scope KINDNUMBER=NAME,... [rebuild:]ITEM+ITEM...");
            }
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject controller = Controller(context);
            try
            {
                ICoreObject folder = Blocks(context, controller, args[0]);
                ICoreObject units = context.CreateObject(FolderData.TypeId, controller, new CreateParams { ChildRelationId = FolderParentData.Folders });
                var unitsAttributes = (ICoreAttributes)units.GetAttributeSet(typeof(ICoreAttributes));
                unitsAttributes.Name = "Software units";
                unitsAttributes.Subtype = "ProgramUnitsFolder";
                var items = new Dictionary<string, ICoreObject> { ["PLC"] = controller, ["blocks"] = folder, ["units"] = units };
                foreach (ICoreObject block in folder.GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>())
                {
                    items[block.GetName()] = block;
                }
                var lines = new List<string>();
                foreach (string selection in args.Skip(1))
                {
                    bool rebuild = selection.StartsWith("rebuild:", StringComparison.Ordinal);
                    List<ICoreObject> selected = (rebuild ? selection.Substring("rebuild:".Length) : selection).Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(item => items.TryGetValue(item, out ICoreObject o) ? o : throw new ArgumentException($"no item '{item}' (PLC, blocks, units or a block of {args[0]})")).ToList();
                    CompileScope scope = MakeUtilities.GetCompileScopeForSelectedObjects(selected, rebuild);
                    string compiled;
                    try
                    {
                        IList<ICoreObject> bases = MakeUtilities.GetBaseUnitsForCompileScope(controller, scope);
                        compiled = bases.Count == 0 ? "nothing" : string.Join(", ", bases.Select(b => b.GetName()));
                    }
                    catch (Exception e)
                    {
                        compiled = $"refused: {e.GetType().Name}: {e.Message}";
                    }
                    lines.Add($"{selection}: scope {scope.Identifier}{(scope.Units.Count == 0 ? string.Empty : " of " + string.Join(", ", scope.Units.Select(u => u.GetName())))}; compiles {compiled}");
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

        /// <summary>The controller target PLC_1, a device of the project (the object GetTarget gives for the objects below it): the stand-in S7-1500 with its device description.</summary>
        internal static ICoreObject Controller(ICoreContext context) => LangEditors.NewTarget(context);

        /// <summary>
        /// The target's program blocks folder (as the project makes it with a controller) with the blocks KIND[NUMBER]=NAME,... (without a
        /// number: the next free one) in
        /// its elements; each block's logic is the one the block service's factory makes for it, connected as the framework
        /// connects business logic to a core object.
        /// </summary>
        internal static ICoreObject Blocks(ICoreContext context, ICoreObject target, string blocks)
        {
            ICoreObject folder = context.CreateObject(FolderData.TypeId, target, new CreateParams { ChildRelationId = FolderParentData.Folders });
            var folderAttributes = (ICoreAttributes)folder.GetAttributeSet(typeof(ICoreAttributes));
            folderAttributes.Name = "Program blocks";
            folderAttributes.Subtype = "ProgramBlocksFolder";
            var factory = (IBusinessLogicObjectFactory)Dlc.Load(BlockService);
            foreach (string block in blocks.Split(','))
            {
                Match match = Regex.Match(block, @"^(OB|FB|FC|DB|UDT)(\d*)=(.+)$");
                if (!match.Success)
                {
                    throw new ArgumentException($"a block is KIND[NUMBER]=NAME (KIND: OB, FB, FC, DB or UDT): {block}");
                }
                var kind = (BlockType)Enum.Parse(typeof(BlockType), match.Groups[1].Value);
                ICoreObject coreObject = context.CreateObject(kind == BlockType.DB ? DataBlockData.TypeId : kind == BlockType.UDT ? UserTypeData.TypeId : CodeBlockData.TypeId,
                    folder, new CreateParams { ChildRelationId = FolderData.AggregatedElements });
                ((ICoreAttributes)coreObject.GetAttributeSet(typeof(ICoreAttributes))).Name = match.Groups[3].Value;
                // Its subtype as 009's block factory gives it: its kind, an OB's that of a program cycle OB (as FreeNumber asks).
                ((ICoreAttributes)coreObject.GetAttributeSet(typeof(ICoreAttributes))).Subtype = kind == BlockType.OB ? "OB.ProgramCycle" : match.Groups[1].Value;
                var data = (IGeneralBlockSourceData)coreObject.GetAttributeSet(typeof(IGeneralBlockSourceData));
                data.BlockType = kind;
                data.Number = match.Groups[2].Value.Length > 0 ? int.Parse(match.Groups[2].Value) : FreeNumber(target, kind);
                if (coreObject.GetAttributeSet(typeof(IGeneralDataBlockSourceData)) is IGeneralDataBlockSourceData dataBlock)
                {
                    // A DB of no type block is a global one, as 009's block factory makes it (CreateDatablock: DatablockType.Global).
                    dataBlock.Type = DatablockType.SharedDB;
                }
                int cookie = CoreContext.BusinessLogicCookie(BlockService);
                ((IBusinessLogicConnector)coreObject).SetBusinessLogic(cookie, factory.CreateBusinessLogicObject(coreObject, cookie));
            }
            return folder;
        }

        /// <summary>
        /// The next free number of the kind from 1 on, in the range the controller's description (MDD) gives, as the target's block
        /// factory finds it (as 009's BlockUtilitiesProvider asks it); an OB's in the numbers of its OB type, a program cycle OB's
        /// (the subtype OB.ProgramCycle) as the job gives no other.
        /// </summary>
        static int FreeNumber(ICoreObject target, BlockType kind)
        {
            BlockClass blockClass = kind == BlockType.FB ? BlockClass.FB : kind == BlockType.FC ? BlockClass.FC : kind == BlockType.DB ? BlockClass.DB
                : kind == BlockType.UDT ? BlockClass.UDT : BlockClass.OB;
            return ((IBlockFactorySupport)target.GetTargetInfo().Factory).GetNextFreeBlockNumber(blockClass, 1, kind == BlockType.OB ? "OB.ProgramCycle" : null);
        }

        static string Show(IBrowsable found)
        {
            IIECPLObject block = ((ICoreObject)found).GetIECPLObject();
            return block == null ? $"'{((ICoreObject)found).GetName()}' (no block logic)" : $"'{block.Name}' {block.GetAbsoluteName()} ({block.GetType().Name})";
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

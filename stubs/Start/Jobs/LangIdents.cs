// Jobs of the PLC languages' ident manager (part 021 of the group LangGroup): the ident managers of blocks as the ident
// manager factory DLC ("PlcLanguages.BlockLogic.IdentManager", as the start creates and attaches it) keeps them per block
// and context provider GUID, over the ident container of the block's model instance.
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.XRef.Dlcs;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.Services;
using SPLXRefObjectType = LangGroup::Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription.SPLXRefObjectType;
using LangGroup::Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using LangGroup::Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using LangGroup::Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using LangGroup::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Blocks;
using Start.Entries;

namespace Start.Jobs
{
    static class LangIdents
    {
        /// <summary>The context provider GUID of a block's body idents (035 StringDefs.IdentManagerContextProviderGuids.BodyIdentManager).</summary>
        const string BodyIdents = "256E1960-4E24-4683-B45C-42199F207B31";

        /// <summary>The DLC of 010's block interface factory, which gives a block its interface.</summary>
        const string BlockInterfaceService = "BlockInterface.Factory";

        [Job("ident-managers", "[tags=NAME:ADDRESS:TYPE,...] [KIND[NUMBER]=]BLOCK[:GUID][@IDENT,...]... - makes a controller target (PLC_1, an S7-1500) with a tag table of the tags given (each tags= a table of its own) and the blocks BLOCK of the KIND given (OB, FB, FC, DB or UDT; default FB), each with 009's block logic as block-find makes them and 010's block interface, and asks the ident manager factory DLC (PlcLanguages.BlockLogic.IdentManager) for each block's ident manager under the context provider GUID (default: the body idents' 256E1960-...): the manager of a block without a model instance, then the model instance made and its manager, with the context its provider gives, asked again, a change broker made over it, its registration to read the stored idents and to write (which makes its ident factory; while it is registered, the idents IDENT, NAME[/NETWORK/UID[/ACCESSKIND]], are made by the ident factory, global, local with a leading #, a label with a leading label:, at the cross-reference location given (access kind default CR_NORMALREAD), and read back by their ref id with their display; then the references from the block that the framework's cross-reference collector was handed by 014's data source), the model reset and the manager disposed; a GUID that no context provider serves is refused by the ident manager's context lookup; the target is deleted again at the end")]
        static string IdentManagers(string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: ident-managers [tags=NAME:ADDRESS:TYPE,...] [KIND[NUMBER]=]BLOCK[:GUID][@IDENT,...]...");
            }
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            var factory = (IIdentManagerFactory)Dlc.Load("PlcLanguages.BlockLogic.IdentManager");
            ICoreObject target = LangEditors.NewTarget(context);
            try
            {
                var lines = new List<string>();
                foreach (string arg in args.Where(a => a.StartsWith(TagsPrefix, StringComparison.Ordinal)))
                {
                    MakeTagTable(context, target, arg.Substring(TagsPrefix.Length).Split(','));
                }
                foreach (string arg in args.Where(a => !a.StartsWith(TagsPrefix, StringComparison.Ordinal)))
                {
                    string[] idents = arg.Contains("@") ? arg.Substring(arg.IndexOf('@') + 1).Split(',') : new string[0];
                    string[] fields = arg.Split('@')[0].Split(new[] { ':' }, 2);
                    string guid = fields.Length == 2 ? fields[1] : BodyIdents;
                    ICoreObject block = LangBlocks.Blocks(context, target, fields[0].Contains("=") ? fields[0] : "FB=" + fields[0]).GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>().Single();
                    string name = fields[0].Substring(fields[0].IndexOf('=') + 1);
                    // A code block the program makes has its kind as its subtype (as to-proxies gives a function block its subtype).
                    string kind = fields[0].Contains("=") ? new string(fields[0].TakeWhile(char.IsLetter).ToArray()) : "FB";
                    if (kind == "OB" || kind == "FB" || kind == "FC")
                    {
                        ((ICoreAttributes)block.GetAttributeSet(typeof(ICoreAttributes))).Subtype = kind;
                    }
                    // Its interface, as a block the program makes has one: 010's business logic, connected as to-proxies connects it.
                    int interfaceCookie = CoreContext.BusinessLogicCookie(BlockInterfaceService);
                    ((IBusinessLogicConnector)block).SetBusinessLogic(interfaceCookie, ((IBusinessLogicObjectFactory)Dlc.Load(BlockInterfaceService)).CreateBusinessLogicObject(block, interfaceCookie));
                    try
                    {
                        lines.Add($"{name}: before a model instance: {Show(factory.GetBusinessLogicIdentManager(block, guid))}");
                        factory.CreateIdentManagerModelInstance(block, guid);
                        IIdentManagerExternal manager = factory.GetBusinessLogicIdentManager(block, guid);
                        lines.Add($"{name}: model instance made: {Show(manager)}");
                        lines.Add($"{name}: asked again: {(ReferenceEquals(manager, factory.GetBusinessLogicIdentManager(block, guid)) ? "the same manager" : "another manager")}");
                        IIdentChangeBroker broker = factory.CreateIdentChangeBrokerInstance(manager);
                        lines.Add($"{name}: change broker {broker.GetType().Name} over {(ReferenceEquals(broker.IdentManager, manager) ? "this manager" : "another manager")}");
                        using (manager.Register(IdentManagerRegisterMode.ReadStoredData))
                        {
                            lines.Add($"{name}: registered to read the stored idents: {Show(manager)}, {manager.Count} ident(s) stored");
                        }
                        try
                        {
                            using (manager.Register(IdentManagerRegisterMode.EventingEnabled))
                            {
                                lines.Add($"{name}: registered: {Show(manager)}");
                                foreach (string ident in idents)
                                {
                                    lines.Add($"{name}: ident {ident}: {MakeAndReadBack(manager, ident)}");
                                }
                            }
                            lines.AddRange(References(block).Select(reference => $"{name}: cross-reference {reference}"));
                        }
                        catch (Exception e)
                        {
                            lines.Add($"{name}: registration failed: {e.GetType().Name}: {e.Message}");
                        }
                        factory.ResetIdentManagerModelInstance(block, guid);
                        IIdentManagerExternal reset = factory.GetBusinessLogicIdentManager(block, guid);
                        lines.Add($"{name}: model reset: the old manager {(manager.IsDisposed ? "disposed" : "not disposed")}, {(ReferenceEquals(reset, manager) ? "the same manager" : "a new manager")}: {Show(reset)}");
                        factory.DisposeBusinessLogicIdentManager(block, guid);
                        lines.Add($"{name}: disposed: {(reset.IsDisposed ? "the manager is disposed" : "the manager is not disposed")}");
                    }
                    catch (Exception e)
                    {
                        lines.Add($"{name}: refused: {e.GetType().Name}: {e.Message}");
                    }
                }
                return string.Join(Environment.NewLine, lines);
            }
            finally
            {
                context.DeleteObjects(new[] { target });
            }
        }

        const string TagsPrefix = "tags=";

        /// <summary>
        /// A tag table of the target (made below it, and linked to it as the tables the target's tag system reads) with the
        /// tags NAME:ADDRESS:TYPE, each with its tag business logic as tagtable-fingerprint makes it.
        /// </summary>
        static void MakeTagTable(ICoreContext context, ICoreObject target, string[] tags)
        {
            ICoreObject table = context.CreateObject(TagTableData.TypeId, target, null);
            ((ICoreAttributes)table.GetAttributeSet(typeof(ICoreAttributes))).Name = "Tag table_" + target.GetLinkedObjects(TagTableData.InRelations.InverseTarget).Count;
            target.AddLink(TagTableData.InRelations.InverseTarget, table);
            uint localId = 0;
            foreach (string text in tags)
            {
                string[] f = text.Split(':');
                if (f.Length != 3)
                {
                    throw new ArgumentException($"a tag is NAME:ADDRESS:TYPE: {text}");
                }
                ICoreObject tag = context.CreateObject(EAMTZTagData.TypeId, table, null);
                ((ICoreAttributes)tag.GetAttributeSet(typeof(ICoreAttributes))).Name = f[0];
                ((IBusinessLogicConnector)tag).SetBusinessLogic(CoreContext.BusinessLogicCookie("Siemens.Automation.DomainServices.TagService"),
                    new BLTag(f[0], f[1], new BLDataType(f[2]), ++localId, Accessiblity.None) { CoreObject = tag });
                table.AddLink(TagTableData.Content, tag);
            }
        }

        /// <summary>The ident made by the manager's ident factory (a leading # makes it local), read back by its ref id.</summary>
        static string MakeAndReadBack(IIdentManagerExternal manager, string name)
        {
            try
            {
                string[] fields = name.Split('/');
                CrossRefLocation? location = fields.Length == 1 ? (CrossRefLocation?)null
                    : new CrossRefLocation(fields.Length > 3 ? (CrossRefAccessKind)Enum.Parse(typeof(CrossRefAccessKind), fields[3]) : CrossRefAccessKind.CR_NORMALREAD, 0, null, int.Parse(fields[1]), 0, int.Parse(fields[2]));
                name = fields[0];
                bool local = name.StartsWith("#");
                bool label = name.StartsWith("label:");
                IIdent made = manager.IdentFactory.CreateIdent(location, local ? name.Substring(1) : label ? name.Substring(6) : name, local ? OperandScope.Local : label ? OperandScope.Label : OperandScope.Global);
                if (made == null)
                {
                    return "no ident made";
                }
                IIdent read = manager.Get(made.RefId);
                // A tag's access gives the type and address of the tag it reads.
                string access = read is ISimpleAccess tag ? $", type {tag.Type?.Name} ({tag.BitSize} bit), range {tag.Range} at bit {tag.AbsOffset}" : "";
                return $"ref id {made.RefId}, read back {(ReferenceEquals(read, made) ? "the same ident" : read == null ? "nothing" : "another ident")}: {read?.Name} ({read?.Scope}), display {read?.Display()}{access}";
            }
            catch (Exception e)
            {
                return $"{e.GetType().Name}: {e.Message} (in {e.TargetSite?.DeclaringType?.Name}.{e.TargetSite?.Name})";
            }
        }

        /// <summary>
        /// The references from the block that the framework's cross-reference collector holds (as 014's data source handed
        /// them in when the ident manager's transactions ended): where in the block (network and uid), what is referenced
        /// (its ref id) and how.
        /// </summary>
        static IEnumerable<string> References(ICoreObject block)
        {
            var collector = (XRefDataManagementDlc)Dlc.Load(typeof(XRefDataManagementDlc).FullName);
            foreach (var (source, referenced, info) in collector.References.Where(r => ReferenceEquals(r.Source.GetPrimaryObject(), block)))
            {
                LocationConverter.BinaryToNetIdUId(source.GetLocation(), out int net, out int uid);
                string refId = referenced.GetBindingObject().IsEmpty ? "" : $" ref id {referenced.GetBindingObject().CreateReader().ReadInt32()}";
                yield return $"{(SPLXRefObjectType)source.GetXRefObjectType()} network {net} uid {uid} -> {(SPLXRefObjectType)referenced.GetXRefObjectType()}{refId}: {info.Usage} ({info.Relation})";
            }
        }

        static string Show(IIdentManagerExternal manager)
        {
            return manager == null ? "no manager" : $"{manager.GetType().Name} of '{manager.ExternalContext.ContextObject.GetName()}' (provider {manager.ExternalContext.ContextProviderGuid}, "
                + $"{manager.ExternalContext.ContextType}, block {manager.ExternalContext.ContextObject_IsABlock}), initialized {manager.IsInitialized}";
        }
    }
}

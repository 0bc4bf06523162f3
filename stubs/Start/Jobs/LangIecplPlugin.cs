// Jobs of the IEC plug-in's HMI pieces (part 023): what the plug-in hands the HMI for a PLC tag table. The tag
// service is no part here: the start makes the table and its tags in the object frame's stand-in, each tag with
// the tag service's stand-in tag as its business logic, and the plug-in's wrapper reads them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.IecplPlugin;
using HmiTag = Siemens.Welrator.Hmi.Utah.BT.Database.Interface.TagData;
using HmiTagTable = Siemens.Welrator.Hmi.Utah.BT.Database.Interface.TagTableData;

namespace Start.Jobs
{
    static class LangIecplPlugin
    {
        [Job("hmi-tags", "TABLE NAME:ADDRESS:TYPE:LID[:HMI]... - the tag table TABLE as the IEC plug-in hands it to the HMI (TagTableWrapper.GetTagTable): per tag its names, address, type, local ids and HMI access. LID is the tag's local id (0: none, so no valid type-safe address); HMI holds v (visible), a (accessible), r (read-only)")]
        static string HmiTags(string[] args)
        {
            if (args.Length < 1)
            {
                throw new ArgumentException("usage: hmi-tags TABLE NAME:ADDRESS:TYPE:LID[:HMI]...");
            }
            var context = new CoreContext();
            ICoreObject table = context.CreateObject(Siemens.Automation.DomainModel.TagTableData.TypeId, null, null);
            ((ICoreAttributes)table.GetAttributeSet(typeof(ICoreAttributes))).Name = args[0];
            foreach (string text in args.Skip(1))
            {
                string[] fields = text.Split(':');
                if (fields.Length < 4 || fields.Length > 5 || !uint.TryParse(fields[3], NumberStyles.None, CultureInfo.InvariantCulture, out uint lid))
                {
                    throw new ArgumentException($"a tag is NAME:ADDRESS:TYPE:LID[:HMI]: {text}");
                }
                ICoreObject tagObject = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, table,
                    new CreateParams { ChildRelationId = Siemens.Automation.DomainModel.TagTableData.Children });
                ((ICoreAttributes)tagObject.GetAttributeSet(typeof(ICoreAttributes))).Name = fields[0];
                var tag = new BLTag(fields[0], fields[1], new BLDataType(fields[2]), lid, ParseHmiAccess(fields.Length > 4 ? fields[4] : string.Empty)) { CoreObject = tagObject };
                ((IBusinessLogicConnector)tagObject).SetBusinessLogic("Siemens.Automation.DomainServices.TagService", tag);
            }
            var data = (HmiTagTable)TagTableWrapper.GetTagTable(table);
            string[] leftOut = args.Skip(1).Select(text => text.Split(':')[0]).Except(data.Children.Select(tag => tag.Name)).ToArray();
            var lines = new List<string> { $"table {data.Name}: {data.Children.Count} of {args.Length - 1} tags" + (leftOut.Length > 0 ? $" (left out: {string.Join(", ", leftOut)})" : string.Empty) };
            lines.AddRange(data.Children.Select(Describe));
            return string.Join(Environment.NewLine, lines);
        }

        [Job("hmi-db", "DBNUMBER=NAME [children] - the global data block NAME made under PLC_1 (an S7-1500) with 009's block logic, as the IEC plug-in hands it to the HMI (DataBlockWrapper.GetDataBlock, with its members where children is given): its name, scope, block type and members (the block's structure item is the one its core object serves); a block that is not DB<number>=NAME is refused; the target is deleted again")]
        static string HmiDataBlock(string[] args)
        {
            if (args.Length < 1 || !args[0].StartsWith("DB"))
            {
                throw new ArgumentException("usage: hmi-db DBNUMBER=NAME [children]");
            }
            ICoreContext context = ((ICorePersistence)Entries.Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject controller = LangEditors.NewTarget(context);
            try
            {
                ICoreObject block = SafetyCompare.Interface(LangBlocks.Blocks(context, controller, args[0]).GetLinkedObjects(Siemens.Automation.DomainModel.FolderData.AggregatedElements).Cast<ICoreObject>().Single());
                var data = (Siemens.Welrator.Hmi.Utah.BT.Database.Interface.DataBlockData)DataBlockWrapper.GetDataBlock(block, args.Length > 1 && args[1] == "children");
                var lines = new List<string> { $"{block.GetName()}: record '{data.Name}': scope {data.Scope}, block type {data.BlockType}, generic addressing {data.SupportsGenericAddressing}, {data.Children.Count} member(s)" };
                lines.AddRange(data.Children.Select(tag => $"  {tag.FullName} {tag.TagDataType} {tag.Section}"));
                return string.Join(Environment.NewLine, lines);
            }
            finally
            {
                context.DeleteObjects(new[] { controller });
            }
        }

        static string Describe(HmiTag tag)
        {
            return $"{tag.FullName} {tag.FullNameQuoted} {tag.GenericAddressString} {tag.TagDataType} lid={string.Join(".", tag.Lid ?? new uint[0])}"
                + $" path={string.Join(".", tag.LocalIdentifierPath)} hmi: visible={tag.IsHmiVisible} accessible={tag.IsHmiAccessible} writable={tag.IsHmiWritable}";
        }

        static Accessiblity ParseHmiAccess(string flags)
        {
            Accessiblity access = Accessiblity.None;
            foreach (char flag in flags)
            {
                switch (flag)
                {
                    case 'v': access |= Accessiblity.HmiVisible; break;
                    case 'a': access |= Accessiblity.HmiAccessible; break;
                    case 'r': access |= Accessiblity.HmiReadOnly; break;
                    default: throw new ArgumentException($"unknown HMI access '{flag}': v, a or r");
                }
            }
            return access;
        }
    }
}

using System.Collections.Generic;
using System.IO;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    /// <summary>
    /// A symbol of the export tree: a tag, a data block or a member of one, with the OPC settings it has for
    /// the server's connections, and its members as children.
    /// </summary>
    internal class SymNode : TreeNode
    {
        private readonly CpuNode m_Cpu;
        private readonly StructureItemWrapper m_Item;

        internal SymNode(CpuNode cpu, TreeNode parent, StructureItemWrapper item, ICoreObject rootTagCoreObject, IList<NewOpcTagSettings> settings)
            : base(parent)
        {
            m_Cpu = cpu;
            m_Item = item;
            RootTagCoreObject = rootTagCoreObject;
            Settings = settings ?? new List<NewOpcTagSettings>();
            TreeStr = item.Name;
            if (item.IsOptimized())
            {
                // The type-safe address as the OPC UA symbols write it: 0x10a, the CRC and the low 24 bits of the
                // last LID; CRC and LID stay 0 without a valid address.
                TypeSafeDBTagAddress = new uint[3];
                TypeSafeDBTagAddress[0] = 0x10a;
                if (item.AbsoluteAddress != null && item.AbsoluteAddress.SupportsTypeSafeAddressing && item.AbsoluteAddress.IsValidTypeSafeAddress && item.AbsoluteAddress.TypeSafeAddress != null)
                {
                    var lidPath = item.AbsoluteAddress.TypeSafeAddress.LidPath;
                    TypeSafeDBTagAddress[1] = item.AbsoluteAddress.TypeSafeAddress.CRC;
                    TypeSafeDBTagAddress[2] = lidPath.Count > 0 ? lidPath[lidPath.Count - 1] & 0xffffff : 0;
                }
            }
        }

        /// <summary>The members below the symbol still to be fetched; null for a symbol without members.</summary>
        internal IReadOnlyList<StructureItemWrapper> DBMemberCollection { get; set; }

        /// <summary>The tag or data block the symbol belongs to.</summary>
        internal ICoreObject RootTagCoreObject { get; }

        /// <summary>The symbol's OPC settings, one per connection; none when every symbol is exported.</summary>
        internal IList<NewOpcTagSettings> Settings { get; }

        /// <summary>The address within an optimized block; null for a symbol with a classic (offset) address.</summary>
        internal uint[] TypeSafeDBTagAddress { get; }

        internal override CpuNode CpuNodeObject
        {
            get { return m_Cpu; }
        }

        internal override bool IsTypeSafeDb
        {
            get { return TypeSafeDBTagAddress != null; }
        }

        internal override bool HasContent
        {
            get { return true; }
        }

        /// <summary>The depth of the item below its root (0: the tag or data block itself).</summary>
        internal static byte GetLevelOfStructureItem(StructureItemWrapper tag)
        {
            byte level = 0;
            for (StructureItemWrapper parent = tag.Parent; parent != null; parent = parent.Parent)
            {
                level++;
            }
            return level;
        }

        /// <summary>Adds every member as a child symbol; with <paramref name="recursive"/>, the members of members too.</summary>
        internal void FetchDBMemberTag(bool recursive)
        {
            foreach (StructureItemWrapper member in DBMemberCollection ?? new List<StructureItemWrapper>())
            {
                SymNode child = new SymNode(m_Cpu, this, member, RootTagCoreObject, null);
                ListChild.Add(child);
                if (recursive && (member.IsStruct || member.IsArray))
                {
                    child.DBMemberCollection = member.Children;
                    child.FetchDBMemberTag(true);
                }
            }
        }

        /// <summary>
        /// Adds the members the OPC settings name (found by their common object id) as child symbols with those
        /// settings; with <paramref name="recursive"/>, the named members of members too.
        /// </summary>
        internal void FetchConfiguredMemberTag(IList<ICoreObject> listOfTags, Dictionary<ICoreObject, List<NewOpcTagSettings>> tagSettingsDictionary, bool recursive)
        {
            FetchConfiguredMemberTag(UtilityClass.CreateCOIDSettingsDictionary(RootTagCoreObject, tagSettingsDictionary), recursive);
        }

        private void FetchConfiguredMemberTag(Dictionary<Automation.DomainServices.StructureProvider.IStructureItem, NewOpcTagSettings> coidSettings, bool recursive)
        {
            foreach (StructureItemWrapper member in DBMemberCollection ?? new List<StructureItemWrapper>())
            {
                NewOpcTagSettings settings = UtilityClass.GetDBTagSettings(member, coidSettings);
                SymNode child = new SymNode(m_Cpu, this, member, RootTagCoreObject, settings == null ? null : new List<NewOpcTagSettings> { settings });
                if (recursive && (member.IsStruct || member.IsArray))
                {
                    child.DBMemberCollection = member.Children;
                    child.FetchConfiguredMemberTag(coidSettings, true);
                }
                // A member without settings stays only as the way to named members below it.
                if (settings != null || child.ListChild.Count > 0)
                {
                    ListChild.Add(child);
                }
            }
        }

        /// <summary>The number of settings of the symbol and its children with history data (HDA) switched on.</summary>
        internal int GetHAActivatedCount()
        {
            int count = 0;
            foreach (NewOpcTagSettings settings in Settings)
            {
                if (settings.HdaActivated)
                {
                    count++;
                }
            }
            foreach (SymNode child in ListChild)
            {
                count += child.GetHAActivatedCount();
            }
            return count;
        }

        // Symbol Byte Layout (Guess: the fields the symbol holds, in the order of the OPC UA symbols)
        // TreeStr       C-Arch. str   Name
        // DataType      byte          Operand type id
        // Level         byte          Depth below the tag or data block
        // TypeSafe      byte          1: a type-safe address follows (3 dwords), 0: block number sint32, offset uint32
        // SettingsCount C-Arch. count Per connection: connection index sint32, access rights sint32, visible byte,
        //                             EuLo, EuHi double, HDA byte (deadband, sampling rate double when set)
        // ChildCount    C-Arch. count The child symbol records
        internal override void SerializeSymbolInfo(BinaryWriter binaryWriter, uint version)
        {
            UtilityClass.SerializeCArchiveString(binaryWriter, TreeStr);
            UtilityClass.SerializeCArchiveByte(binaryWriter, m_Item.DataType == null ? (byte)0 : (byte)m_Item.GetOperandType());
            UtilityClass.SerializeCArchiveByte(binaryWriter, GetLevelOfStructureItem(m_Item));
            UtilityClass.SerializeCArchiveByte(binaryWriter, IsTypeSafeDb ? (byte)1 : (byte)0);
            if (IsTypeSafeDb)
            {
                UtilityClass.SerializeCDWordArray(binaryWriter, TypeSafeDBTagAddress);
            }
            else
            {
                UtilityClass.SerializeCArchiveInt32(binaryWriter, m_Item.GetBlockNumber());
                UtilityClass.SerializeCArchiveUInt32(binaryWriter, m_Item.AddressOffset);
            }
            UtilityClass.SerializeCArchiveCount(binaryWriter, Settings.Count);
            foreach (NewOpcTagSettings settings in Settings)
            {
                UtilityClass.SerializeCArchiveInt32(binaryWriter, settings.IndexOfConnection);
                UtilityClass.SerializeCArchiveInt32(binaryWriter, (int)settings.TagAccessRights);
                UtilityClass.SerializeCArchiveByte(binaryWriter, settings.Visible ? (byte)1 : (byte)0);
                binaryWriter.Write(settings.EuLo);
                binaryWriter.Write(settings.EuHi);
                UtilityClass.SerializeCArchiveByte(binaryWriter, settings.HdaActivated ? (byte)1 : (byte)0);
                if (settings.HdaActivated)
                {
                    binaryWriter.Write(settings.HdaDeadband);
                    binaryWriter.Write(settings.HdaSamplingRate);
                }
            }
            UtilityClass.SerializeCArchiveCount(binaryWriter, ListChild.Count);
            foreach (SymNode child in ListChild)
            {
                child.SerializeSymbolInfo(binaryWriter, version);
            }
        }
    }
}

using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    /// <summary>
    /// A CPU of the export tree: the S7 connections the OPC server has to it, its root symbols (tags and data
    /// blocks, <see cref="SymNode"/>) and the types its symbols use (<see cref="PlcTypeExplorer"/>).
    /// </summary>
    internal class CpuNode : TreeNode
    {
        #region Serialization
        // Cpu Node Byte Layout (Guess: laid out like the station record around it)
        // TreeStr       C-Arch. str   Name of the CPU
        // ConCount      C-Arch. count Number of connection names, each a C-Arch. str
        // SymCount      sint32        Number of root symbols, each a symbol record (see SymNode)
        //               C-Arch. count Attributes, unused so far (0)
        internal override void SerializeSymbolInfo(BinaryWriter binaryWriter, uint version)
        {
            UtilityClass.SerializeCArchiveString(binaryWriter, TreeStr);
            UtilityClass.SerializeCArchiveCount(binaryWriter, ConNames.Count);
            foreach (string conName in ConNames)
            {
                UtilityClass.SerializeCArchiveString(binaryWriter, conName);
            }
            UtilityClass.SerializeCArchiveInt32(binaryWriter, ListChild.Count);
            foreach (SymNode symbol in ListChild)
            {
                symbol.SerializeSymbolInfo(binaryWriter, version);
            }
            UtilityClass.SerializeCArchiveCount(binaryWriter, 0);
        }

        /// <summary>
        /// Writes the CPU's name and its type sections; false, writing nothing, for a CPU whose symbols use no type.
        /// </summary>
        internal bool SerializeTypeInfo(BlobCreator creator, uint version)
        {
            if (!HasTypeinfo)
            {
                return false;
            }
            // Guess: laid out like the station's type record: name, then the number of sections and the sections.
            BlobCreator sections = new BlobCreator();
            int sectionCount = TypeExplorer.SerializeTypeInfo(sections, version);
            creator.SerializeByteArrayExt(2, Encoding.UTF8.GetBytes(TreeStr));
            creator.SerializeUShort((ushort)sectionCount);
            creator.SerializeByteArray(sections.ToByteArray());
            return true;
        }
        #endregion

        private const string c_S7ConnectionPoint = "S7ConnectionPoint";
        private const string c_S7OptConnection = "ConnOpcS7OptConnection";

        private readonly IConfigObject m_OpcServer;
        private PlcTypeExplorer m_TypeExplorer;

        internal CpuNode(IConfigObject cpu, IConfigObject opcServer, TreeNode parent)
            : base(parent)
        {
            Cpu = cpu;
            m_OpcServer = opcServer;
            TreeStr = AttributeUtilities.GetName(cpu);
            ConNames = new List<string>();
            foreach (IConfigBase connection in GetConnections())
            {
                ConNames.Add(connection.AttributeAccess.GetAnyAttribute<string>("ConnName", new AttributeAccessCode(), string.Empty));
            }
        }

        internal IConfigObject Cpu { get; }

        /// <summary>The names of the OPC server's S7 connections to the CPU.</summary>
        internal IList<string> ConNames { get; }

        internal override CpuNode CpuNodeObject
        {
            get { return this; }
        }

        internal override bool HasContent
        {
            get { return ListChild.Count > 0; }
        }

        internal bool HasTypeinfo
        {
            get { return TypeExplorer.SerializeTypeInfo(new BlobCreator(), 0, true) > 0; }
        }

        /// <summary>Whether the OPC server reaches the CPU over an optimized S7 connection (that of its first connection).</summary>
        internal bool IsS7Optimized
        {
            get
            {
                foreach (IConfigBase connection in GetConnections())
                {
                    return connection.AttributeAccess.GetAnyAttribute<bool>(c_S7OptConnection, new AttributeAccessCode(), false);
                }
                return false;
            }
        }

        private PlcTypeExplorer TypeExplorer
        {
            get { return m_TypeExplorer ?? (m_TypeExplorer = new PlcTypeExplorer(Cpu.CoreObject)); }
        }

        /// <summary>All tags and data blocks of the CPU as root symbols, with their members.</summary>
        internal void CollectRootTags()
        {
            foreach (object tag in UtilityClass.GetAllTagsForPLC(Cpu.CoreObject, m_OpcServer))
            {
                AddRootSymbol((tag as IBusinessLogicObject)?.CoreObject, null);
            }
            foreach (object dataBlock in UtilityClass.GetAllDataBlocksForPlc(Cpu.CoreObject, m_OpcServer))
            {
                AddRootSymbol((dataBlock as IBusinessLogicObject)?.CoreObject, null);
            }
        }

        /// <summary>The tags and data blocks of the CPU that the OPC server's settings name, with those settings.</summary>
        internal void CollectConfiguredRootTags(IList<ICoreObject> listOfTags, Dictionary<ICoreObject, List<NewOpcTagSettings>> tagSettingsDictionary)
        {
            foreach (ICoreObject tag in listOfTags)
            {
                List<NewOpcTagSettings> settings;
                if (tag.GetParentModule() == Cpu.CoreObject && tagSettingsDictionary != null && tagSettingsDictionary.TryGetValue(tag, out settings))
                {
                    AddRootSymbol(tag, settings);
                }
            }
        }

        private void AddRootSymbol(ICoreObject tag, List<NewOpcTagSettings> settings)
        {
            if (tag == null)
            {
                return;
            }
            StructureItemWrapper item = new StructureItemWrapper(tag);
            if (item.StructureItem == null)
            {
                return;
            }
            SymNode symbol = new SymNode(this, this, item, tag, settings);
            if (item.IsStruct || item.IsArray)
            {
                symbol.DBMemberCollection = item.Children;
            }
            ListChild.Add(symbol);
            TypeExplorer.HandleRootObject(item);
        }

        /// <summary>The number of the CPU's symbols with history data (HDA) switched on for a connection.</summary>
        internal int GetHAActivatedCount()
        {
            int count = 0;
            foreach (SymNode symbol in ListChild)
            {
                count += symbol.GetHAActivatedCount();
            }
            return count;
        }

        /// <summary>Writes the types read from the CPU into a file named after the CPU in the logging folder.</summary>
        internal void DumpDetails(string loggingRoot)
        {
            // Guess: the file name; the logging root ends with a path separator.
            TypeExplorer.DumpDetails(loggingRoot + TreeStr + "_TypeInfo.txt");
        }

        /// <summary>The data block or function block the data block was generated from as master copy; null for none.</summary>
        internal static ICoreObject GetIsGeneratedFromMaster(StructureItemWrapper sItem)
        {
            return sItem.RootCoreObject?.GetLinkedObject("GeneratedFromMaster");
        }

        /// <summary>The block (function block, type) the data block was generated from; null for none.</summary>
        internal static ICoreObject GetIsGeneratedFrom(StructureItemWrapper sItem)
        {
            return sItem.RootCoreObject?.GetLinkedObject("IsGeneratedFrom");
        }

        /// <summary>The OPC server's S7 connections whose remote end is the CPU.</summary>
        private IEnumerable GetConnections()
        {
            var connService = GeneralUtilities.GetConnectionService(m_OpcServer);
            var connectionType = m_OpcServer.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(c_S7ConnectionPoint);
            if (connService == null || connectionType == null)
            {
                yield break;
            }
            foreach (IConfigBase connection in connService.ConnLinkModel.GetConnsFromTarget(m_OpcServer, connectionType))
            {
                IConfigBase remoteTarget = connService.ConnLinkModel.GetRemoteTarget(connection);
                if (remoteTarget != null && remoteTarget.CoreObject == Cpu.CoreObject)
                {
                    yield return connection;
                }
            }
        }
    }
}

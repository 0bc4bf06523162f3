// Stands in for the host framework's block directory of an S7 connection (IOamBlockDirectory): the list of the blocks on
// the stand-in controller (stubs/Devices/Controller.cs), read as a snapshot, filtered by type and number, each block with
// its header (times in the classic format: milliseconds since midnight, 4 bytes, and days since 1984-01-01, 2 bytes,
// big-endian) and extended header (its name, and in PlcType the block type's code of the S7 protocol: OB 0x08, DB 0x0A,
// FC 0x0C, FB 0x0E). Error codes are the stand-in's own: 0 done, 1 no such block, 2 not connected.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Stubs.Devices;

namespace Siemens.Automation.DomainServices
{
    public sealed class ControllerBlockDirectory : IOamBlockDirectory
    {
        /// <summary>The stand-in's error codes.</summary>
        public const int NoSuchBlock = 1, NotConnected = 2;

        static readonly Dictionary<string, OamBlockType> s_Types = new Dictionary<string, OamBlockType> { ["OB"] = OamBlockType.OB, ["FB"] = OamBlockType.FB, ["FC"] = OamBlockType.FC, ["DB"] = OamBlockType.DB };
        static readonly Dictionary<string, ushort> s_Codes = new Dictionary<string, ushort> { ["OB"] = 0x08, ["DB"] = 0x0A, ["FC"] = 0x0C, ["FB"] = 0x0E };

        readonly OnlineConnection m_Connection;
        IList<Controller.Block> m_Snapshot = new Controller.Block[0];

        public ControllerBlockDirectory(OnlineConnection connection)
        {
            m_Connection = connection;
        }

        bool Open => m_Connection.State != OamConnectionState.Closed;

        public int SmartReadSnapshot()
        {
            if (!Open)
            {
                return NotConnected;
            }
            m_Snapshot = m_Connection.Controller.Blocks;
            return 0;
        }

        public IBlockFilterCollection CreateBlockFilterCollection() => new Filters();

        public IOamBlockCollection Filter(IBlockFilterCollection filters, OamFilterFlags flags) =>
            new Blocks(m_Snapshot.Where(b => ((Filters)filters).Count == 0 || ((Filters)filters).Selects(b)).Select(b => new Block(b)));

        public int Read(OamBlockType type, int number, OamBlockLocation location, OamBlockReadFlags flags, ref IOamBlock block)
        {
            if (!Open)
            {
                return NotConnected;
            }
            Controller.Block found = m_Connection.Controller.Find(Kind(type), number);
            if (found == null)
            {
                return NoSuchBlock;
            }
            block = new Block(found);
            return 0;
        }

        public int Delete(OamBlockType type, int number, OamBlockLocation location) =>
            !Open ? NotConnected : m_Connection.Controller.Delete(Kind(type), number) ? 0 : NoSuchBlock;

        public bool IsUpToDate(IOamBlockCollection blocks, bool enableCpuCreatedBlockSearch) =>
            blocks.Cast<Block>().Select(b => b.Source).SequenceEqual(m_Connection.Controller.Blocks.Where(b => blocks.Cast<Block>().Any(r => r.Source.Kind == b.Kind && r.Source.Number == b.Number)));

        public int Update(ref IOamBlockCollection blocks, IBlockFilterCollection filters, OamFilterFlags flags)
        {
            int result = SmartReadSnapshot();
            if (result == 0)
            {
                blocks = Filter(filters, flags);
            }
            return result;
        }

        public bool IsPresent(OamBlockType type, int number, OamBlockLocation location) => m_Connection.Controller.Find(Kind(type), number) != null;

        static string Kind(OamBlockType type) => s_Types.FirstOrDefault(t => t.Value == type).Key;

        /// <summary>The classic time format of a block header.</summary>
        static byte[] ClassicTime(DateTime time)
        {
            var milliseconds = (uint)time.TimeOfDay.TotalMilliseconds;
            var days = (ushort)(time.Date - new DateTime(1984, 1, 1)).TotalDays;
            return new[] { (byte)(milliseconds >> 24), (byte)(milliseconds >> 16), (byte)(milliseconds >> 8), (byte)milliseconds, (byte)(days >> 8), (byte)days };
        }

        sealed class Filters : IBlockFilterCollection
        {
            readonly List<Range> m_Filters = new List<Range>();

            public IBlockFilter CreateFilter(OamBlockType blockType) => new Range(blockType, 0, int.MaxValue);

            public IBlockFilter CreateFilter(OamBlockType blockType, int firstNumber, int lastNumber) => new Range(blockType, firstNumber, lastNumber);

            public void Add(IBlockFilter filter) => m_Filters.Add((Range)filter);

            public int Count => m_Filters.Count;

            public bool Selects(Controller.Block block) => m_Filters.Any(f => Kind(f.Type) == block.Kind && block.Number >= f.First && block.Number <= f.Last);
        }

        sealed class Range : IBlockFilter
        {
            public Range(OamBlockType type, int first, int last)
            {
                Type = type;
                First = first;
                Last = last;
            }

            public OamBlockType Type { get; }

            public int First { get; }

            public int Last { get; }
        }

        sealed class Blocks : List<IOamBlock>, IOamBlockCollection
        {
            public Blocks(IEnumerable<IOamBlock> blocks) : base(blocks)
            {
            }
        }

        /// <summary>A block of the list, with its header and extended header.</summary>
        sealed class Block : IOamBlock, IOamBlockHeader, IOamBlockExtHeader
        {
            public Block(Controller.Block source)
            {
                Source = source;
            }

            public Controller.Block Source { get; }

            public OamBlockType Type => s_Types[Source.Kind];

            public int Number => Source.Number;

            public OamBlockLanguage Language => OamBlockLanguage.Undefined;

            public IOamBlockHeader Header => this;

            public IOamBlockExtHeader ExtHeader => this;

            public byte[] LoadableBinary => Source.Payload;

            public OamBlockLocation Location => OamBlockLocation.Ram;

            public byte[] Timestamp1 => ClassicTime(Source.Timestamp);

            public byte[] Timestamp2 => ClassicTime(Source.Timestamp);

            public int CodeLength => Source.Payload.Length;

            public uint LocalDataLength => 0;

            public int TotalLength => Source.Payload.Length;

            public uint Attribute => 0;

            public string Name => Source.Name;

            public string Family => string.Empty;

            public string Producer => string.Empty;

            public byte Version => 0x10;

            public ushort PlcType => s_Codes[Source.Kind];

            public int CheckSum => Source.Payload.Aggregate(0, (sum, b) => (sum + b) & 0xFFFF);
        }
    }
}

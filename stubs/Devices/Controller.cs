// Stands in for a device: a controller (PLC) on the network, as the online side of the PLC languages (parts 027, 030)
// reaches it through the framework's connection service. It stands at one address, which a setting gives: the
// environment variable START_CONTROLLER_ADDRESS, else this machine's name (the start calls no other machine). It
// answers there and nowhere else. Its device description (MDD) is the plain data file beside it, Controller.mdd (an
// S7-1500 CPU, named at the file's top).
// It holds the blocks loaded to it, in this layout: one entry a block, keyed by its kind and number (a second block of
// the same kind and number replaces the first), each with
//   Kind       the block's kind, as the controller's block list names it (OB, FB, FC, DB);
//   Number     its number (1 ... 65535);
//   Name       its name;
//   Payload    its code (OB, FB, FC) or its data (DB), the bytes the controller runs or keeps;
//   Timestamp  when it was last changed (UTC), as the block's header gives it.
// The block list gives them ordered by kind and number. A job fills the controller; the controller keeps its blocks
// until it is cleared.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Stubs.Devices
{
    public sealed class Controller
    {
        /// <summary>The setting that says at which address the stand-in controller stands.</summary>
        public const string AddressSetting = "START_CONTROLLER_ADDRESS";

        /// <summary>The kinds of block the controller holds.</summary>
        public static readonly string[] Kinds = { "OB", "FB", "FC", "DB" };

        static readonly Controller s_Controller = new Controller();

        static readonly Lazy<IReadOnlyDictionary<string, string>> s_Description = new Lazy<IReadOnlyDictionary<string, string>>(ReadDescription);

        readonly SortedDictionary<Tuple<int, int>, Block> m_Blocks = new SortedDictionary<Tuple<int, int>, Block>();

        /// <summary>The address the controller stands at, as the setting gives it.</summary>
        public static string Address => Environment.GetEnvironmentVariable(AddressSetting) is string address && address.Length > 0 ? address : Environment.MachineName;

        /// <summary>The controller standing at the address; null where none answers there.</summary>
        public static Controller At(string address) => string.Equals(address, Address, StringComparison.OrdinalIgnoreCase) ? s_Controller : null;

        /// <summary>The controller's device description: its properties by name, their values as the data file gives them.</summary>
        public static IReadOnlyDictionary<string, string> Description => s_Description.Value;

        /// <summary>The NAME=VALUE lines of the data file (carried in this assembly); lines starting with # are comments.</summary>
        static IReadOnlyDictionary<string, string> ReadDescription()
        {
            using (Stream stream = typeof(Controller).Assembly.GetManifestResourceStream("Stubs.Devices.Controller.mdd"))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd().Split('\n').Select(line => line.TrimEnd('\r')).Where(line => line.Length > 0 && !line.StartsWith("#", StringComparison.Ordinal))
                    .Select(line => line.Split(new[] { '=' }, 2)).ToDictionary(field => field[0], field => field[1], StringComparer.Ordinal);
            }
        }

        /// <summary>The blocks the controller holds, by kind and number.</summary>
        public IList<Block> Blocks
        {
            get
            {
                lock (m_Blocks)
                {
                    return m_Blocks.Values.ToList();
                }
            }
        }

        /// <summary>Loads a block to the controller, in place of one of the same kind and number.</summary>
        public void Load(Block block)
        {
            if (Array.IndexOf(Kinds, block.Kind) < 0)
            {
                throw new ArgumentException($"the controller holds no block of kind '{block.Kind}' (kinds: {string.Join(", ", Kinds)})");
            }
            if (block.Number < 1 || block.Number > 65535)
            {
                throw new ArgumentException($"block number {block.Number} is out of the controller's range 1 ... 65535");
            }
            lock (m_Blocks)
            {
                m_Blocks[Key(block.Kind, block.Number)] = block;
            }
        }

        /// <summary>The block of the kind and number; null where the controller holds none.</summary>
        public Block Find(string kind, int number)
        {
            lock (m_Blocks)
            {
                return m_Blocks.TryGetValue(Key(kind, number), out Block block) ? block : null;
            }
        }

        /// <summary>Deletes the block of the kind and number; whether the controller held it.</summary>
        public bool Delete(string kind, int number)
        {
            lock (m_Blocks)
            {
                return m_Blocks.Remove(Key(kind, number));
            }
        }

        /// <summary>Deletes all blocks.</summary>
        public void Clear()
        {
            lock (m_Blocks)
            {
                m_Blocks.Clear();
            }
        }

        static Tuple<int, int> Key(string kind, int number) => Tuple.Create(Array.IndexOf(Kinds, kind), number);

        /// <summary>A block the controller holds.</summary>
        public sealed class Block
        {
            public Block(string kind, int number, string name, byte[] payload, DateTime timestamp)
            {
                Kind = kind;
                Number = number;
                Name = name;
                Payload = payload;
                Timestamp = timestamp;
            }

            public string Kind { get; }

            public int Number { get; }

            public string Name { get; }

            public byte[] Payload { get; }

            public DateTime Timestamp { get; }

            public override string ToString() => $"{Kind}{Number} {Name}";
        }
    }
}

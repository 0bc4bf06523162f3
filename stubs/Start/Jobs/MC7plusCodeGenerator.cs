// Jobs of the MC7plus code generator's support (parts 028 and 039, built as one project): the
// factory and what it creates (CRC stream, language level detector, data address encoder,
// optimisation information and its exchangers), the key keeper, and the optimizer from its factory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.PlusOptimizer;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.PlusOptimizer;
using LifeTimes = Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes;

namespace Start.Jobs
{
    static class MC7plusCodeGenerator
    {
        [Job("mc7-factory", "- the objects the code generator's factory creates, by the interface asked for, and the key keeper")]
        static string FactoryObjects(string[] args)
        {
            IFactory factory = new Factory();
            IImmediateLongTable table = factory.CreateImmediateLongTable();
            using (IOptimizationInfo info = factory.CreateOptimizationInfo(1, 0, 0, 0))
            {
                var created = new (string, object)[]
                {
                    ("CreateOptimizationInfo", info), ("CreateCsiVerifier", factory.CreateCsiVerifier()),
                    ("CreateMC7plusBinaryWriter", factory.CreateMC7plusBinaryWriter(new MemoryStream(), table)),
                    ("CreateDataAddressEncoder", factory.CreateDataAddressEncoder()), ("CreateCrcStream", factory.CreateCrcStream(new MemoryStream(), 0)),
                    ("CreateMc7PlusUsedLanguageLevelDetector", factory.CreateMc7PlusUsedLanguageLevelDetector()), ("CreateImmediateLongTable", table),
                    ("CreateMacCalculator", factory.CreateMacCalculator()), ("key keeper", new KeyKeeper())
                };
                return string.Join(Environment.NewLine, created.Select(c => $"{c.Item1}: {c.Item2.GetType().Name}"));
            }
        }

        [Job("mc7-crc", "START HEX - writes the bytes through the factory's CRC stream, continuing the CRC-32 START; prints the bytes passed on and the CRC")]
        static string Crc(string[] args)
        {
            byte[] bytes = args[1].Length % 2 != 0 ? throw new ArgumentException($"'{args[1]}' has an odd number of hex digits") : Enumerable.Range(0, args[1].Length / 2).Select(i => Convert.ToByte(args[1].Substring(2 * i, 2), 16)).ToArray();
            var output = new MemoryStream();
            CrcStream crc = new Factory().CreateCrcStream(output, Convert.ToUInt32(args[0], 16));
            crc.Write(bytes, 0, bytes.Length);
            crc.Flush();
            return $"{output.Length} bytes, CRC {crc.Crc:X8}";
        }

        [Job("mc7-tis", "AREA - the data address encoder for a timer or counter area (COUNTER, TIMER)")]
        static string Tis(string[] args)
        {
            IMC7plusDataAddressEncoder encoder = new Factory().CreateDataAddressEncoder();
            IMC7plusDataAddressEncoder tis = encoder.AsTis((Area)Enum.Parse(typeof(Area), args[0], true));
            return $"{args[0]}: {tis.GetType().Name}, a new encoder: {!ReferenceEquals(tis, encoder)}";
        }

        [Job("mc7-optinfo", "V.V.V.V CALL... - fills an optimisation information of that version through its exchangers and prints it; CALL is "
            + "slot:KIND:LOCATION:N | range:KIND:LOCATION:N:FIRST:LAST | group:FIRST:LAST | sequence:COUNT:FIRST:LAST | endsequence | parallel:COUNT | "
            + "endparallel | tishint:ADDRESS:T:R | tissequence:FIRST:LAST | longjump:ADDRESS | bool:ID | int:ID:VALUE")]
        static string OptInfo(string[] args)
        {
            byte[] v = args[0].Split('.').Select(byte.Parse).ToArray();
            using (IOptimizationInfo info = new Factory().CreateOptimizationInfo(v[0], v[1], v[2], v[3]))
            {
                foreach (string call in args.Skip(1))
                {
                    string[] f = call.Split(':');
                    Func<int, uint> n = i => uint.Parse(f[i]);
                    switch (f[0].ToLowerInvariant())
                    {
                        case "slot": info.GetLifeTimes().Slot(Kind(f[1]), LifeLocation(f[2]), n(3)); break;
                        case "range": info.GetLifeTimes().AddressRange(Kind(f[1]), LifeLocation(f[2]), n(3), n(4), n(5)); break;
                        case "group": info.GetIndependentFragments().Group(n(1), n(2)); break;
                        case "sequence": info.GetIndependentFragments().BeginSequence(n(1), n(2), n(3)); break;
                        case "endsequence": info.GetIndependentFragments().EndSequence(); break;
                        case "parallel": info.GetIndependentFragments().BeginParallel(n(1)); break;
                        case "endparallel": info.GetIndependentFragments().EndParallel(); break;
                        case "tishint": info.GetIndependentFragments().TISHint(n(1), bool.Parse(f[2]), bool.Parse(f[3])); break;
                        case "tissequence": info.GetIndependentFragments().TISSequence(n(1), n(2)); break;
                        case "longjump": info.GetIndependentFragments().LongJump(n(1)); break;
                        case "bool": info.GetSingleAttributes().AddBooleanAttribute(n(1)); break;
                        case "int": info.GetSingleAttributes().AddIntAttribute(n(1), int.Parse(f[2])); break;
                        default: throw new ArgumentException($"unknown call '{call}'");
                    }
                }
                return info.ToString();
            }
        }

        [Job("mc7-optimize", "[NAME=VALUE...] [OPERATOR...] - an optimizer from its factory: sets the properties (e.g. Registers/Slot8=4, "
            + "DBNumberDynRange/Min=1, Instructions/LanguageLevel=3), gives it instructions with these operator codes (0-456) and prints what it hands on")]
        static string Optimize(string[] args)
        {
            var lines = new List<string>();
            IMC7PlusOptimizerFactory factory = new MC7PlusOptimizerFactory();
            using (IMC7PlusOptimizer optimizer = factory.CreateMC7PlusOptimizer())
            {
                int uid = 0;
                foreach (string arg in args)
                {
                    int eq = arg.IndexOf('=');
                    if (eq < 0)
                    {
                        optimizer.GetInputExchanger().BeginInstruction(++uid, (PlusOperator)int.Parse(arg), 0, false, false, false, false, false, false);
                    }
                    else if (!optimizer.SetProperty(arg.Substring(0, eq), arg.Substring(eq + 1)))
                    {
                        lines.Add($"unknown property {arg.Substring(0, eq)}");
                    }
                }
                optimizer.Optimize(new Printer(lines), null);
            }
            return string.Join(Environment.NewLine, lines);
        }

        static LifeTimes.Kind Kind(string text)
        {
            return (LifeTimes.Kind)Enum.Parse(typeof(LifeTimes.Kind), text, true);
        }

        static LifeTimes.Location LifeLocation(string text)
        {
            return (LifeTimes.Location)Enum.Parse(typeof(LifeTimes.Location), text, true);
        }

        /// <summary>The instructions an optimizer hands on, one line each.</summary>
        sealed class Printer : IMC7plusExchange2
        {
            readonly List<string> m_Lines;

            public Printer(List<string> lines)
            {
                m_Lines = lines;
            }

            public void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
            {
                m_Lines.Add($"instruction {uid}: operator {(int)plusOperator}");
            }

            public void AddType(PlusType type) => m_Lines.Add($"  type {type}");
            public void AddDirectNative(int uid, Scope scope, Location location, uint slotNr) => m_Lines.Add($"  native {slotNr}");
            public void AddDirectArea(int uid, Area area, uint offset) => m_Lines.Add($"  area {area} {offset}");
            public void AddDirectDB(int uid, Area area, int dbNr, uint offset) => m_Lines.Add($"  DB {dbNr} {offset}");
            public void AddImmediate(int uid, PlusType type, ulong constant) => m_Lines.Add($"  immediate {constant}");
            public void AddImmediateLong(int uid, PlusType type, byte[] bytes) => m_Lines.Add($"  immediate {BitConverter.ToString(bytes)}");
            public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope, Location slotLocation, uint slotNr) => m_Lines.Add($"  indirect {ptrNr} {slotNr}");
            public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope scope, uint ptrNr, uint offset) => m_Lines.Add($"  indirect {ptrNr} +{offset}");
        }
    }
}

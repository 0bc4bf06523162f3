// The native functions of the code generator's mixed assembly, written from their managed callers:
// memory, the CSI encoder and tag, the optimisation information and its exchangers, the optimizer's
// input list and settings, the language level detector.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.PlusOptimizer;
using ManagedLifeTimes = Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes;

internal partial class Module1
{
    #region Memory

    /// <summary>
    /// Zero-filled native memory; freed by delete.
    /// </summary>
    internal static unsafe void* @new(ulong size)
    {
        byte* p = (byte*)Marshal.AllocHGlobal((IntPtr)(long)Math.Max(size, 1ul));
        for (ulong i = 0; i < size; i++)
        {
            p[i] = 0;
        }
        return p;
    }

    /// <summary>
    /// Blocks of 4096 bytes or more (see AllocateBlock).
    /// </summary>
    internal static unsafe void* ahs(ulong size)
    {
        return @new(size);
    }

    internal static unsafe void delete(void* p)
    {
        if (p != null)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }

    internal static unsafe void delete(void* p, ulong size)
    {
        delete(p);
    }

    /// <summary>
    /// A native object whose first field holds a GC handle to its managed state.
    /// </summary>
    internal static unsafe void* NewNative(ulong size, object state)
    {
        void* p = @new(size);
        *(IntPtr*)p = GCHandle.ToIntPtr(GCHandle.Alloc(state));
        return p;
    }

    internal static unsafe T StateOf<T>(void* p)
    {
        return (T)GCHandle.FromIntPtr(*(IntPtr*)p).Target;
    }

    internal static unsafe void FreeState(void* p)
    {
        if (p != null && *(IntPtr*)p != IntPtr.Zero)
        {
            GCHandle.FromIntPtr(*(IntPtr*)p).Free();
            *(IntPtr*)p = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Frees a byte vector's storage and empties it.
    /// </summary>
    internal static unsafe void ajj(MemoryView* view)
    {
        delete(view->m_First);
        view->m_First = view->m_Last = view->m_End = null;
    }

    /// <summary>
    /// Inserts *_Val before _Where into the byte vector; result points at the inserted byte.
    /// </summary>
    internal static unsafe void ajo(MemoryView* view, PointerHolder* result, OffsetValue _Where, byte* _Val)
    {
        long at = _Where.m_Ptr - view->m_First, size = view->m_Last - view->m_First;
        byte value = *_Val;
        if (view->m_Last == view->m_End)
        {
            long capacity = Math.Max(1, 2 * (view->m_End - view->m_First));
            byte* grown = (byte*)@new((ulong)capacity);
            akq(view->m_First, view->m_Last, grown);
            delete(view->m_First);
            view->m_First = grown;
            view->m_Last = grown + size;
            view->m_End = grown + capacity;
        }
        for (long i = size; i > at; i--)
        {
            view->m_First[i] = view->m_First[i - 1];
        }
        view->m_First[at] = value;
        view->m_Last++;
        result->m_Ptr = view->m_First + at;
    }

    /// <summary>
    /// Copies [_First, _Last) to _Dest and returns the end of the copy.
    /// </summary>
    internal static unsafe byte* akq(byte* _First, byte* _Last, byte* _Dest)
    {
        long count = _Last - _First;
        Buffer.MemoryCopy(_First, _Dest, count, count);
        return _Dest + count;
    }

    internal static unsafe byte* ala(byte* _First, byte* _Last, byte* _Dest)
    {
        return akq(_First, _Last, _Dest);
    }

    /// <summary>
    /// A CRC-32 keeps no resources.
    /// </summary>
    internal static unsafe void atc(CRC32* crc)
    {
    }

    internal static unsafe void __ExceptionPtrDestroy(void* ptr)
    {
        *(long*)ptr = 0;
        *((long*)ptr + 1) = 0;
    }

    #endregion

    #region Data address encoder and language level detector

    /// <summary>
    /// The prefix of a timer or counter address is the area's code.
    /// </summary>
    internal static byte ToTisPrefix(Area area)
    {
        return (byte)area;
    }

    /// <summary>
    /// The language level of each native operator. The native instruction table that assigns them is
    /// not in the tree; an operator it does not name raises no level.
    /// </summary>
    internal static readonly Dictionary<UmPlusOperator, int> OperatorLanguageLevels = new Dictionary<UmPlusOperator, int>();

    /// <summary>
    /// Raises the detector's level to the operator's.
    /// </summary>
    internal static unsafe void BeginNativeInstruction(UmLanguageLevelDetector* detector, UmPlusOperator plusOperator)
    {
        if (OperatorLanguageLevels.TryGetValue(plusOperator, out int level) && level > detector->m_Level)
        {
            detector->m_Level = level;
        }
    }

    #endregion

    #region CSI stream

    /// <summary>
    /// The CSI encoder is native code of the device family's key handling that the tree does not hold;
    /// no stream can be encoded without it.
    /// </summary>
    internal static unsafe CsiEncoderUm* NewCsiEncoder(CsiKeyId publicId, CsiKeyId targetId, int csiMode, byte[] mac, TagUm* tag)
    {
        throw new NotSupportedException("CSI mode " + csiMode + ": the native CSI encoder is not available");
    }

    internal static unsafe void EncodeCsi(CsiEncoderUm* encoder, byte* bytes, uint count, WriteByteDelegate output)
    {
        throw new NotSupportedException("The native CSI encoder is not available");
    }

    internal static unsafe void auf(CsiEncoderUm* encoder)
    {
    }

    internal static unsafe byte* aud(TagUm* tag)
    {
        return tag->m_Mac;
    }

    #endregion

    #region Optimisation information

    /// <summary>
    /// The records of an optimisation information: its version and what its exchangers were given.
    /// </summary>
    internal sealed class OptimizationInfoRecords
    {
        internal byte[] Version;
        internal readonly List<string> Entries = new List<string>();
    }

    internal static unsafe UmOptimizationInfo* NewOptimizationInfo(byte v1, byte v2, byte v3, byte v4)
    {
        var records = new OptimizationInfoRecords { Version = new[] { v1, v2, v3, v4 } };
        UmOptimizationInfo* info = (UmOptimizationInfo*)NewNative(168ul, records);
        info->m_LifeTimes.m_State = GCHandle.ToIntPtr(GCHandle.Alloc(records));
        info->m_IndependentFragments.m_State = GCHandle.ToIntPtr(GCHandle.Alloc(records));
        info->m_SingleAttributes.m_State = GCHandle.ToIntPtr(GCHandle.Alloc(records));
        info->m_ArrayLength.m_State = GCHandle.ToIntPtr(GCHandle.Alloc(records));
        return info;
    }

    internal static unsafe string DescribeOptimizationInfo(UmOptimizationInfo* info)
    {
        OptimizationInfoRecords records = StateOf<OptimizationInfoRecords>(info);
        return string.Join(Environment.NewLine, new[] { "version " + string.Join(".", records.Version) }.Concat(records.Entries));
    }

    /// <summary>
    /// The information as the controller loads it with the block; the controller is the stand-in controller, so in a plain
    /// layout it reads back: the four version bytes, then each record the exchangers were given (as DescribeOptimizationInfo
    /// lists them) as UTF-8 text ending in a line feed.
    /// </summary>
    internal static unsafe void WriteOptimizationInfo(UmOptimizationInfo* info, System.IO.Stream output)
    {
        OptimizationInfoRecords records = StateOf<OptimizationInfoRecords>(info);
        output.Write(records.Version, 0, records.Version.Length);
        foreach (string entry in records.Entries)
        {
            byte[] line = System.Text.Encoding.UTF8.GetBytes(entry + "\n");
            output.Write(line, 0, line.Length);
        }
    }

    /// <summary>
    /// Destroys the information and its exchangers; delete frees the memory.
    /// </summary>
    internal static unsafe void amn(UmOptimizationInfo* info)
    {
        FreeState(&info->m_LifeTimes);
        FreeState(&info->m_IndependentFragments);
        FreeState(&info->m_SingleAttributes);
        FreeState(&info->m_ArrayLength);
        FreeState(info);
    }

    private static unsafe void Record(void* exchanger, string entry)
    {
        StateOf<OptimizationInfoRecords>(exchanger).Entries.Add(entry);
    }

    internal static unsafe void auw(UmIndependentFragmentsExchanger* x, uint firstCodeAddress, uint lastCodeAddress)
    {
        Record(x, $"IndependentFragments.Group {firstCodeAddress}..{lastCodeAddress}");
    }

    internal static unsafe void aux(UmIndependentFragmentsExchanger* x, uint count, uint firstCodeAddress, uint lastCodeAddress)
    {
        Record(x, $"IndependentFragments.BeginSequence {count} {firstCodeAddress}..{lastCodeAddress}");
    }

    internal static unsafe void auy(UmIndependentFragmentsExchanger* x)
    {
        Record(x, "IndependentFragments.EndSequence");
    }

    internal static unsafe void auz(UmIndependentFragmentsExchanger* x, uint count)
    {
        Record(x, $"IndependentFragments.BeginParallel {count}");
    }

    internal static unsafe void ava(UmIndependentFragmentsExchanger* x)
    {
        Record(x, "IndependentFragments.EndParallel");
    }

    internal static unsafe void avb(UmIndependentFragmentsExchanger* x, uint codeAddress, bool t, bool r)
    {
        Record(x, $"IndependentFragments.TISHint {codeAddress} t={t} r={r}");
    }

    internal static unsafe void avc(UmIndependentFragmentsExchanger* x, uint firstCodeAddress, uint lastCodeAddress)
    {
        Record(x, $"IndependentFragments.TISSequence {firstCodeAddress}..{lastCodeAddress}");
    }

    internal static unsafe void avd(UmIndependentFragmentsExchanger* x, uint codeAddress)
    {
        Record(x, $"IndependentFragments.LongJump {codeAddress}");
    }

    internal static unsafe void ArrayElementCount(UmArrayLengthExchanger* x, uint codeAddress, int arrayElements)
    {
        Record(x, $"ArrayLength.ArrayElementCount {codeAddress} {arrayElements}");
    }

    internal static UmLifeTimes.Location alt(ManagedLifeTimes.Location location)
    {
        if (!Enum.IsDefined(typeof(UmLifeTimes.Location), (int)location))
        {
            throw new MC7plusException("Enum value not handled");
        }
        return (UmLifeTimes.Location)location;
    }

    internal static UmLifeTimes.Kind alv(ManagedLifeTimes.Kind kind)
    {
        if (!Enum.IsDefined(typeof(UmLifeTimes.Kind), (int)kind))
        {
            throw new MC7plusException("Enum value not handled");
        }
        return (UmLifeTimes.Kind)kind;
    }

    internal static unsafe void ave(UmLifeTimesExchanger* x, UmLifeTimes.Kind kind, UmLifeTimes.Location location, byte slotNumber)
    {
        Record(x, $"LifeTimes.Slot {kind} {location} {slotNumber}");
    }

    internal static unsafe void avf(UmLifeTimesExchanger* x, UmLifeTimes.Kind kind, UmLifeTimes.Location location, byte slotNumber, uint firstCodeAddress, uint lastCodeAddress)
    {
        Record(x, $"LifeTimes.AddressRange {kind} {location} {slotNumber} {firstCodeAddress}..{lastCodeAddress}");
    }

    internal static unsafe void atw(UmSingleAttributesExchanger* x, uint id)
    {
        Record(x, $"SingleAttributes.Boolean {id}");
    }

    internal static unsafe void atx(UmSingleAttributesExchanger* x, uint id, int value)
    {
        Record(x, $"SingleAttributes.Int {id} = {value}");
    }

    #endregion

    #region Optimizer

    /// <summary>
    /// The optimizer's input: each instruction as the calls that hand it on.
    /// </summary>
    internal static unsafe MC7PlusExchangerINUm* NewExchangerIN()
    {
        MC7PlusExchangerINUm* exchanger = (MC7PlusExchangerINUm*)@new(0x30ul);
        exchanger->m_Instructions.m_State = GCHandle.ToIntPtr(GCHandle.Alloc(new List<Action<IMC7plusExchange2>>()));
        return exchanger;
    }

    internal static unsafe void RecordInstruction(MC7PlusExchangerINUm* exchanger, Action<IMC7plusExchange2> call)
    {
        StateOf<List<Action<IMC7plusExchange2>>>(bjg(exchanger)).Add(call);
    }

    /// <summary>
    /// The exchanger's instruction list; it stays the exchanger's.
    /// </summary>
    internal static unsafe NativeInstructionList* bjg(MC7PlusExchangerINUm* exchanger)
    {
        return &exchanger->m_Instructions;
    }

    /// <summary>
    /// Destroys the exchanger and its list; delete frees the memory.
    /// </summary>
    internal static unsafe void bjf(MC7PlusExchangerINUm* exchanger)
    {
        FreeState(&exchanger->m_Instructions);
    }

    /// <summary>
    /// Releases a list an optimizer run gave out.
    /// </summary>
    internal static unsafe void UMReleaseInstructionList(NativeInstructionList* instructions)
    {
        FreeState(instructions);
        delete(instructions);
    }

    /// <summary>
    /// The settings of a native optimizer.
    /// </summary>
    internal sealed class OptimizerSettings
    {
        internal readonly Dictionary<M_OperandLocation, uint> SlotCounts = new Dictionary<M_OperandLocation, uint>();
        internal uint? Pointer, ReplacedPointerMin, ReplacedPointerMax, DbNumberMin, DbNumberMax;
        internal uint LanguageLevel, Subset;
    }

    /// <summary>
    /// A slot's life time: its location and number and the code addresses it lives in.
    /// </summary>
    internal struct LifeTimeSlot
    {
        internal M_LifeTimesLocation Location;
        internal uint SlotNumber, FirstCodeAddress, LastCodeAddress;
    }

    internal static unsafe MC7PlusOptimizerUm* NewOptimizer()
    {
        MC7PlusOptimizerUm* opti = (MC7PlusOptimizerUm*)NewNative((ulong)sizeof(MC7PlusOptimizerUm), new OptimizerSettings());
        List<LifeTimeSlot>[] lifeTimes = Enumerable.Range(0, 4).Select(i => new List<LifeTimeSlot>()).ToArray();
        opti->m_LifeTimes.m_State = GCHandle.ToIntPtr(GCHandle.Alloc(lifeTimes));
        return opti;
    }

    internal static unsafe void DeleteOptimizer(MC7PlusOptimizerUm* opti)
    {
        FreeState(&opti->m_LifeTimes);
        FreeState(opti);
        delete(opti);
    }

    internal static unsafe OptimizerSettings SettingsOf(MC7PlusOptimizerUm* opti)
    {
        return StateOf<OptimizerSettings>(opti);
    }

    internal static unsafe void bkp(MC7PlusOptimizerUm* opti, M_OperandLocation location, uint count)
    {
        SettingsOf(opti).SlotCounts[location] = count;
    }

    internal static unsafe void bkq(MC7PlusOptimizerUm* opti, uint pointer)
    {
        SettingsOf(opti).Pointer = pointer;
    }

    internal static unsafe void bkr(MC7PlusOptimizerUm* opti, uint max)
    {
        SettingsOf(opti).ReplacedPointerMax = max;
    }

    internal static unsafe void bks(MC7PlusOptimizerUm* opti, uint min)
    {
        SettingsOf(opti).ReplacedPointerMin = min;
    }

    internal static unsafe void bkt(MC7PlusOptimizerUm* opti, uint min, uint max)
    {
        SettingsOf(opti).DbNumberMin = min;
        SettingsOf(opti).DbNumberMax = max;
    }

    internal static unsafe void bkv(MC7PlusOptimizerUm* opti, uint languageLevel, uint subset)
    {
        SettingsOf(opti).LanguageLevel = languageLevel;
        SettingsOf(opti).Subset = subset;
    }

    /// <summary>
    /// Runs the optimizer over the instructions and gives out the resulting list (released by
    /// UMReleaseInstructionList). The native optimisations and their life-time analysis are not in the
    /// tree: the instructions pass unchanged and no life times are found.
    /// </summary>
    internal static unsafe NativeInstructionList* RunOptimizer(MC7PlusOptimizerUm* opti, NativeInstructionList* input, Func<MC7PlusOptimization, bool> allowed)
    {
        var output = new List<Action<IMC7plusExchange2>>(StateOf<List<Action<IMC7plusExchange2>>>(input));
        return (NativeInstructionList*)NewNative((ulong)sizeof(NativeInstructionList), output);
    }

    internal static unsafe void ReplayInstructions(NativeInstructionList* list, IMC7plusExchange2 output)
    {
        foreach (Action<IMC7plusExchange2> call in StateOf<List<Action<IMC7plusExchange2>>>(list))
        {
            call(output);
        }
    }

    /// <summary>
    /// The life times of the optimizer's last run; they stay the optimizer's.
    /// </summary>
    internal static unsafe LifeTimes* OptimizerLifeTimes(MC7PlusOptimizerUm* opti)
    {
        return &opti->m_LifeTimes;
    }

    internal static unsafe List<LifeTimeSlot> bkd(LifeTimes* lifeTimes)
    {
        return StateOf<List<LifeTimeSlot>[]>(lifeTimes)[(int)ManagedLifeTimes.Kind.Global];
    }

    internal static unsafe List<LifeTimeSlot> bke(LifeTimes* lifeTimes)
    {
        return StateOf<List<LifeTimeSlot>[]>(lifeTimes)[(int)ManagedLifeTimes.Kind.InterNet];
    }

    internal static unsafe List<LifeTimeSlot> bkf(LifeTimes* lifeTimes)
    {
        return StateOf<List<LifeTimeSlot>[]>(lifeTimes)[(int)ManagedLifeTimes.Kind.Input];
    }

    internal static unsafe List<LifeTimeSlot> bkg(LifeTimes* lifeTimes)
    {
        return StateOf<List<LifeTimeSlot>[]>(lifeTimes)[(int)ManagedLifeTimes.Kind.Final];
    }

    #endregion
}

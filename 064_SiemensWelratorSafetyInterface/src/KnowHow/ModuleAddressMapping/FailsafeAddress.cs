using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs.Library;

namespace Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping
{
    /// <summary>
    /// A failsafe input/output address (area, byte and bit) with the failsafe block linked to it. A bit address of 8 or
    /// more carries into the byte address (0.32 is 4.0); sums and differences are taken on the absolute bit offset and
    /// keep this address's area, section and block; the comparisons compare the absolute bit offsets.
    /// </summary>
    public class FailsafeAddress : IFailsafeAddress
    {
        public FailsafeAddress(OperandRange range, int byteAdr, int bitAdr, ICoreObject blockDataCore = null)
            : this(range, default(Section), byteAdr, bitAdr, blockDataCore)
        {
        }

        public FailsafeAddress(OperandRange range, Section section, int byteAdr, int bitAdr, ICoreObject blockDataCore = null)
        {
            long absoluteOffset = (long)byteAdr * 8 + bitAdr;
            Range = range;
            Section = section;
            ByteAdr = (int)(absoluteOffset / 8);
            BitAdr = (int)(absoluteOffset % 8);
            BlockDataCore = blockDataCore;
        }

        /// <summary>
        /// The address of a driver's address entry.
        /// </summary>
        public FailsafeAddress(OperandRange range, FCompDriverAddrType driverAddrType, ICoreObject blockDataCore)
            : this(range, driverAddrType.ByteAddr, driverAddrType.BitAddr, blockDataCore)
        {
        }

        /// <summary>
        /// The address a simple access reaches: its area, at its absolute bit offset.
        /// </summary>
        public FailsafeAddress(ISimpleAccess simpleAccess)
            : this(simpleAccess.Range, 0, (int)simpleAccess.AbsOffset)
        {
        }

        /// <summary>
        /// The address an interface access reaches: a block parameter, at its absolute bit offset.
        /// </summary>
        public FailsafeAddress(IInterfaceAccess interfaceAccess)
            : this(OperandRange.Parameter, 0, (int)interfaceAccess.AbsOffset)
        {
        }

        public int BitAdr { get; }

        public int ByteAdr { get; }

        public OperandRange Range { get; }

        public Section Section { get; }

        public ICoreObject BlockDataCore { get; }

        public uint AbsoluteOffset => (uint)(ByteAdr * 8 + BitAdr);

        public bool IsLte(IFailsafeAddress rightOperand) => AbsoluteOffset <= Offset(rightOperand);

        public bool IsLt(IFailsafeAddress rightOperand) => AbsoluteOffset < Offset(rightOperand);

        public bool IsGte(IFailsafeAddress rightOperand) => AbsoluteOffset >= Offset(rightOperand);

        public bool IsGt(IFailsafeAddress rightOperand) => AbsoluteOffset > Offset(rightOperand);

        public bool IsEqu(IFailsafeAddress rightOperand) => Equals(Range, rightOperand?.Range) && AbsoluteOffset == Offset(rightOperand);

        public IFailsafeAddress Add(IFailsafeAddress b) => Add(Offset(b));

        public IFailsafeAddress Add(uint bitLength) => WithOffset((long)AbsoluteOffset + bitLength);

        public IFailsafeAddress Subtract(IFailsafeAddress b) => WithOffset((long)AbsoluteOffset - Offset(b));

        public static FailsafeAddress operator +(FailsafeAddress a, IFailsafeAddress b) => a.WithOffset((long)a.AbsoluteOffset + Offset(b));

        public static bool operator <(FailsafeAddress a, IFailsafeAddress b) => a.IsLt(b);

        public static bool operator >(FailsafeAddress a, IFailsafeAddress b) => a.IsGt(b);

        public static bool operator <=(FailsafeAddress a, IFailsafeAddress b) => a.IsLte(b);

        public static bool operator >=(FailsafeAddress a, IFailsafeAddress b) => a.IsGte(b);

        public override string ToString() => $"{Range} {ByteAdr}.{BitAdr}";

        private static uint Offset(IFailsafeAddress address)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            return address.AbsoluteOffset;
        }

        private FailsafeAddress WithOffset(long absoluteOffset)
        {
            if (absoluteOffset < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(absoluteOffset), absoluteOffset, "An address below 0.0.");
            }

            return new FailsafeAddress(Range, Section, (int)(absoluteOffset / 8), (int)(absoluteOffset % 8), BlockDataCore);
        }
    }
}

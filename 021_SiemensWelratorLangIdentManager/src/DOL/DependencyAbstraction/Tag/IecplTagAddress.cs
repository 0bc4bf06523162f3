/*
 * Holds an immutable operand address made of a range, a width, a byte offset and a bit offset, and
 * converts it to and from a single absolute number. For timer and counter ranges the byte offset
 * holds an index and the bit offset stays zero, so FromAddress and AbsoluteBitAddressOrIndex split
 * and rebuild the number differently by range. Changes produce new instances through WithWidth and
 * TranslateAddress_BasedOnRange. The range can be read as OperandRange or in two mapped enum
 * forms, the second derived from the first by member name.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.SimaticAddressRange;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag
{
    /// <summary>
    /// augmentation of the iecpl: Adds handling of timer and counter.
    /// </summary>
    internal sealed class IecplTagAddress
    {
        /// <summary>
        /// Negative bit offsets are stored as zero, so a caller passing -1 gets bit 0; the byte
        /// offset is stored as given without a check.
        /// </summary>
        public IecplTagAddress(OperandRange range, OperandWidth width, int byteAddress, int bitAddress)
        {
            this.gw = range;
            this.gx = width;
            this.gy = byteAddress;
            this.gz = Math.Max(0, bitAddress); ;
        }

        /// <summary>
        /// Creates an IecplTagAdress from a range and an (absolute) bit address
        /// </summary>
        /// <param name="range">Specify range</param>
        /// <param name="width">Specify width</param>
        /// <param name="absoluteAddress">Absolute bit address</param>
        /// <returns>IecplTagAddress object</returns>
        public static IecplTagAddress FromAddress(OperandRange range, OperandWidth width, uint absoluteAddress)
        {
            // Timers and counters keep the whole number as an index, so 27 gives byte 27, bit 0;
            // other ranges split a bit address, so 27 gives byte 3, bit 3.
            if (range == OperandRange.Counter || range == OperandRange.Timer)
            {
                return new IecplTagAddress(range, width, (int)absoluteAddress, 0);
            }
            else
            {
                return new IecplTagAddress(range, width, (int)(absoluteAddress / 8), (int)(absoluteAddress % 8));
            }
        }

        /// <summary>
        /// Keeps range, byte and bit and replaces only the width, returning a new instance.
        /// </summary>
        public IecplTagAddress WithWidth(OperandWidth newWidth)
        {
            return new IecplTagAddress(this.Range, newWidth, this.ByteAddress, this.BitAddress);
        }

        public SimaticAddressRange SimaticAddressRange
        {
            get
            {
                // Unknown and any range not tested below map to None.
                SimaticAddressRange rangeKind = None;
                if (this.Range == OperandRange.Input)
                {
                    rangeKind = Input;
                }
                else if (this.Range == OperandRange.Output)
                {
                    rangeKind = Output;
                }
                else if (this.Range == OperandRange.Memory)
                {
                    rangeKind = Marker;
                }
                else if (this.Range == OperandRange.Timer)
                {
                    rangeKind = Timer;
                }
                else if (this.Range == OperandRange.Counter)
                {
                    rangeKind = Counter;
                }
                return rangeKind;
            }
        }

        /// <summary>
        /// The same range under the name the ident manager's tag code reads it by (the members
        /// carry the same names).
        /// </summary>
        public WelratorAddressRange WelratorAddressRange
        {
            // Converts by member name through Enum.Parse, which throws ArgumentException if the
            // name produced by SimaticAddressRange has no member in WelratorAddressRange.
            get { return (WelratorAddressRange)Enum.Parse(typeof(WelratorAddressRange), this.SimaticAddressRange.ToString()); }
        }

        public OperandRange Range { get { return this.gw; } }
        public OperandWidth Width { get { return this.gx; } }
        public int ByteAddress { get { return this.gy; } }
        public int BitAddress { get { return this.gz; } }

        /// <summary>
        /// For timer and counter addresses, returns a copy with the width forced to Bit and range,
        /// byte and bit unchanged; any other address is returned as this same instance.
        /// </summary>
        public IecplTagAddress TranslateAddress_BasedOnRange()
        {
            if (IsTimerOrCounterRange)
            {
                var offset = this.ByteAddress;
                var range = this.Range;
                var width = OperandWidth.Bit;
                var bitOffset = this.BitAddress;
                return new IecplTagAddress(range, width, offset, bitOffset);
            }
            return this;
        }

        /// <summary>
        /// AWL additions: Is timer or counter range
        /// </summary>
        public Boolean IsTimerOrCounterRange
        {
            get
            {
                return Range == OperandRange.Timer || Range == OperandRange.Counter;
            }
        }

        /// <summary>
        /// Absolute bit address or index (for timers and counters)
        /// </summary>
        public UInt32 AbsoluteBitAddressOrIndex
        {
            get
            {
                // An index is returned as is; a bit address is rebuilt, so byte 3, bit 3 gives 3 *
                // 8 + 3 = 27, the inverse of FromAddress.
                if (IsTimerOrCounterRange)
                {
                    return (UInt32)ByteAddress;
                }
                else
                {
                    return (UInt32)((ByteAddress * 8) + BitAddress);
                }
            }
        }

        /// <summary>
        /// Width in bits (determined by the width of the range)
        /// </summary>
        public UInt32 BitsizeFromWidth
        {
            get
            {
                // Depends only on Width; the range does not enter the result.
                return this.Width.WidthToBitsize();
            }
        }

        public override string ToString()
        {
            // Prints the enums by name, for example (IecplTagAddress Input, Bit, 3.3).
            return string.Format("(IecplTagAddress {0}, {1}, {2}.{3})", new object[]
            {
                this.Range,
                this.Width,
                this.ByteAddress,
                this.BitAddress
            });
        }

        /// <summary>
        /// Shared instance with Unknown range and width at byte 0, bit 0; its range maps to None in
        /// SimaticAddressRange.
        /// </summary>
        internal static readonly IecplTagAddress Null = new IecplTagAddress(OperandRange.Unknown, OperandWidth.Unknown, 0, 0);

        readonly OperandRange gw;

        readonly OperandWidth gx;

        readonly int gy;

        readonly int gz;
    }
}

/*
 * Reads the F-program time stamp as three 32-bit operands of the F-global DB and turns them into a
 * DateTime. Each word holds two BCD bytes: year and month, day and hour, minute and second.
 * PurifyResults splits each word into its high and low byte and decodes them with FromBcd. It
 * returns DateTime.MinValue when the read did not give exactly three results or when any decoded
 * field is out of range.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    /// <summary>
    /// Reads the time stamp of the F-program (F_PROG_DAT, a DATE_AND_TIME: BCD bytes year, month, day,
    /// hour, minute, second) of the F-global DB as three words.
    /// </summary>
    internal class TimestampOnlineOperand : OnlineOperand<DateTime, int>
    {
        public TimestampOnlineOperand(int blockNumber, ISPS7Connection sps7Connection) : base(sps7Connection)
        {
            // PurifyResults indexes Results in the order these definitions are added, so the three
            // lines must keep this order: year, then day, then minute.
            OperandDefinitions.Add(new OperandDefinition(blockNumber, (uint)OffsetGlobalDb.TimeStampYear, OperandWidth.In32));
            OperandDefinitions.Add(new OperandDefinition(blockNumber, (uint)OffsetGlobalDb.TimeStampDay, OperandWidth.In32));
            OperandDefinitions.Add(new OperandDefinition(blockNumber, (uint)OffsetGlobalDb.TimeStampMinute, OperandWidth.In32));
        }

        protected override DateTime PurifyResults()
        {
            if (Results.Count != 3)
            {
                return DateTime.MinValue;
            }

            // Shifting by 8 picks the high byte, and FromBcd ignores everything above the low
            // byte. A word 0x1514 therefore gives day 15 from 0x15 and hour 14 from the low byte
            // 0x14.
            int year = FromBcd((int)Results[0] >> 8);
            int month = FromBcd((int)Results[0]);
            int day = FromBcd((int)Results[1] >> 8);
            int hour = FromBcd((int)Results[1]);
            int minute = FromBcd((int)Results[2] >> 8);
            int second = FromBcd((int)Results[2]);

            // DATE_AND_TIME counts the years 90..99 as 1990..1999 and 0..89 as 2000..2089.
            year += year >= 90 ? 1900 : 2000;
            // The month is tested before DaysInMonth is called, so DaysInMonth never sees a month
            // outside 1..12 and cannot throw.
            if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month) || hour > 23 || minute > 59 || second > 59)
            {
                return DateTime.MinValue;
            }

            return new DateTime(year, month, day, hour, minute, second);
        }

        /// <summary>
        /// Decodes only the low byte: the high nibble gives tens and the low nibble gives units, so
        /// 0x59 gives 59. A nibble above 9 is not rejected (0x1A gives 20); the range check in
        /// PurifyResults catches only results that fall out of range.
        /// </summary>
        private static int FromBcd(int value)
        {
            return ((value >> 4) & 0x0F) * 10 + (value & 0x0F);
        }
    }
}

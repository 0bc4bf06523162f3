/*
 * Compare returns true only when both collections hold the same strings, duplicates counted, in
 * any order, and at least one online entry is non-empty. For example, {B,A} against {A,B} is true,
 * while {""} against {""} is false. Normalize turns null into an empty string, strips nul
 * characters from both ends, then trims trailing whitespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.OnlineService
{
    public static class SerialNumberUtilities
    {
        public static bool Compare(IEnumerable<string> offlineSerialNumbers, IEnumerable<string> onlineSerialNumbers)
        {
            var sortedOnlineNumbers = onlineSerialNumbers.ToList();

            if (offlineSerialNumbers.OrderBy(t => t).SequenceEqual(sortedOnlineNumbers.OrderBy(t => t)))
            {
                return sortedOnlineNumbers.Any(onlineSerial => !String.IsNullOrEmpty(onlineSerial));
            }
            return false;
        }

        public static IEnumerable<string> Normalize(IEnumerable<string> serialNumbers)
        {
            return serialNumbers.Select(Normalize);
        }

        public static string Normalize(string serialNumber)
        {
            return (serialNumber ?? String.Empty).Trim('\0').TrimEnd();
        }
    }
}

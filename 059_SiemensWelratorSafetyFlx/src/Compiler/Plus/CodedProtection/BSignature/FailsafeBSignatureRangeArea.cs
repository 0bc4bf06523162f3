/*
 * Holds one shared lookup from a range-area key to a pair of short values.
 */
using Siemens.Welrator.Safety.Interface.Attributes;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Flx.Compiler.Plus.CodedProtection.BSignature
{
    [CrcCheck(0x9FFA94FF)]
    public class FailsafeBSignatureRangeArea
    {
        /// <summary>
        /// Keys match case-sensitively, so the indexer throws KeyNotFoundException for "common". In
        /// each array the first value is the smaller, and both stay under the short limit of 32767.
        /// </summary>
        public static readonly Dictionary<string, short[]> Ranges = new Dictionary<string, short[]>
                                                            {
                                                                {"Common", new short[] {1, 31540}},
                                                                {"_14BITA", new short[] {1023, 14743}}
                                                            };
    }
}

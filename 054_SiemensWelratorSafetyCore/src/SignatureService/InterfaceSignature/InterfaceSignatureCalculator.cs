/*
 * Folds a sequence of strings into one CRC32 by encoding each string as ASCII and passing it to
 * Crc32.Calc together with the previous result, starting from 0.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.Core.SignatureService.InterfaceSignature
{
    /// <summary>
    /// The class calculates a CRC32 checksum for a block interface.
    /// </summary>
    public static class InterfaceSignatureCalculator
    {
        public static uint Calculate(IEnumerable<string> interfaceInfo)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();

            // An empty sequence returns the seed 0. Characters outside ASCII encode as '?', so
            // such characters cannot be told apart in the checksum.
            return interfaceInfo.Aggregate(
                (uint)0, (curCheckSum, str) => Crc32.Calc(encoding.GetBytes(str), curCheckSum)
                );
        }
    }
}

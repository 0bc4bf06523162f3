/*
 * Hands out prefixes from one static counter: the first call returns "0_", the next "1_", and so
 * on.
 */
using System;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    static class ControlPrefixCreator
    {
        private static UInt32 counter = 0;
        
        internal static string GetUniqueString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0}_", counter);
            ++counter;
            return builder.ToString();
        }
    }
}

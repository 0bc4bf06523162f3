/*
 * Provides the shared steps for building an overall signature from block entries. Derived
 * calculators call InitializeMember, add one string per block, and then concatenate the sorted
 * entries for hashing. Sorting makes the result independent of the order in which blocks are read.
 */
using System.Collections;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.OverallSignature
{
    internal abstract class OverallSignatureCalculatorBase : ISignatureCalculator
    {
        public abstract uint Calculate(IFObject cpu, bool useCachingIfPossible = true);

        public abstract uint Calculate(IFObject fObject, IFailsafeConnection connection, bool useCachingIfPossible = true);

        /// <summary>
        /// Keys are the entries and the values are placeholder zeros. The list is null until
        /// InitializeMember runs, which must happen before adding or building.
        /// </summary>
        private SortedList OverallSortedList { get; set; }

        protected void InitializeMember()
        {
            OverallSortedList = new SortedList();
        }

        protected void AddStringToSortedList(string oneString)
        {
            // A repeated entry gets a numeric suffix. Adding "FB1/7" three times stores "FB1/7",
            // "FB1/7_0" and "FB1/7_1", so every duplicate still counts toward the signature.
            if (!OverallSortedList.ContainsKey(oneString))
            {
                OverallSortedList.Add(oneString, 0);
            }
            else
            {
                // We have a blockname twice!

                int i = 0;
                string uniqueStringForSortedList;

                do
                {
                    uniqueStringForSortedList = oneString + "_" + i.ToString();
                    i++;
                }
                while (OverallSortedList.ContainsKey(uniqueStringForSortedList));

                OverallSortedList.Add(uniqueStringForSortedList, 0);
            }
        }

        protected string BuildOverAllString()
        {
            string overallString = string.Empty;

            for (int i = 0; i < OverallSortedList.Count; i++)
            {
                // Keys are joined without separators, in the list's sorted order.
                overallString += OverallSortedList.GetKey(i);
            }

            return overallString;
        }

        protected string BuildCrcString(string blockname, uint crc)
        {
            // Example: block "FB1" with CRC 4711 gives "FB1/4711", because {0:d} writes the value
            // in decimal.
            return blockname + "/" + string.Format("{0:d}", crc);
        }
    }
}

/*
 * Keeps named sets of ulong counters, one set per identification string, each indexed by a Names
 * value. Get creates a set the first time a name is asked for and returns that same instance after
 * that. Enumerate pairs each name with every Names value and its count, while Reset and
 * ResetAllPerformanceCounters set counts back to zero without removing the sets.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage {
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using Siemens.Automation.Basics.Collections.Generic;

    internal sealed class IdentManagerPerformanceCounter {
        /// <summary>
        /// Looks up the set first and adds a new one only on a miss, so repeated calls with one
        /// string share a single counter array.
        /// </summary>
        internal static IdentManagerPerformanceCounter Get(string identification) {
            IdentManagerPerformanceCounter result;
            if(s_PerfCounters.TryGetValue(identification, out result)) {
                return result;
            }
            result = new IdentManagerPerformanceCounter();
            s_PerfCounters.Add(identification, result);
            return result;
        }

        private IdentManagerPerformanceCounter() {
            // Has 16 slots, while Names only uses indices 0 to 6.
            this.m_PerformanceCounters = new ulong[16];
        }

        public static IEnumerable<Tuple<string, IEnumerable<Tuple<IdentManagerPerformanceCounter.Names, ulong>>>> Enumerate() {
            foreach(KeyValuePair<string, IdentManagerPerformanceCounter> keyValuePair in s_PerfCounters) {
                yield return new Tuple<string, IEnumerable<Tuple<IdentManagerPerformanceCounter.Names, ulong>>>(keyValuePair.Key, IdentManagerPerformanceCounter.EnumeratePerformanceCountersFor(keyValuePair.Value));
            }
            yield break;
        }

        private static IEnumerable<Tuple<IdentManagerPerformanceCounter.Names, ulong>> EnumeratePerformanceCountersFor(IdentManagerPerformanceCounter pc) {
            // Enum.GetValues returns the values in ascending order, so counters are reported from
            // LoadIdents_FromIdentXmlPart (0) to ConstantValidationPerformed (6).
            Array values = Enum.GetValues(typeof(IdentManagerPerformanceCounter.Names));
            IEnumerator enumerator = values.GetEnumerator();

            while (enumerator.MoveNext()) {
                object boxedName = enumerator.Current;
                // Unboxes to byte, the enum's underlying type, before casting back to Names.
                IdentManagerPerformanceCounter.Names name = (IdentManagerPerformanceCounter.Names)((byte)boxedName);
                yield return new Tuple<IdentManagerPerformanceCounter.Names, ulong>(name, pc.m_PerformanceCounters[(int)name]);
            }
            yield break;
        }

        public void Increment(IdentManagerPerformanceCounter.Names performanceCounterName, ulong by = 1UL) {
            // ulong addition in an unchecked context wraps past ulong.MaxValue instead of
            // throwing.
            this.m_PerformanceCounters[(int)performanceCounterName] += by;
        }

        public void Reset() {
            for(int i = 0; i < this.m_PerformanceCounters.Length; i++) {
                this.m_PerformanceCounters[i] = 0UL;
            }
        }

        public static void ResetAllPerformanceCounters() {
            foreach(KeyValuePair<string, IdentManagerPerformanceCounter> keyValuePair in s_PerfCounters) {
                keyValuePair.Value.Reset();
            }
        }

        internal static bool s_EnableIMPerformanceCounter = false;
        /// <summary>
        /// Shared by every set, keyed by identification string; entries are only ever added.
        /// </summary>
        private static readonly IDictionary<string, IdentManagerPerformanceCounter> s_PerfCounters = (IDictionary<string, IdentManagerPerformanceCounter>) (new PEDictionary<string, IdentManagerPerformanceCounter>());
        private readonly ulong[] m_PerformanceCounters;



        public enum Names : byte {
            LoadIdents_FromIdentXmlPart,
            Flush,
            FlushedParts,
            IsTagValidCalled,
            TagValidationPerformed,
            IsConstantValidCalled,
            ConstantValidationPerformed
        }
    }
}

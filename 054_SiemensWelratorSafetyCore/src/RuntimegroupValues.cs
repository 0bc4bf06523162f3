/*
 * Supplies fixed limits and defaults for runtime groups and their organisation blocks, with some
 * values picked from the CPU's type information each time they are read. Most properties return
 * constants, while others switch on PlcType, Is1500HSystem or IsPlus. The four time-scaling
 * properties derive from TimeUnit. FobCycletimeMin first asks the target's MDD for a CyclicTime
 * attribute and uses per-scope constants only when that attribute is absent. Nothing is cached, so
 * each read reflects the current CPU information.
 */
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core
{
    internal class RuntimegroupValues : IRuntimegroupValues
    {
        /// <summary>
        /// Read by every CPU-dependent property; the constructor does not reject null, so a null
        /// CPU only shows up when such a property is read.
        /// </summary>
        private IFCpu m_FCpu;

        internal RuntimegroupValues(IFCpu fCpu)
        {
            m_FCpu = fCpu;
        }

        public int FobNameMaximumAlternativeSuffix
        {
            get { return 64; }
        }

        public string FobSubtypeDefault
        {
            get { return "OB.CyclicInterrupt"; }
        }

        public int FobNumberDefaultCyclicInterrupt
        {
            get { return 123; }
        }

        public int FobCycleTimeDefault
        {
            get
            {
                return m_FCpu.TypeInformation.Is1500HSystem ? 250000 : 100000;
            }
        }

        public double DefaultMaxCycleTimeFactorForRtg
        {
            get { return 1.2; }
        }

        public double DefaultWarningCycleTimeFactorForRtg
        {
            get { return 1.1; }
        }

        public int HCpuLatchingTimeOffset
        {
            get
            {
                // Uses the same Is1500HSystem test as FobCycleTimeDefault, so both values switch
                // together; non-H systems get an offset of 0.
                return m_FCpu.TypeInformation.Is1500HSystem ? 50000 : 0;
            }
        }

        public int FobCycletimeMin
        {
            get
            {
                OBAttribute obAttribute;

                // A CyclicTime attribute found in the target description takes precedence over the
                // constants below, and its minimum is converted with an int cast.
                if (TryGetObAttributeCyclicTime(out obAttribute))
                {
                    return (int)obAttribute.minmax.minimum;
                }

                // Fallback when the attribute is missing: Elan gives 1000, both Profisafe scopes
                // give 200, and any other scope gets the same -1 the other PlcType switches use.
                switch (m_FCpu.TypeInformation.PlcType)
                {
                    case PlcScope.Elan:
                        return 1000;

                    case PlcScope.Profisafe:
                    case PlcScope.ProfisafePa:
                        return 200;

                    default:
                        return -1;
                }
            }
        }

        public int FobCycletimeMax
        {
            // FobPhaseShiftMax shares this IsPlus test, and its limit of 14999999 is one below
            // this 15000000; both give -1 when IsPlus is false.
            get { return m_FCpu.TypeInformation.IsPlus ? 15000000 : -1; }
        }

        public int FobSynchronousCycletimeMax
        {
            get { return 5000; }
        }

        public int FobSynchronousCycletimeWarn
        {
            get { return 4000; }
        }

        public int FobSynchronousCycleDelaytimeMax
        {
            get { return 4000; }
        }

        public int FobPhaseShiftDefault
        {
            get { return 0; }
        }

        public int FobPhaseShiftMin
        {
            get { return 0; }
        }

        public int FobPhaseShiftMax
        {
            get { return m_FCpu.TypeInformation.IsPlus ? 14999999 : -1; }
        }

        public int RtgNameMaximumLength
        {
            get { return 20; }
        }

        public int FobPriorityMinimum
        {
            get { return 2; }
        }

        public int FobPriorityMaximum
        {
            get { return 24; }
        }

        public int FobPriorityDefault
        {
            get
            {
                // This switch has no default label, so unmatched scopes leave it and reach the
                // return of -1 after it.
                switch (m_FCpu.TypeInformation.PlcType)
                {
                    case PlcScope.Elan:
                        return 9;
                    case PlcScope.Profisafe:
                    case PlcScope.ProfisafePa:
                        return 12;
                }
                return -1;
            }
        }

        public int FobPrioritySynchronousMinimum
        {
            get { return 16; }
        }

        public int FobPrioritySynchronousMaximum
        {
            get { return 26; }
        }

        public int FobPrioritySynchronousDefault
        {
            get { return 20; }
        }

        public TimeUnit TimeUnit
        {
            get
            {
                // Only the two Profisafe scopes use microseconds, and every other scope, Elan
                // included, uses milliseconds; TimeFactor, TimeDigitMaximum, TimeHardMaximum and
                // TimeHardMinimum all follow this value.
                switch (m_FCpu.TypeInformation.PlcType)
                {
                    case PlcScope.Profisafe:
                    case PlcScope.ProfisafePa:
                        return TimeUnit.Microseconds;

                    default:
                        return TimeUnit.Milliseconds;
                }
            }
        }

        public int RtgCycletimeMin
        {
            get
            {
                switch (m_FCpu.TypeInformation.PlcType)
                {
                    case PlcScope.Elan:
                    case PlcScope.Profisafe:
                    case PlcScope.ProfisafePa:
                        return 1000;
                    default:
                        return -1;
                }
            }
        }

        public int RtgCycletimeMax
        {
            get { return 20000000; }
        }

        public int RtgSynchronousCycletimeMax
        {
            get { return 40000; }
        }

        public int TimeFactor
        {
            // The four properties from here on share one test, so they switch together: with
            // Milliseconds they give 1000, 5 digits and ±99999, otherwise 1, 8 digits and
            // ±99999999, each hard limit being the largest value with that many digits.
            get { return TimeUnit.HasFlag(TimeUnit.Milliseconds) ? 1000 : 1; }
        }

        public int TimeDigitMaximum
        {
            get { return TimeUnit.HasFlag(TimeUnit.Milliseconds) ? 5 : 8; }
        }

        public int TimeHardMaximum
        {
            get { return TimeUnit.HasFlag(TimeUnit.Milliseconds) ? 99999 : 99999999; }
        }

        public int TimeHardMinimum
        {
            get { return TimeUnit.HasFlag(TimeUnit.Milliseconds) ? -99999 : -99999999; }
        }

        public int MaximumNumberOfRuntimeGroups
        {
            get { return 2; }
        }

        private bool TryGetObAttributeCyclicTime(out OBAttribute obAttribute)
        {
            string attributeName = "CyclicTime";
            // The false result covers only a missing CyclicTime attribute, because the
            // CyclicInterrupt.Safety entry itself is read through the indexer without a check.
            var obAttributes = IecplUtilities.GetTargetInfo(m_FCpu.ExtractEncapsulatedCoreObject()).MDD.OBTypes["CyclicInterrupt.Safety"].OBAttributes;
            if (obAttributes.Any(t => t.name == attributeName))
            {
                // If several attributes share the name, the first one in the sequence is taken.
                obAttribute = obAttributes.First(t => t.name == attributeName);
                return true;
            }
            // The out parameter is always assigned, and the caller reads it only when the method
            // returns true.
            obAttribute = default(OBAttribute);
            return false;
        }
    }
}

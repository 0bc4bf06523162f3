/*
 * Marks classes and methods with consistency-rule metadata, and a target may carry several
 * instances. Each constructor fills one combination: a rule number alone, a rule number with a
 * section, a context with environments, a rule id with a check level, or a reference id with a
 * precompile level. All the constructors except the context one chain to the single-int
 * constructor, so they always set ConsistencyRule. Any property a constructor does not set keeps
 * its type's default.
 */
using System;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Tia {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    class ConsistencyRuleAttribute : Attribute {
        [UsedImplicitly] public int ConsistencyRule { get; private set; }
        [UsedImplicitly] public int Section { get; private set; }

        [UsedImplicitly]
        public ConsistencyRuleAttribute(int consistencyRule) {
            ConsistencyRule = consistencyRule;
        }

        [UsedImplicitly]
        public ConsistencyRuleAttribute(int classRuleId, int sequenceNumber)
            : this(classRuleId) {
            Section = sequenceNumber;
        }

        [UsedImplicitly] public EddContext Context { get; private set; }
        [UsedImplicitly] public SimaticEnvironments Environments { get; private set; }
        [UsedImplicitly] public CheckLevel Level { get; private set; }
        [UsedImplicitly] public PrecompileLevel Precompile { get; private set; }

        /// <summary>
        /// This constructor does not chain to the int constructor, so ConsistencyRule stays 0 and
        /// only Context and Environments are filled.
        /// </summary>
        [UsedImplicitly]
        public ConsistencyRuleAttribute(EddContext context, SimaticEnvironments environments) {
            Context = context;
            Environments = environments;
        }

        [UsedImplicitly]
        public ConsistencyRuleAttribute(ConsistencyRuleId ruleId, CheckLevel level)
            : this((int)ruleId) {
            Level = level;
        }

        [UsedImplicitly]
        public ConsistencyRuleAttribute(int referenceId, PrecompileLevel level)
            : this(referenceId) {
            Precompile = level;
        }
    }
}

using System;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Tia {
    /// <summary>
    /// Several rules can be attached to the same class or method. Section stays 0 when the
    /// one-argument constructor is used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    class ConsistencyRuleAttribute : Attribute {
        [UsedImplicitly] public int ConsistencyRule { get; private set; }
        [UsedImplicitly] public int Section { get; private set; }

        [UsedImplicitly]
        public ConsistencyRuleAttribute(int consistencyRule) {
            ConsistencyRule = consistencyRule;
        }

        [UsedImplicitly]
        public ConsistencyRuleAttribute(int consistencyRule, int section)
            : this(consistencyRule) {
            Section = section;
        }
    }
}

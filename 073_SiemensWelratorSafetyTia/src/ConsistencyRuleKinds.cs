using System;

namespace Siemens.Welrator.Safety.Tia {
    /// <summary>Editors a consistency rule runs in.</summary>
    [Flags]
    enum EddContext {
        None = 0,
        FCCodeEditor = 1,
        FBCodeEditor = 2
    }

    /// <summary>Environments a consistency rule runs in.</summary>
    [Flags]
    enum SimaticEnvironments {
        None = 0,
        Onboard = 1
    }

    /// <summary>Rules named by kind rather than number.</summary>
    enum ConsistencyRuleId {
        FCommunicationDb,
        FInstanceDb,
        FcPartiallyQualifiedAccess,
        InOutFlipFlop
    }

    /// <summary>How thorough the check that runs a rule is.</summary>
    enum CheckLevel {
        Basic,
        Extended
    }

    /// <summary>Precompile stage a rule runs at.</summary>
    enum PrecompileLevel {
        Min
    }
}

namespace Siemens.Welrator.Safety.Consistency {
    /// <summary>Reference numbers of the consistency checks.</summary>
    static class ConsistencyCheckReferenceId {
        public const int READ_FROM_ARRAY_RULE = 1;
        public const int SEND_S7_RECV_S7_RULE = 2;
    }
}

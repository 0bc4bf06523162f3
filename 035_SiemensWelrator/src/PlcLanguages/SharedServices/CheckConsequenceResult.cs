using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.SharedServices
{
    /// <summary>Checks which consequences an object has for UI repaint or load.</summary>
    [PublicUse]
    [Flags]
    public enum CheckConsequenceResult : long
    {
        /// <summary>No relevant changes.</summary>
        None                    = 0x00,

        /// <summary>PlcUpload or PlcDelta load is necessary.</summary>
        LoadRelevant            = 0x01,

        /// <summary>Block Icon and Block Interface need repaint.</summary>
        BI_UI_Relevant          = 0x02,

        /// <summary>Network Editor UI needs repaint.</summary>
        Net_UI_Relevant         = 0x04,

        // -- compile state signals ----------------------------------------------------------------

        /// <summary>BlockInterfaceCompilerParameters set.</summary>
        BICompileConfiguredType = 0x08,

        /// <summary>BlockInterfaceCompilerParameters set.</summary>
        BICompileStartValueBLOB = 0x10,

        /// <summary>BlockInterfaceCompilerParameters set.</summary>
        BICompileOffsets        = 0x20,

        /// <summary>NetworkCompilerParameters set.</summary>
        NetCompile              = 0x40,

        /// <summary>PatchImmediateLongs done.</summary>
        PatchImmediateLongs     = 0x80,

        /// <summary>PatchCalleeList done.</summary>
        PatchCalleeList         = 0x100,

        /// <summary>AdaptIdents done.</summary>
        AdaptIdents             = 0x200,

        /// <summary>A combination of all states.</summary>
        All                     = 0xFFFFFFFF,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Nothing = 0x100000000,
    }
}

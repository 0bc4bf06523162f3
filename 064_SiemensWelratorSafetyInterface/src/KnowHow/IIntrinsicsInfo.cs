using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public enum SelectorNameEnum
    {
        TRACER, NONE,
        // The names the safety program's know-how (073) gives: a selector not yet named, and the reader's default.
        Undefined, CallGroupA,
        // The name a library element gives its compiler's private selector (050's classic macro collection tests it).
        SelectorTypeOfCompiler,
    };

    public enum SelectorBuildInTypeEnum
    {
        SSCVERSION_DOT_BTF, NONE,
        // The names the safety program's know-how (073) gives: a selector of no build-in type, and the reader's default
        // (the same as NONE).
        NotABuildInType, None = NONE,
    };
    
    public enum SelectorTypeEnum
    {
        BTF, BTFMODE, BSIGNATURE, STATIC, NONE,
        // The types the safety program's know-how (073) gives: a name selector (a new selector's), the DInt (overflow)
        // and UInt formats of a sub-selector, a type not set, and the reader's default.
        Name, DIntOverflowFormat, UIntFormat, NotSet, D09_1,
        // The tracer B-signature types of a point gate that 050's tracer map asks the know-how for (read from the Type
        // of its TracerBSignature): an unconditional and a conditional output, an input.
        POUO, POUC, POINP,
    };

    public enum RelatedGateTypeEnum
    {
        FlexibleRun, Mapped, NONE,
        // The types the safety program's know-how readers (073) give a related gate: a new gate starts as an input,
        // and a related gate without a type attribute connects flexible caller and callee.
        Input, FlexibleCallerCallee,
    };

    /// <summary>
    /// A selector can chain to a further selector through SubSelector, so consumers walk it as a
    /// linked sequence rather than a single value.
    /// </summary>
    public interface ISelector
    {
        SelectorTypeEnum SelectorType { get; }
        SelectorNameEnum SelectorName { get; }
        string SelectorValue { get; }
        SelectorBuildInTypeEnum SelectorBuildInType { get; }
        ISelector SubSelector { get; }
    }

    public interface IRelatedGate
    {
        RelatedGateTypeEnum RelatedGateType { get; }
        string RelatedGateName { get; }
    }

    public interface IIntrinsicInfo
    {
        string GateName { get; }
        string ImplementationName { get; }
        List<string> SafetySystemVersions { get; }
        string VersionGuid { get; }
        List<string> TargetNames { get; }
        List<ISelector> Selectors { get; }
        List<IRelatedGate> RelatedGates { get; }

        /// <summary>
        /// The overflow flag picks which set of selectors is returned.
        /// </summary>
        List<ISelector> GetSelectors(bool overflow);
    }
}

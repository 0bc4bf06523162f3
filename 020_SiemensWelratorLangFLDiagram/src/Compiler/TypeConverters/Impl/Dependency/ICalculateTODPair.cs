using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency
{
    /// <summary>
    /// The calculate todpair, as its users call it: a time-of-day pair used in place of the pair it wraps.
    /// </summary>
    internal interface ICalculateTODPair : ITODPair
    {
    }
}

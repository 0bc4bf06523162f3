/*
 * Selector pairing a version GUID with a private compiler selector, comparable through IEquatable.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface IPropagationMacroSelector : IEquatable<IPropagationMacroSelector>
    {
        string VersionGuid { get; }
        string PrivateCompilerSelector { get; }
    }
}

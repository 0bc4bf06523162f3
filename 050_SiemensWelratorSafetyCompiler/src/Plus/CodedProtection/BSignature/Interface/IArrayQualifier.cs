/*
 * An equatable sequence of ints with a Dimension; IBSignature exposes one.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface
{
    public interface IArrayQualifier : IEnumerable<int>, IEquatable<IArrayQualifier>
    {
        int Dimension { get; }
    }
}

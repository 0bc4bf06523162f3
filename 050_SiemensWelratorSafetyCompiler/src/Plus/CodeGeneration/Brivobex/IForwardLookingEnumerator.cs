/*
 * A disposable, covariant enumerator that also reports through HasElements whether the sequence
 * has any elements.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface IForwardLookingEnumerator<out T> : IDisposable
    {
        bool HasElements { get; }
        bool MoveNext();

        T Current { get; }
    }
}

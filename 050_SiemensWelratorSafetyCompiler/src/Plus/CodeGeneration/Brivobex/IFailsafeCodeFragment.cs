using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// Simple text element.
    /// </summary>
    /// <seealso cref="ICloneable"/>
    internal interface IFailsafeCodeFragment : ICodeItem, ICloneable
    {
        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>The text.</value>
        string Text { get; }
    }
}

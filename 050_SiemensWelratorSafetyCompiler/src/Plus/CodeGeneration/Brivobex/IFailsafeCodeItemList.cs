using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// A list of code elements.
    /// </summary>
    /// <seealso cref="IList{T}"/>
    /// <seealso cref="ICodeItem"/>
    /// <seealso cref="ICloneable"/>
    internal interface IFailsafeCodeItemList : IList<ICodeItem>, ICloneable
    {
        /// <summary>
        /// Deletes all items.
        /// </summary>
        void DeleteAllItems();

        /// <summary>
        /// Appends the code text string.
        /// </summary>
        /// <param name="builder">The string builder.</param>
        void AppendCodeTextString(StringBuilder builder);
    }
}

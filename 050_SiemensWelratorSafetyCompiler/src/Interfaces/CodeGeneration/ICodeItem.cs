/*
 * Declares a cloneable code item that can be marked deleted, rendered as text, carry additional
 * data and feed a macro compiler.
 */
using System;
using System.Text;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration
{
    internal interface ICodeItem: ICloneable
    {
        bool IsDeleted { get; }

        void Delete();

        string ToCodeTextString();

        void AppendCodeTextString(StringBuilder builder);

        IAdditionalData AdditionalData { get; }

        void Compile(IMacroCompiler compiler);
    }
}

/*
 * Declares a disposable calculator mapping F-code blocks of a coded tree to 64-bit compile
 * signatures, with a pre-protect run flag.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.CompileSignature
{
    internal interface ICompileSignatures : IDisposable
    {
        IDictionary<IFCodeBlock, ulong> Calculate(ICodedTree codedTree, bool preProtectRun);
    }
}

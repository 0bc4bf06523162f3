/*
 * Converts a forward-looking enumerator of next-element infos into code items; specialized
 * converters extend this contract.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface INextElementToCodeElement
    {
        IEnumerable<ICodeItem> Convert(IForwardLookingEnumerator<INextElementInfo> elementInfos);
    }
}

/*
 * Per-usage record held in the InstructionUsages dictionary. SetUsageValue fills each property
 * according to the runtime type of the value passed in.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    internal class InstructionUsageValue
    {
        internal IList<TemplateValue> TemplateValues { get; set; }

        internal IInstructionImplementationDetails InstructionImplementationDetails { get; set; }

        internal string PrivateCompilerSelector { get; set; }
    }
}

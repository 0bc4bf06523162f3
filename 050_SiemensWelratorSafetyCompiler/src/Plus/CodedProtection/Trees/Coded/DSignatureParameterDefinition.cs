/*
 * Filters d-signature parameters. With no argument nothing is added to Matches; with one type,
 * only that type passes; with a set of types, a parameter passes if its type is in the set and its
 * HasValue equals the given flag.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class DSignatureParameterDefinition : InstructionParameterDefinitionBase<IDSignatureParameter>
    {
        public DSignatureParameterDefinition() { }

        public DSignatureParameterDefinition(DSignatureType dSignatureType)
        {
            Matches.Add(t => t.DSignatureType == dSignatureType);
        }

        public DSignatureParameterDefinition(IEnumerable<DSignatureType> dSignatureTypesOrConnected, bool hasValue)
        {
            // Materializes the sequence once, so the lambda scans a list instead of re-enumerating
            // a possibly lazy source on every match.
            dSignatureTypesOrConnected = dSignatureTypesOrConnected.ToList();
            Matches.Add(t => dSignatureTypesOrConnected.Any(z => z == t.DSignatureType));
            Matches.Add(t => t.HasValue == hasValue);
        }
    }
}

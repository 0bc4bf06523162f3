/*
 * Constant value holding several integers, each wrapped as a constant qualifier, that reports no
 * B-signatures of its own.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    [DebuggerDisplay("{Siemens.Simatic.Safety.Common.Qualifiers.QualifierIdentifier.DebugConvertDisplay(this)}")]
    internal class MultiToBeIgnoredBSignatureValue : IToBeIgnoredBSignatureValue, IMultiValue
    {
        public MultiToBeIgnoredBSignatureValue(IEnumerable<int> values, IQualifierIdentifierFactory qualifierIdentifierFactory)
        {
            // ToList runs the input once here, so later changes to the source sequence do not
            // alter Qualifier; an empty input gives an empty list.
            Qualifier = values.Select(x => qualifierIdentifierFactory.CreateQualifierForConstant(x)).ToList().AsReadOnly();
        }

        public bool IsConstant => true;

        public IEnumerable<IQualifierIdentifier> Qualifier { get; }

        public IEnumerable<IBSignature> BSignatures => Enumerable.Empty<IBSignature>();
    }
}

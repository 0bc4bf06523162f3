/*
 * Constant value for a single integer, stored as one constant qualifier created at construction,
 * that exposes no B-signatures.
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
    internal class ToBeIgnoredBSignatureValue : IToBeIgnoredBSignatureValue
    {
        private readonly IQualifierIdentifier m_QualifierIdentifier;

        public ToBeIgnoredBSignatureValue(int value, IQualifierIdentifierFactory qualifierIdentifierFactory)
        {
            m_QualifierIdentifier = qualifierIdentifierFactory.CreateQualifierForConstant(value);
        }

        public bool IsConstant => true;

        public IEnumerable<IQualifierIdentifier> Qualifier
        {
            // The iterator yields the same stored qualifier on every enumeration, so Qualifier
            // always has exactly one element.
            get { yield return m_QualifierIdentifier; }
        }

        /// <summary>
        /// Enumerable.Empty gives an empty sequence, so a caller iterating BSignatures gets nothing
        /// for this value.
        /// </summary>
        public IEnumerable<IBSignature> BSignatures => Enumerable.Empty<IBSignature>();

    }

}

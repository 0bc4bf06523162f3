/*
 * Represents a label as an interface value whose only qualifier is built by the factory from the
 * label text, while the plain text is kept unchanged in PlainValue. The two constructors differ
 * only in whether a user pin is attached, and neither one supplies a data member.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    /// <summary>
    /// Resembles a Label node in the syntax tree
    /// </summary>
    internal class LabelValue : InterfaceValueBase, ILabelValue
    {
        /// <summary>
        /// This single qualifier, together with the Label value type and the pin, decides equality
        /// and hashing in the base class.
        /// </summary>
        private readonly IQualifierIdentifier m_QualifierIdentifier;

        public LabelValue(IFUserPin userPin, string value, string plainValue, IQualifierIdentifierFactory qualifierIdentifierFactory)
            :
                base(userPin,
                     InterfaceValueType.Label,
                     false,
                     TypeClass.COUNT) // Ok, because HasDataMember is always false for labels
        {
            PlainValue = plainValue;
            m_QualifierIdentifier = qualifierIdentifierFactory.CreateQualifierForLabel(value);
        }

        public LabelValue(string value, string plainValue, IQualifierIdentifierFactory qualifierIdentifierFactory)
            :
                base(InterfaceValueType.Label,
                     false,
                     TypeClass.COUNT) // Ok, because HasDataMember is always false for labels
        {
            PlainValue = plainValue;
            m_QualifierIdentifier = qualifierIdentifierFactory.CreateQualifierForLabel(value);
        }

        public string PlainValue { get; }
        /// <summary>
        /// Read from the factory-built qualifier rather than straight from either constructor
        /// string.
        /// </summary>
        public string Label => m_QualifierIdentifier.Identifier;

        public override IEnumerable<IQualifierIdentifier> Qualifier
        {
            get
            {
                // A one-element sequence, so the base hash sum is just this qualifier's hash and
                // the error-message path contains no dots.
                yield return m_QualifierIdentifier;
            }
        }
    }
}

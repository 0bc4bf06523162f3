/*
 * Immutable value carrying the qualifier identifiers of a signature correction, built in one of
 * two forms. The one-argument constructor makes a default, constant value whose only qualifier is
 * the constant "0" from the factory. The five-argument constructor makes a non-default,
 * non-constant value whose qualifiers come from a fully qualified identifier built from type, bit
 * offset, grant length and context members.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class BSignatureCorrectionValue : IBSignatureCorrectionValue
    {
        private const string ConstantDefaultValue = "0";

        public BSignatureCorrectionValue(IQualifierIdentifierFactory qualifierIdentifierFactory)
            : this(true, true)
        {
            Qualifier = new List<IQualifierIdentifier>
                        {
                            qualifierIdentifierFactory.CreateQualifierForConstant(ConstantDefaultValue)
                        };
        }

        public BSignatureCorrectionValue(IQualifierIdentifierFactory qualifierIdentifierFactory,
                                         TypeClass type,
                                         uint bitOffset,
                                         uint grantLength,
                                         GctxMembers gctxMembers)
            : this(false, false)
        {
            // ToList materialises the factory's sequence once, so later reads of Qualifier return
            // that list instead of re-running the sequence.
            Qualifier = qualifierIdentifierFactory.CreateFullyQualifiedIdentifier(type, bitOffset, grantLength,
                                                                                  gctxMembers).ToList();
        }

        /// <summary>
        /// Both public constructors chain here with matching arguments, so IsDefault and IsConstant
        /// are always equal on any instance.
        /// </summary>
        private BSignatureCorrectionValue(bool isDefault, bool isConstant)
        {
            IsDefault = isDefault;
            IsConstant = isConstant;
        }

        public bool IsConstant { get; }
        public IEnumerable<IQualifierIdentifier> Qualifier { get; }

        public bool IsDefault { get; }
    }
}

/*
 * Describes the operator of an operation by its type, a macro interface identifier and a flag, and
 * compares by these three values.
 */
using System;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Interface.Flx.Metadata;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    public class Operator : IExpectationVisitable, ICloneable
    {
        void IExpectationVisitable.Accept<TIn, TResult>(IExpectationVistor<TIn, TResult> visitor, TIn data)
        {
            visitor.Visit(this, data);
        }

        /// <summary>
        /// Sums rather than XORs: with an enum whose value is 2, an identifier of 5 and the flag
        /// true, the hash is 2 + 15 + 7 = 24.
        /// </summary>
        public override int GetHashCode()
        {
            return Type.GetHashCode() + 3 * MacroInterfaceIdentifier.GetHashCode() + 7 * TypeClassesAreRelevant.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Operator other))
            {
                return false;
            }

            return other.Type == Type && other.MacroInterfaceIdentifier == MacroInterfaceIdentifier && other.TypeClassesAreRelevant == TypeClassesAreRelevant;
        }

        /// <summary>
        /// All three members are value types, so copying them gives a fully independent copy.
        /// </summary>
        public object Clone()
        {
            return new Operator
            {
                Type = Type,
                MacroInterfaceIdentifier = MacroInterfaceIdentifier,
                TypeClassesAreRelevant = TypeClassesAreRelevant
            };
        }

        [XmlAttribute]
        public OperatorType Type { get; set; }

        [XmlElement]
        public uint MacroInterfaceIdentifier { get; set; }

        [XmlElement]
        public bool TypeClassesAreRelevant { get; set; }
    }
}

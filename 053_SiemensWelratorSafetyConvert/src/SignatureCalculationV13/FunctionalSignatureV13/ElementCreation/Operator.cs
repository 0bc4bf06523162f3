/*
 * Describes the operator of an operation by its type, a macro interface identifier and whether
 * type classes are relevant; equality, hash and Clone all use exactly these three values.
 */
using System;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public class Operator : IExpectationVisitable, ICloneable
    {
        public void Accept<TIn, TResult>(IExpectationVistor<TIn, TResult> visitor, TIn data)
        {
            visitor.Visit(this, data);
        }

        public override int GetHashCode()
        {
            // A weighted sum of the three hashes, so equal operators give equal sums.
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

        /// <summary>
        /// Unlike Type, which is an XML attribute, this value and TypeClassesAreRelevant are read
        /// from child elements.
        /// </summary>
        [XmlElement]
        public uint MacroInterfaceIdentifier { get; set; }

        [XmlElement]
        public bool TypeClassesAreRelevant { get; set; }
    }
}

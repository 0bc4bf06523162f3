/*
 * Describes one operand of an expected operation, serialized as XML: an expression value, a
 * combined-type flag and its parameters. Equality compares all three, with the parameters in
 * order. Clone deep-copies the parameters, so a cloned template can be changed on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public class Operand : IExpectationVisitable, ICloneable
    {
        public void Accept<TIn, TResult>(IExpectationVistor<TIn, TResult> visitor, TIn data)
        {
            visitor.Visit(this, data);
        }

        public override int GetHashCode()
        {
            // Parameters are combined with XOR, so their order does not change the hash; that
            // stays consistent with Equals, which needs the same parameters in the same order.
            return Value.GetHashCode() * 10333 ^
                   IsCombinedType.GetHashCode() * 10337 ^
                   Parameter.Aggregate(0, (i, p) => i ^ p.GetHashCode() * 10333);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Operand other))
            {
                return false;
            }

            return other.Value == Value && other.IsCombinedType == IsCombinedType && ParametersEquals(other.Parameter);
        }

        private bool ParametersEquals(List<Parameter> otherParameters)
        {
            if (otherParameters.Count != Parameter.Count)
            {
                return false;
            }

            for (int i = 0; i < otherParameters.Count; i++)
            {
                if (!Parameter[i].Equals(otherParameters[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public object Clone()
        {
            return new Operand
            {
                Value = Value,
                IsCombinedType = IsCombinedType,
                Parameter = Parameter.Select(t => (Parameter)t.Clone()).ToList()
            };
        }

        [XmlElement(Type = typeof(Parameter))]
        public List<Parameter> Parameter { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        [XmlAttribute]
        public bool IsCombinedType { get; set; }

        public Operand()
        {
            // A fresh operand has an empty list, which Equals, GetHashCode and Clone rely on.
            Parameter = new List<Parameter>();
        }
    }
}

/*
 * Describes an operation of an expected template, serialized as XML: an optional name, an operator
 * and its operands in order. Equality compares name, operator and operands position by position.
 * Clone deep-copies the operator and every operand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public class Operation : GroupChild, IExpectationVisitable, ICloneable
    {
        public override void Accept<TIn, TResult>(IExpectationVistor<TIn, TResult> visitor, TIn data)
        {
            visitor.Visit(this, data);
        }

        public override int GetHashCode()
        {
            // A null or empty name adds the constant 3; the operand hashes are XORed, so their
            // order does not change the hash, though Equals needs the same order.
            return
                (string.IsNullOrEmpty(Name) ? 3 : Name.GetHashCode() * 13799) ^
                Operator.GetHashCode() * 13829 ^
                Operands.Aggregate(0, (i, o) => i ^ o.GetHashCode() * 14009);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Operation other))
            {
                return false;
            }

            return other.Name == Name && other.Operator.Equals(Operator) && OperandEquals(other.Operands);
        }

        private bool OperandEquals(List<Operand> otherOperands)
        {
            if (otherOperands.Count != Operands.Count)
            {
                return false;
            }

            for (int i = 0; i < otherOperands.Count; i++)
            {
                if (!otherOperands[i].Equals(Operands[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public object Clone()
        {
            return new Operation
            {
                Name = Name,
                Operands = Operands.Select(t => (Operand)t.Clone()).ToList(),
                Operator = (Operator)Operator.Clone()
            };
        }

        [XmlElement]
        public Operator Operator { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        public Operation()
        {
            // Operands starts empty so that Equals, GetHashCode and Clone can walk it on an
            // operation built in code.
            Operands = new List<Operand>();
        }

        /// <summary>
        /// Written as an Operands element wrapping one element per operand.
        /// </summary>
        [XmlArrayItem(IsNullable = false)]
        public List<Operand> Operands { get; set; }
    }
}

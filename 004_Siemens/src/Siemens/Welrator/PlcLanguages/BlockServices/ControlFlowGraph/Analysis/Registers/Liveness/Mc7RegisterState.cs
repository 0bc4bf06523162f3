/*
 * Pairs the registers an instruction or block reads (Use) with those it writes (Def), as a value
 * type whose equality, hash code and operators all rest on comparing both sets.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Liveness
{
    internal struct Mc7RegisterState : IEquatable<Mc7RegisterState>
    {
        public Mc7RegisterSet Use { get; set; }
        public Mc7RegisterSet Def { get; set; }

        public bool Equals(Mc7RegisterState other)
        {
            return Use == other.Use &&
                   Def == other.Def;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Only a boxed Mc7RegisterState can be equal; any other type returns false rather than
            // being converted.
            if (obj.GetType() != typeof(Mc7RegisterState))
            {
                return false;
            }

            return Equals((Mc7RegisterState)obj);
        }

        public override int GetHashCode()
        {
            // Multiplying Use's hash by 397 before the XOR keeps swapped pairs, Use A with Def B
            // against Use B with Def A, from usually hashing alike.
            return Use.GetHashCode() * 397 ^ Def.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("Use: '{0}', Def: '{1}'", Use, Def);
        }

        /// <summary>
        /// Both operators route through Equals, so every equality check on this struct gives the
        /// same answer.
        /// </summary>
        public static bool operator ==(Mc7RegisterState left, Mc7RegisterState right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Mc7RegisterState left, Mc7RegisterState right)
        {
            return !left.Equals(right);
        }
    }
}

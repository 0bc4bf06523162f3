/*
 * Wraps a seeded System.Random, so equal seeds produce equal value sequences.
 */
using System;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache
{
    internal class RandomBSignatureGenerator : IBSignatureGenerator
    {
        private readonly Random m_Random;
        public RandomBSignatureGenerator(int seed)
        {
            m_Random = new Random(seed);
        }

        public short GetValue(short maximum)
        {
            // The result lies in [0, maximum). A maximum of 0 returns 0.
            return (short) m_Random.Next(0, maximum);
        }
    }
}

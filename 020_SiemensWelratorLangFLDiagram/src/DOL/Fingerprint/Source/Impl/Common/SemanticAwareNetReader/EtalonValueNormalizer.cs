using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader
{
    /// <summary>
    /// Maps known spellings of a value to one canonical (etalon) form; other values pass unchanged.
    /// </summary>
    internal class EtalonValueNormalizer<T>
    {
        private readonly IDictionary<T, T> m_InputToEtalon;

        private EtalonValueNormalizer(IDictionary<T, T> inputToEtalon)
        {
            m_InputToEtalon = inputToEtalon;
        }

        /// <summary>
        /// Each input value maps to the etalon value at the same index; only exactly equal values match.
        /// </summary>
        public static EtalonValueNormalizer<T> CreateExactMatchingNormalizer(T[] etalonValues, T[] inputValues)
        {
            if (etalonValues == null)
            {
                throw new ArgumentNullException(nameof(etalonValues));
            }
            if (inputValues == null)
            {
                throw new ArgumentNullException(nameof(inputValues));
            }
            if (etalonValues.Length != inputValues.Length)
            {
                throw new ArgumentException("Every input value needs its etalon value.", nameof(inputValues));
            }

            var inputToEtalon = new Dictionary<T, T>();
            for (int i = 0; i < inputValues.Length; i++)
            {
                inputToEtalon[inputValues[i]] = etalonValues[i];
            }
            return new EtalonValueNormalizer<T>(inputToEtalon);
        }

        public T Normalize(T value)
        {
            return value != null && m_InputToEtalon.TryGetValue(value, out var etalon) ? etalon : value;
        }
    }
}

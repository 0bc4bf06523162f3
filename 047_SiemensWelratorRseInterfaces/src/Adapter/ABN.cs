/*
 * Holds the GSD id and the A, B and N values of an interface sub slot as a value type that
 * compares by all four. Equality runs through one path: the typed Equals and both operators call
 * Object.Equals, which boxes the structs and reaches the Equals(object) override. The fields are
 * set only by the constructor or by Init.
 */
using System;

#pragma warning disable CS1591

namespace Siemens.Welrator.Rse.Interfaces.Adapter
{
    /// <summary>
    /// This structure contains the sub slot parameter values of an interface sub slot as they
    /// are to be saved in the GSD file. The keys A, B and N are the important generic infernce parameters.
    /// </summary>
    public struct ABN : IEquatable<ABN>
    {
        private int m_iGSDID;
        private int m_iA;
        private int m_iB;
        private int m_iN;

        public ABN(int iGSDID, int iA, int iB, int iN)
        {
            m_iGSDID = iGSDID;
            m_iA = iA;
            m_iB = iB;
            m_iN = iN;
        }

        /// <summary>
        /// True only for a boxed ABN whose four values all match; null or any other type gives
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool bRes = false;
            if (obj is ABN)
            {
                ABN abn = (ABN)obj;
                if (abn.iGSDID == this.iGSDID &&
                    abn.iA == this.iA &&
                    abn.iB == this.iB &&
                    abn.iN == this.iN)
                {
                    bRes = true;
                }
            }
            int hashCode = GetHashCode();
            return bRes;
        }

        public bool Equals(ABN other)
        {
            return Object.Equals(this, other);
        }

        public override int GetHashCode()
        {
            // Example: (1,2,3,4) gives 1 + 14 + 33 + 52 = 100. Both (7,0,0,0) and (0,1,0,0) give
            // 7, so an equal hash does not mean equal values.
            return this.iGSDID + this.iA * 7 + this.iB * 11 + this.iN * 13;
        }

        public static bool operator ==(ABN a, ABN b)
        {
            return Object.Equals(a, b);
        }

        public static bool operator !=(ABN a, ABN b)
        {
            return !Object.Equals(a, b);
        }

        /// <summary>
        /// Sets every value to -1, so the result differs from default(ABN), whose fields are all
        /// zero.
        /// </summary>
        public void Init()
        {
            this.m_iGSDID = -1;
            this.m_iA = -1;
            this.m_iB = -1;
            this.m_iN = -1;
        }

        public int iGSDID
        {
            get
            {
                return m_iGSDID;
            }
        }

        public int iA
        {
            get
            {
                return m_iA;
            }
        }

        public int iB
        {
            get
            {
                return m_iB;
            }
        }

        public int iN
        {
            get
            {
                return m_iN;
            }
        }
    }
}

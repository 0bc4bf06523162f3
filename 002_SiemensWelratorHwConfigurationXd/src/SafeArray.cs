/*
 * Fixed-size array indexed by uint. Reads outside the bounds throw from the underlying array,
 * while writes past the last element are silently ignored.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic
{
    public class SafeArray<T>
    {
        public SafeArray(uint size)
        {
            this.m_Array = new T[size];
        }

        public virtual T this[uint ix]
        {
            get
            {
                return this.m_Array[(int)ix];
            }
            set
            {
                if (ix <= this.m_Array.GetUpperBound(0))
                    this.m_Array[(int)ix] = value;
            }
        }

        private T[] m_Array;
    }
}

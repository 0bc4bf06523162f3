namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

    /// <summary>
    /// The table of long immediate values that a binary writer fills. A value equal to one added
    /// since the search point, at an offset of its alignment, is not added twice.
    /// </summary>
    internal class ImmediateLongTable : IImmediateLongTable
    {
        private readonly List<byte> m_Data = new List<byte>();
        private int m_SearchPoint;

        public uint Add(byte[] arr, byte alignment)
        {
            int step = alignment == 0 ? 1 : alignment;
            int first = (m_SearchPoint + step - 1) / step * step;
            for (int offset = first; offset + arr.Length <= m_Data.Count; offset += step)
            {
                if (StandsAt(arr, offset))
                {
                    return (uint)offset;
                }
            }
            while (m_Data.Count % step != 0)
            {
                m_Data.Add(0);
            }
            uint result = (uint)m_Data.Count;
            m_Data.AddRange(arr);
            return result;
        }

        public void SetSearchPoint()
        {
            m_SearchPoint = m_Data.Count;
        }

        public void Write(System.IO.Stream output)
        {
            output.Write(m_Data.ToArray(), 0, m_Data.Count);
        }

        private bool StandsAt(byte[] arr, int offset)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                if (m_Data[offset + i] != arr[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}

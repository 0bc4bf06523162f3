namespace Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId
{
    /// <summary>
    /// One 16-bit half of a runtime id (RID), read as a whole or by its two bytes.
    /// </summary>
    public struct RIdWord
    {
        private readonly ushort m_Value;

        public RIdWord(ushort value)
        {
            m_Value = value;
        }

        public byte High => (byte)(m_Value >> 8);

        public byte Low => (byte)(m_Value & 0xFF);

        public static implicit operator ushort(RIdWord word)
        {
            return word.m_Value;
        }

        public override string ToString()
        {
            return m_Value.ToString("X4");
        }
    }
}

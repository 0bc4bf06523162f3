namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.OptimizationInfo
{
    using LifeTimes;
    using IndependentFragments;
    using SingleAttributes;
    using ArrayLength;

    // The rest of OptimizationInfo: it creates its native object, whose exchangers its own exchangers
    // forward to, and tells what they were given.
    unsafe internal partial class OptimizationInfo
    {
        public OptimizationInfo(byte v1, byte v2, byte v3, byte v4)
        {
            m_Impl = Module1.NewOptimizationInfo(v1, v2, v3, v4);
            m_LiTi = new LifeTimesExchanger(&m_Impl->m_LifeTimes);
            m_Inde = new IndependentFragmentsExchanger(&m_Impl->m_IndependentFragments);
            m_SiAttr = new SingleAttributesExchanger(&m_Impl->m_SingleAttributes);
            m_ArrayLength = new ArrayLengthExchanger(&m_Impl->m_ArrayLength);
        }

        /// <summary>
        /// The version and, line by line, what the exchangers were given.
        /// </summary>
        public override string ToString()
        {
            return Module1.DescribeOptimizationInfo(m_Impl);
        }

        public virtual void Write(System.IO.Stream output)
        {
            Module1.WriteOptimizationInfo(m_Impl, output);
        }
    }
}

using System;
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Class provides IWMSizes functionality.
    /// </summary>
    internal class WMSizes : IWMSizes
    {
        /// <summary>
        /// Layout: indices 0 to 3 hold download code, delete code, download data and delete data;
        /// indices 4 to 7 repeat that order for low latency memory when it is allowed.
        /// </summary>
        private readonly UInt32[] m_WMSizes;
        private readonly Boolean m_LowLatencyWorkingMemoryAllowed;

        /// <summary>
        /// Constructor to initialize the working memory sizes array.
        /// </summary>
        public WMSizes(Boolean lowLatencyWorkingMemoryAllowed)
        {
            m_LowLatencyWorkingMemoryAllowed = lowLatencyWorkingMemoryAllowed;

            // Only four slots exist without low latency support, so every add method rejects low
            // latency sizes before indexing, or offset 4 would run past the array.
            var workingMemorySizesCount = m_LowLatencyWorkingMemoryAllowed ? 8 : 4;
            
            m_WMSizes = new UInt32[workingMemorySizesCount];
        }

        /// <summary>
        /// Returns the working memory sizes array.
        /// </summary>
        /// <returns>Array containing the working memory sizes.</returns>
        public UInt32[] Get()
        {
            // The live array is returned, so callers see later additions and can change the
            // totals.
            return m_WMSizes;
        }

        /// <summary>
        /// Function to add download code working memory size to working memory sizes array.
        /// </summary>
        /// <param name="wm">working memory size</param>
        public void AddDownloadCodeWMSizeToArray(WorkMemorySize wm)
        {
            if (wm.IsLowLatencyMemory && !m_LowLatencyWorkingMemoryAllowed)
            {
                // Low latency sizes are refused here so they are never folded into the normal
                // memory totals.
                throw new NotSupportedException("Low latency block not allowed on a PLC without low latency support");
            }

            var lowLatencyOffset = wm.IsLowLatencyMemory ? 4 : 0;
            // Sizes are summed in UInt32 without a checked context, so a total above
            // UInt32.MaxValue wraps around.
            m_WMSizes[lowLatencyOffset + 0] += wm.BlockWorkMemorySize;
        }

        /// <summary>
        /// Function to add download data working memory size to working memory sizes array.
        /// </summary>
        /// <param name="wm">working memory size</param>
        public void AddDownloadDataWMSizeToArray(WorkMemorySize wm)
        {
            if (wm.IsLowLatencyMemory && !m_LowLatencyWorkingMemoryAllowed)
            {
                throw new NotSupportedException("Low latency block not allowed on a PLC without low latency support");
            }

            var lowLatencyOffset = wm.IsLowLatencyMemory ? 4 : 0;
            m_WMSizes[lowLatencyOffset + 2] += wm.BlockWorkMemorySize;
        }

        /// <summary>
        /// Function to add delete code working memory size to working memory sizes array.
        /// </summary>
        /// <param name="wm">working memory size</param>
        public void AddDeleteCodeWMSizeToArray(WorkMemorySize wm)
        {
            if (wm.IsLowLatencyMemory && !m_LowLatencyWorkingMemoryAllowed)
            {
                throw new NotSupportedException("Low latency block not allowed on a PLC without low latency support");
            }

            var lowLatencyOffset = wm.IsLowLatencyMemory ? 4 : 0;
            m_WMSizes[lowLatencyOffset + 1] += wm.BlockWorkMemorySize;
        }

        /// <summary>
        /// Function to add delete data working memory size to working memory sizes array.
        /// </summary>
        /// <param name="wm">working memory size</param>

        public void AddDeleteDataWMSizeToArray(WorkMemorySize wm)
        {
            if (wm.IsLowLatencyMemory && !m_LowLatencyWorkingMemoryAllowed)
            {
                throw new NotSupportedException("Low latency block not allowed on a PLC without low latency support");
            }

            var lowLatencyOffset = wm.IsLowLatencyMemory ? 4 : 0;
            m_WMSizes[lowLatencyOffset + 3] += wm.BlockWorkMemorySize;
        }
    }
}

namespace Siemens.Welrator.Hmi.Utah.GraphX.Render
{
    /// <summary>
    /// 定义辅助线
    /// </summary>
    public struct AxisHlpLine
    {
        /// <summary>
        /// Whether the helper line is shown.
        /// </summary>
        internal bool Show;   //!< 显示辅助线
        /// <summary>
        /// Helper line value, on the value axis scale.
        /// </summary>
        internal double Value;  //!< 辅助线的值
    }
}

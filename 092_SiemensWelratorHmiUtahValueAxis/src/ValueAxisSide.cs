namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
    /// <summary>
    /// An enum providing the available side for a axis.
    /// </summary>
    public enum ValueAxisSide
    {
        /// <summary>
        /// Left side.
        /// </summary>
        Left,

        /// <summary>
        /// Rigth Side.
        /// </summary>
        Right,

        /// <summary>
        /// Top Side for X-Axis.
        /// </summary>
        Top,

        /// <summary>
        /// Bottom Side for X-Axis.
        /// </summary>
        Bottom,
        AxisSideLeft,
        AxisSideRight
    }
}

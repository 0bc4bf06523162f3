namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo
{
    public enum ParameterDirection
    {
        /// <summary>
        /// InValue is zero and is therefore the default.
        /// </summary>
        InValue,
        OutValue,
        // As the monitoring structures name them.
        Input = InValue,
        Output = OutValue
    }
}

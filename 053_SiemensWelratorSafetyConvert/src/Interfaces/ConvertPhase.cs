namespace Siemens.Welrator.Safety.Convert.Interfaces
{
    internal enum ConvertPhase
    {
        /// <summary>
        /// Convert phase for global model conversion e.g. FB types (together with DataConvert)
        /// </summary>
        ModelUpgrade,

        /// <summary>
        /// Phases for data conversion, run separately from model upgrade.
        /// </summary>
        LocalDataUpgrade,
        
        GlobalDataUpgrade
    }
}

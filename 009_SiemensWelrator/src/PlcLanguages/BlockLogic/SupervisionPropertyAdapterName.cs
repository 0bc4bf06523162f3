namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Attribute names of the supervision property adapters.
    /// </summary>
    internal static class SupervisionPropertyAdapterName
    {
        public const string Supervisions = PropertyAdapterNames.s_Supervisions;
    }
}

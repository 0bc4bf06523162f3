namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// Options for generating source.
    /// </summary>
    public enum GenerateOption
    {
        /// <summary>Blocks should be generated including interface dependencies.</summary>
        WithoutDependencies,
        /// <summary>Blocks should be generated together with all dependent objects.</summary>
        AllDependencies,

        /// <summary>
        /// Undefined comes last with value 2. WithoutDependencies is zero and therefore the
        /// default.
        /// </summary>
        Undefined,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        DependentBlocks = 3,
        DependentObjectsExhaustive = 4,
        WithoutDependence = 5,
    }
}

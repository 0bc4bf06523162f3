namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// Defines the section of a block interface.
    /// </summary>
    enum BlockInterfaceSectionEnum
    {Input = 0,

        /// <summary>
        /// Values follow on from Input = 0. Reordering them would change any numeric value that has
        /// been stored or used in calculations.
        /// </summary>
        Output,

        InOut,

        Static,

        Temp,

        Return
    }
}

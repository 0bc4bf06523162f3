namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    /// <summary>
    /// Wird für die Berechnung der Definitionsstrukturierung von Definitionsnodes benötigt
    /// </summary>
    internal enum BlockInterfaceSectionEnum
    {
        /// <summary>
        /// Explicit values 0 to 5. Keep them stable, because they feed the structuring of the
        /// signature.
        /// </summary>
        Input = 0, 
        Output = 1,
        InOut = 2,
        Static = 3,
        Temp = 4,
        Return = 5,
    }
}
